/*
 * Provides a COM-registered feature layer symbology that claims GPX polyline layers and assigns
 * their renderer. The register functions add the class under its CLSID key through
 * FeatureLayerSymbology when the assembly is registered with COM, and remove it on unregistration.
 * A layer is accepted only after the time-limited license check passes. If the layer has the color
 * key field, Symbolize uses a unique-value renderer with one 2-point solid line per color map
 * entry. Otherwise it falls back to a single black 2-point line.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.ArcGIS.GPX.Mapping {

    [ComVisible(true)]
    [Guid("00BACF87-87E5-4B5A-B898-18E800A8DB05")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.GPX.Mapping.LayerSymbology")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class GpxLayerSymbology : IFeatureLayerSymbology {

        #region Static Methods

        /// <summary>
        /// Runs during COM registration and passes the class's CLSID registry path to
        /// FeatureLayerSymbology.Register.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        private static void RegisterFunction(Type registerType) {

            // Required for ArcGIS Component Category Registrar support
            FeatureLayerSymbology.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        /// <summary>
        /// Runs during COM unregistration and removes the same CLSID registry path through
        /// FeatureLayerSymbology.Unregister.
        /// </summary>
        [ComUnregisterFunction()]
        [ComVisible(false)]
        private static void UnregisterFunction(Type registerType) {

            // Required for ArcGIS Component Category Registrar support
            FeatureLayerSymbology.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        #endregion

        #region IFeatureLayerSymbology Members

        /// <summary>
        /// This is a fixed value, the same for every layer.
        /// </summary>
        public double Priority {
            get {
                return 1.0;
            }
        }

        /// <summary>
        /// Returns true only for GPX feature classes with polyline shapes and a valid license. An
        /// exception while reading the feature class is logged, and the result is then false.
        /// </summary>
        public bool get_CanSymbolize(IFeatureLayer layer) {
            if (!License.TimeLimitedLicense.Check(false, true)) {
                return false;
            }

            try {
                var featureClass = layer.FeatureClass;
                if (featureClass.IsGpx() && featureClass.ShapeType == esriGeometryType.esriGeometryPolyline) {
                    return true;
                }
            } catch (Exception ex) {
                Logger.Error(ex);
            }

            return false;
        }

        public void Symbolize(IFeatureLayer layer) {

            // get the renderer
            IFeatureRenderer renderer = null;
            // FindField gives the field index, and the test is greater than 0, so a match at index
            // 0 does not count.
            if (layer.FeatureClass.FindField(DisplayColorMap.ConfigKey) > 0) {
                renderer = new UniqueValueRendererClass {
                    DefaultLabel = @"<Other>",
                    DefaultSymbol = new SimpleLineSymbolClass {
                        Color = ColorFactory.Instance.BlackRGB,
                        Width = 2,
                        Style = esriSimpleLineStyle.esriSLSSolid
                    },
                    UseDefaultSymbol = true
                };

                var typeRenderer = (UniqueValueRendererClass)renderer;
                // The renderer reads a single field, the color key field.
                typeRenderer.set_Field(0, DisplayColorMap.ConfigKey);
                typeRenderer.FieldCount = 1;

                // Each map key is turned into a string to match the field's values. Values not in
                // the map are drawn with the black default symbol under the <Other> label.
                foreach (var entry in DisplayColorMap.ColorMap) {
                    var value = entry.Key.ToString();
                    var color = entry.Value;

                    var col = ColorFactory.Instance.CreateRGBColor(color.R, color.G, color.B, color.Alpha);

                    var symbol = new SimpleLineSymbolClass {Color = col, Width = 2, Style = esriSimpleLineStyle.esriSLSSolid};
                    
                    typeRenderer.AddValue(value, "", symbol);
                }
            }

            // apply to layer
            var geoLayer = (IGeoFeatureLayer)layer;

            // Used when the color key field is absent, so every feature gets the same black line.
            var rend = renderer;
            if (rend == null) {
                rend = new SimpleRendererClass();
                ((SimpleRendererClass) rend).Symbol = new SimpleLineSymbolClass {
                    Color = ColorFactory.Instance.BlackRGB,
                    Width = 2,
                    Style = esriSimpleLineStyle.esriSLSSolid
                };
            }

            geoLayer.Renderer = rend;
        }
        #endregion
    }
}
