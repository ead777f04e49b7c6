/*
 * Runs the Thiessen polygon build for the tool: it projects the requested extent into the output
 * spatial reference, turns the field index list into conversion entries and hands both to a
 * ThiessenPolygonTableRestructurer that writes into the output feature class.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Linq;
using System.Collections.Generic;
using SoldeVik.Utils.AL;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools.BuildThiessenPolygons;

namespace IxdaVan
{
    /// <summary>Executor for the BuildThiessenPolygons Geoprocessing function.</summary>
    class ThiessenPolygonsRunner : ThiessenPolygonsExecutorBase
    {
        /// <summary>Executes this instance.</summary>
        protected override void ExecuteInternal(ITrackCancel trackCancel, IFeatureClass outputFeatureClass, IList<int> fieldMapping)
        {
            IEnvelope extent = null;
            ISpatialFilter filter = null;
            // With no extent, both extent and filter stay null, so the restructurer reads features
            // without spatial limits.
            if (!GeometryUtils.IsNullOrEmpty(Extent))
            {
                string shapeFieldName = InputFeatureLayer.FeatureClass.ShapeFieldName;
                // Projected into the output spatial reference, the same one the restructurer uses
                // when reading features and exporting the envelope.
                extent = GeometryUtils.CloneAndProject(Extent, OutputSpatialReference);
                filter = new SpatialFilterClass
                {
                    Geometry = extent,
                    SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                    GeometryField = shapeFieldName
                };
                filter.set_OutputSpatialReference(shapeFieldName, OutputSpatialReference);
            }
            // Each output field gets one ConversionInfo built from its source index, kept in the
            // order of fieldMapping.
            var fieldMap = fieldMapping.Select(fieldIndex => new ConversionInfo(fieldIndex)).ToArray();
            // No weight field is passed, so WeightField stays null.
            var converter = new ThiessenPolygonTableRestructurer(InputFeatureLayer as IAttributeTable, UseSelectedFeatures, filter, extent, ExpandExtent)
                                                                                                        {
                                                                                                            OutputTable = (ITable) outputFeatureClass,
                                                                                                            FieldMapping = fieldMap
                                                                                                        };    
            converter.Run(trackCancel, null);
        }
    }
}
