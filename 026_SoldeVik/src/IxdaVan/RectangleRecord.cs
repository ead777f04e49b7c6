/*
 * Holds a rectangle bounds value paired with an integer ordinal, exposed through IBoundsProvider;
 * both fields keep their type defaults until assigned.
 */
using System;

namespace IxdaVan
{
    public class RectangleRecord:IBoundsProvider
    {
        private SoldeVik.Algorithms.Core.XtRectangle bounds;
        private Int32 ordinal;
        /// <summary>
        /// Gets and sets the bounds field directly, with no checks.
        /// </summary>
        public SoldeVik.Algorithms.Core.XtRectangle Bounds4
        {
            get { return this.bounds; }
            set { this.bounds = value; }
        }
        public Int32 Ordinal
        {
            get { return this.ordinal; }
            set { this.ordinal = value; }
        }
        public RectangleRecord()
	    {}
    }
}
