/*
 * Writes fixed placeholder values into a row's output fields. ApplyNearDefaults writes only to
 * fields whose index in NearFieldIndexesHolder is 0 or more, so fields left at the holder's -1 are
 * skipped. The row's values are set, but this method never stores the row.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.Near;

namespace IxdaVan
{
    internal static class NearOutputDefaults
    {
        public static double DistanceDefault { get { return -1.0; } }
        public static int FidDefault { get { return -1; } }
        public static int InputFidDefault { get { return -1; } }
        /// <summary>
        /// Typed object because IRow.set_Value takes object; the double-typed defaults are boxed
        /// when passed the same way.
        /// </summary>
        public static object DatasetPath { get { return ""; } }
        public static object X { get { return -1.0; } }
        public static object Y { get { return -1.0; } }
        public static object InputXDefault { get { return -1.0; } }
        public static object InputYDefault { get { return -1.0; } }
        /// <summary>
        /// Angle defaults to 0.0, while the other numeric defaults are -1.
        /// </summary>
        public static object AngleDefault { get { return 0.0; } }
        public static double DistanceAlongDefault { get { return -1.0; } }
        public static short LineSideDefault { get { return -1; } }

        /// <summary>
        /// Each check against 0 skips fields the holder marks as absent, so only existing columns
        /// get a value.
        /// </summary>
        public static void ApplyNearDefaults(IRow row, NearFieldIndexesHolder indexesHolder)
        {
            if (indexesHolder.Distance >= 0) row.set_Value(indexesHolder.Distance, DistanceDefault);
            if (indexesHolder.Fid >= 0) row.set_Value(indexesHolder.Fid, FidDefault);
            if (indexesHolder.InputFid >= 0) row.set_Value(indexesHolder.InputFid, InputFidDefault);
            if (indexesHolder.DatasetPath >= 0) row.set_Value(indexesHolder.DatasetPath, DatasetPath);
            if (indexesHolder.X >= 0) row.set_Value(indexesHolder.X, X);
            if (indexesHolder.Y >= 0) row.set_Value(indexesHolder.Y, Y);
                
            if (indexesHolder.InputX >= 0) row.set_Value(indexesHolder.InputX, InputXDefault);
            if (indexesHolder.InputY >= 0) row.set_Value(indexesHolder.InputY, InputYDefault);

            if (indexesHolder.Angle >= 0) row.set_Value(indexesHolder.Angle, AngleDefault);
            if (indexesHolder.DistanceAlong >= 0) row.set_Value(indexesHolder.DistanceAlong, DistanceAlongDefault);
            if (indexesHolder.LineSide >= 0) row.set_Value(indexesHolder.LineSide, LineSideDefault);
        }
    }
}
