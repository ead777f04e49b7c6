/*
 * Holds the customizable settings of a tool derived from XtBaseSimpleTool: two split choices, a
 * units group built on DisplayLengthUnits, and a view group. GetSpatialReference maps the chosen
 * source to an ArcObjects spatial reference, and Validate passes the layers and units settings to
 * SpatialReferenceLayers.ResolveSpatialReferenceLayers. Both methods dereference Units directly,
 * so it must be set first.
 */
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.IxdaVan.Tools
{
    [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableTool(SoldeVik.IxdaVan.Tools.Customization.XtCustomizableToolAttribute.Group.Components)]
    public sealed class XtShowLengthTool : XtBaseSimpleTool
    {
        public XtShowLengthTool() : base(global::IxdaVan.StringLookup.Decrypt("", 62644))
        {
        }

        #region Properties

        /// <summary>
        /// The Values list offers polygons only Underline and Newline, with Underline as the
        /// attribute's first argument.
        /// </summary>
        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(SoldeVik.IxdaVan.Core.Enums.SplitGeometry.Underline, DontSortValues = true, Values = new object[] { SoldeVik.IxdaVan.Core.Enums.SplitGeometry.Underline, SoldeVik.IxdaVan.Core.Enums.SplitGeometry.Newline })]
        public SoldeVik.IxdaVan.Core.Enums.SplitGeometry SplitPolygons { get; set; }

        /// <summary>
        /// Polylines get a different pair, Space and Newline, with Space as the first argument.
        /// </summary>
        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(SoldeVik.IxdaVan.Core.Enums.SplitGeometry.Space, DontSortValues = true, Values = new object[] { SoldeVik.IxdaVan.Core.Enums.SplitGeometry.Space, SoldeVik.IxdaVan.Core.Enums.SplitGeometry.Newline })]
        public SoldeVik.IxdaVan.Core.Enums.SplitGeometry SplitPolylines { get; set; }

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty]
        public UnitsConfig Units { get; set; }

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty]
        public ViewConfig View { get; set; }

        public sealed class UnitsConfig
        {
            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(SoldeVik.Utils.AL.DisplayLengthUnits.FieldValue, DontSortValues = true)]
            public SoldeVik.Utils.AL.DisplayLengthUnits DisplayUnits { get; set; }

            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(SoldeVik.IxdaVan.Core.Enums.SpatialReferenceSource.Layer, DontSortValues = true)]
            public SoldeVik.IxdaVan.Core.Enums.SpatialReferenceSource SpatialReferenceSource { get; set; }

            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty]
            public SoldeVik.IxdaVan.Core.IXtSpatialReference SpatialReference { get; set; }
        }

        #endregion

        /// <summary>
        /// Returns a reference only for Custom and Document; Layer and any other source return
        /// null.
        /// </summary>
        public ESRI.ArcGIS.Geometry.ISpatialReference GetSpatialReference()
        {
            switch (Units.SpatialReferenceSource)
            {
                case SoldeVik.IxdaVan.Core.Enums.SpatialReferenceSource.Custom:
                    var sr = Units.SpatialReference;
                    // A null custom reference gives null; otherwise the wrapped object is cast,
                    // which throws if it is not an ISpatialReference.
                    return sr != null ? (ESRI.ArcGIS.Geometry.ISpatialReference)sr.Bridge.OriginalObject : null;
                case SoldeVik.IxdaVan.Core.Enums.SpatialReferenceSource.Document:
                    // Returns null, not an exception, when the document is not an IMxDocument or
                    // has no focus map.
                    var mxDoc = SoldeVik.Utils.AL.ArcGisUtils.Application.Document as IMxDocument;
                    if (mxDoc == null) return null;
                    var map = mxDoc.FocusMap;
                    if (map == null) return null;
                    return map.SpatialReference;

                default: return null;
            }
        }

        public System.Tuple<string, System.Collections.Generic.IEnumerable<ESRI.ArcGIS.Carto.IFeatureLayer>> Validate(System.Collections.Generic.IEnumerable<ESRI.ArcGIS.Carto.IFeatureLayer> layers)
        {
            // For example, DisplayUnits of FieldValue passes true; any other length unit passes
            // false, alongside the source and the custom reference as they stand.
            return global::IxdaVan.SpatialReferenceLayers.ResolveSpatialReferenceLayers(layers, Units.DisplayUnits == SoldeVik.Utils.AL.DisplayLengthUnits.FieldValue, Units.SpatialReferenceSource, Units.SpatialReference);
        }
    }
}
