/*
 * An attribute table output whose input has no rows: it reports a count of zero and returns no
 * cursor.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    public class EmptyCursorSource : AttributeTableOutput
    {
        public EmptyCursorSource()
            : base(null, false)
        {
        }

        protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            count = 0;
            // The null cursor goes with the zero count set above.
            return null;
        }
    }
}
