/*
 * Splits the polygons of an input layer into a polygon output through PolygonSplitConverter. The
 * constructor checks that the split source needed by the chosen method is present. Run then
 * converts the buffer distance into meters for a projected source layer, or decimal degrees for a
 * geographic one. It passes the output feature class, field indexes and created ID field name from
 * the base class to the converter.
 */
using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    internal sealed class SplitPolygonsTool : FeatureClassConverter<SplitPolygonsParameters>
    {
        public SplitPolygonsTool(SplitPolygonsParameters parameters)
            : base(esriGeometryType.esriGeometryPolygon, parameters)
        {
            // Only the Layer and GraphicsLayer methods are validated here; other methods pass
            // without a source check.
            if (parameters.Method == SplitPolygonsMethod.Layer)
            {
                // The layer must be non-null and pass LayerChecker.IsFeatureLayerValid.
                if (parameters.SourceLayer == null ||
                    LayerChecker.IsFeatureLayerValid(parameters.SourceLayer, true) == false)
                {
                    throw new ArgumentException(StringLookup.Decrypt("", 63288), StringLookup.Decrypt("", 59602));
                }
            }
            if (parameters.Method == SplitPolygonsMethod.GraphicsLayer)
            {
                if (parameters.GraphicsLayer == null)
                {
                    throw new ArgumentException(StringLookup.Decrypt("", 63288), StringLookup.Decrypt("", 59444));
                }
            }
        }

        public override void Run(ITrackCancel trackCancel)
        {
            // The buffer unit follows the source layer's coordinate system; for any other kind of
            // reference the distance and unit stay as given.
            ISpatialReference _spatialReference = ((IGeoDataset)parameters.SourceLayer).SpatialReference;

            var _projCS = _spatialReference as IProjectedCoordinateSystem;

            if (_projCS != null)
            {
                // Example: 500 feet in a projected system becomes 152.4 meters; the parameters
                // object is changed in place.
                parameters.BufferDistance = UnitConverter.ConvertUnits(parameters.BufferDistance, parameters.BufferUnits, esriUnits.esriMeters);
                parameters.BufferUnits = esriUnits.esriMeters;
            }
            else if (_spatialReference is IGeographicCoordinateSystem)
            {
                parameters.BufferDistance = UnitConverter.ConvertUnits(parameters.BufferDistance, parameters.BufferUnits, esriUnits.esriDecimalDegrees);
                parameters.BufferUnits = esriUnits.esriDecimalDegrees;
            }

            new PolygonSplitConverter((IAttributeTable)parameters.InputLayer, parameters.UseInputLayerSelection, null)
            {
                OutputFeatureClass = OutputFeatureClass,
                FieldMapping = fieldIndexes,
                IdFieldName = createdIdFieldName,
                SplitMethod = parameters.Method,
                FeatureLayer = parameters.SourceLayer,
                GraphicsLayer = parameters.GraphicsLayer,
                UseSelection = parameters.UseSourceSelection,
                BufferSource = parameters.BufferSource,
                BufferField = parameters.BufferFieldName,
                BufferDistance = parameters.BufferDistance,
                BufferUnits = parameters.BufferUnits,
            }.Run(trackCancel, null);
        }

        /// <summary>
        /// Returns true, and the two empty overrides below leave the field list exactly as the base
        /// class prepares it.
        /// </summary>
        public override bool UseSourceFields
        {
            get { return true; }
        }

        public override void PrepareFields(IFields fields)
        {
        }

        public override void PostProcessFields(IFields fields)
        {
        }
    }
}
