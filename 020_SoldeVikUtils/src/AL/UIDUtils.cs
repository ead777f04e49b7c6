using ESRI.ArcGIS.esriSystem;
using JetBrains.Annotations;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// <see cref="UID"/> helpers.
    /// </summary>
    [PublicAPI]
    public static class UIDUtils
    {
        /// <summary>
        /// Creates a new <see cref="UID"/>.
        /// </summary>
        [NotNull]
        [Pure]
        public static UID GetUid<T>()
        {
            return new UIDClass
                   {
                       Value = typeof (T).GUID.ToString(SoldeVik.Utils.Properties.Resources.brj),
                   };
        }

        /// <summary>
        /// Makes a new unique id.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="subType">Type of the sub.</param>
        [NotNull]
        [Pure]
        public static UID MakeUid([NotNull] object value, int subType = 0)
        {
            return new UIDClass
                   {
                       Value = value,
                       SubType = subType,
                   };
        }
    }
}
