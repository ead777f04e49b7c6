/*
 * Copies descriptive properties of ArcGIS layers and datasets into a MetadataDocument by setting
 * NAP element values through SetElementValueOrEmpty. WriteRasterInfo records the two grid
 * dimensions of a raster layer. WriteDatasetInfo records the geometric object type and feature
 * count of a feature class, plus a topology level for any dataset. WriteLayerInfo passes a
 * supported layer's spatial reference to WriteSpatialReference. Each helper is static, shares no
 * state and returns without writing anything when its input is null or of an unsupported kind.
 */
using System;

using MetadataEditor.Common.AL;

using ESRI.ArcGIS.Geodatabase;

using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using System.Globalization;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal sealed partial class DatasetSizeCalculator : CustomSynchronizer
    {
        /// <summary>
        /// Writes exactly two dimensions, column at index 0 and row at index 1. Each resolution is
        /// the extent divided by the cell count: an area of interest 1000 units wide over 500
        /// columns gives a column resolution of 2.
        /// </summary>
        private static void WriteRasterInfo(IRasterLayer source, MetadataDocument worker)
        {
            if (source == null) { return; }
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensionCount, "2");
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensions_name_0, MD_DimensionNameTypeCode.Codes.column.ToString());
            // Invariant formatting keeps the decimal separator a period whatever the machine's
            // culture.
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensions_size_0, source.ColumnCount.ToString(NumberFormatInfo.InvariantInfo));
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensions_resolution_0, (source.AreaOfInterest.Width / source.ColumnCount).ToString(NumberFormatInfo.InvariantInfo));
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensions_name_1, MD_DimensionNameTypeCode.Codes.row.ToString());
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensions_size_1, source.RowCount.ToString(NumberFormatInfo.InvariantInfo));
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.dimensions_resolution_1, (source.AreaOfInterest.Height / source.RowCount).ToString(NumberFormatInfo.InvariantInfo));
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.cellGeometry, MD_CellGeometryCode.Codes.area.ToString());
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.transformationParameterAvailability, new NapBoolean(true).ToString());
        }

        private static void WriteDatasetInfo(IDataset source, MetadataDocument worker)
        {
            if (source == null) { return; }
            string geometricObjectType = null;
            MD_GeometricObjectTypeCode.Codes geometricObjectTypeCode;
            // Only feature classes get a geometric object type and a feature count; other datasets
            // skip straight to the topology level.
            IFeatureClass featureClass = source as IFeatureClass;
            if (featureClass != null)
            {
                esriGeometryType geometryType = featureClass.ShapeType;
                esriFeatureType featureType = featureClass.FeatureType;
                // The branch order decides the result. Multipoint is tested first so it yields
                // complex. A dimension feature class whose shape is a polyline matches the
                // polygon/polyline branch and yields composite, not curve.
                if (geometryType == esriGeometryType.esriGeometryMultipoint)
                {
                    geometricObjectTypeCode = MD_GeometricObjectTypeCode.Codes.complex;
                    geometricObjectType = geometricObjectTypeCode.ToString();
                }
                else if (geometryType == esriGeometryType.esriGeometryPolygon || geometryType == esriGeometryType.esriGeometryPolyline)
                {
                    geometricObjectTypeCode = MD_GeometricObjectTypeCode.Codes.composite;
                    geometricObjectType = geometricObjectTypeCode.ToString();
                }
                else if (geometryType == esriGeometryType.esriGeometryLine || featureType == esriFeatureType.esriFTDimension)
                {
                    geometricObjectTypeCode = MD_GeometricObjectTypeCode.Codes.curve;
                    geometricObjectType = geometricObjectTypeCode.ToString();
                }
                else if (geometryType == esriGeometryType.esriGeometryPoint || featureType == esriFeatureType.esriFTAnnotation || featureType == esriFeatureType.esriFTCoverageAnnotation)
                {
                    geometricObjectTypeCode = MD_GeometricObjectTypeCode.Codes.point;
                    geometricObjectType = geometricObjectTypeCode.ToString();
                }
                else if (geometryType == esriGeometryType.esriGeometryMultiPatch)
                {
                    geometricObjectTypeCode = MD_GeometricObjectTypeCode.Codes.surface;
                    geometricObjectType = geometricObjectTypeCode.ToString();
                }
                // When no branch matched, the string is still null and the geometric type element
                // is left unwritten.
                if (!String.IsNullOrEmpty(geometricObjectType))
                {
                    worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.geometricObjectType, geometricObjectType);
                }
                {
                    // Passing null as the query filter counts every feature in the class.
                    int count = featureClass.FeatureCount(null);
                    worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.featureCount, count.ToString());
                }
            }
            // Defaults to geometryOnly, so every non-null dataset gets a topology level even when
            // no branch below applies.
            MD_TopologyLevelCode.Codes topologyLevelCode = MD_TopologyLevelCode.Codes.geometryOnly;
            // The is test runs before the cast, so datasets that are not topology classes never
            // reach the IsInTopology call.
            bool isTopologyClass = source is ITopologyClass && ((ITopologyClass)source).IsInTopology;
            // Network types are tested first, so they get planarGraph even if they also belong to
            // a topology.
            if (source.Type == esriDatasetType.esriDTGeometricNetwork || source.Type == esriDatasetType.esriDTNetworkDataset)
            {
                topologyLevelCode = MD_TopologyLevelCode.Codes.planarGraph;
            }
            else if (isTopologyClass || source.Type == esriDatasetType.esriDTCadastralFabric)
            {
                topologyLevelCode = MD_TopologyLevelCode.Codes.fullPlanarGraph;
            }
            else if (source.Type == esriDatasetType.esriDTTin || source.Type == esriDatasetType.esriDTTerrain)
            {
                topologyLevelCode = MD_TopologyLevelCode.Codes.surfaceGraph;
            }
            worker.SetElementValueOrEmpty(NativeIds.ItemIds.Nap.topologyLevel, topologyLevelCode.ToString());
        }

        /// <summary>
        /// Accepts only feature, raster or TIN layers. Any other object, including null, returns
        /// before the spatial reference is read.
        /// </summary>
        private static void WriteLayerInfo(object source, MetadataDocument worker)
        {
            IFeatureLayer featureLayerSource = source as IFeatureLayer;
            if (featureLayerSource == null)
            {
                IRasterLayer rasterLayerSource = source as IRasterLayer;
                // Because of the as cast, this is true exactly when the object is not a raster
                // layer.
                if (rasterLayerSource is IRasterLayer == false)
                {
                    if (source is ITinLayer == false) { return; }
                }
            }
            // A layer of a supported kind that does not expose IGeoDataset still writes nothing.
            IGeoDataset geoDataset = source as IGeoDataset;
            if (geoDataset == null)
            {
                return;
            }
            WriteSpatialReference(geoDataset.SpatialReference, worker);
        }
    }
}
