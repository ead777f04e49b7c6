/*
 * Stores a rectangle and an integer behind IBoundsProvider's read-write properties, which pass
 * values straight through with no checks.
 */
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    class BoundsInfo:IBoundsProvider
    {
        private XtRectangle boundingBox;
        private int precisionTarget;

        public XtRectangle Bounds3
        {
            get { return boundingBox; }
            set { boundingBox = value; }
        }

        /// <summary>
        /// Offset reads and writes the precisionTarget field unchanged.
        /// </summary>
        public int Offset
        {
            get { return precisionTarget; }
            set { precisionTarget = value; }
        }
    }
}
