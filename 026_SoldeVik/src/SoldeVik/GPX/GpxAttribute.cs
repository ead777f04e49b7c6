/*
 * Pairs a name with a reflected field, both settable after construction.
 */
using System.Reflection;

namespace SoldeVik.GPX
{
    public class GpxAttribute
    {
        #region Properties

        public string Name { get; set; }

        public FieldInfo Field { get; set; }

        #endregion
    }
}
