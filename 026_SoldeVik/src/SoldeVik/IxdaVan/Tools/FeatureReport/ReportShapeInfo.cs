/*
 * Describes a spatial object's geometry for a report: its coordinate system, that system's name
 * and its shape type. The geometry reference is taken once in the constructor, and each property
 * reads it again on every access.
 */
#region

using System;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using IxdaVan;

#endregion

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>Report shape info.</summary>
    public class ReportShapeInfo
    {
        #region fields

        private readonly IGeometry _geometry;

        #endregion

        public ReportShapeInfo(ISpatialObject spatialObject)
        {
            // Only this captured geometry is used, so a later replacement of the object's Geometry
            // is not seen.
            _geometry = spatialObject.Geometry;
        }

        /// <summary>Coordinate System.</summary>
        public IXtSpatialReference CoordinateSystem => _geometry.SpatialReference == null ? null : XtAoFactory.Instance.ConstructXtSpatialReference(_geometry.SpatialReference);

        /// <summary>Coordinate System Name.</summary>
        public string CoordinateSystemName
        {
            get
            {
                var coordinateSystem = _geometry.SpatialReference;
                // Without a spatial reference, the name falls back to a fixed decrypted string.
                return coordinateSystem?.Name ?? StringLookup.Decrypt("\uEBF1\uEB90\uEBFE", 60331);
            }
        }

        /// <summary>Shape type (Point, Line, Polygon, Multipoint).</summary>
        public string Type => XtGeometryUtils.ToXtGeometryType(_geometry.GeometryType).ToString();
    }
}
