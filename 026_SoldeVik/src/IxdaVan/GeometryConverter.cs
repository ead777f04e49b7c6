/*
 * Declares an abstract step that turns one geometry into a sequence of geometries, given a cancel
 * helper.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    public abstract class GeometryConverter
    {
        public abstract IEnumerable<IGeometry> ConvertGeometry(IGeometry geometryToSplit, TrackCancelHelper trackCancelHelper);
    }
}
