/*
 * Lets the user edit a label class's text symbol and placement properties through ArcMap's label
 * style selector. The focus map's overposter properties decide between the Maplex selector and the
 * standard one. The selector is seeded with a single style built from the property's current
 * symbol and overposter layer properties. If the user accepts, the edited settings are written
 * back into the property's label engine properties between component change notifications. The
 * view is then partially redrawn for the layer. The property object is changed in place, so the
 * incoming value is returned.
 */
using System;
using System.Drawing.Design;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System.ComponentModel;
using System.Windows.Forms.Design;
using SoldeVik.IxdaVan.Logging;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Interfaces;
using BriteTra.LayerProperties.Properties;

namespace IxdaVan
{
    sealed class LabelStyleEditor : System.Drawing.Design.UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context or instance, the base class decides the edit style.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try
            {
                if (context != null && context.Instance != null && provider != null)
                {
                    if (((IWindowsFormsEditorService)(provider.GetService(typeof(IWindowsFormsEditorService)))) != null)
                    {
                        LabelStyleProperty style = value as LabelStyleProperty;
                        if (style != null)
                        {
                            // Editing stops silently if the focus map does not expose
                            // `IMapOverposter`.
                            IMapOverposter mapOverposter = LayerPropertiesExtension.FocusMap as IMapOverposter;
                            if (mapOverposter != null)
                            {
                                IApplication app = LayerPropertiesExtension.CurrentApplication;
                                if (app != null)
                                {
                                    IStyleSelector styleSelector;
                                    ILabelStyle labelStyle;
                                    // A Maplex label engine needs Maplex style and selector
                                    // classes, which hold Maplex-specific overposter layer
                                    // properties; every other engine uses the standard pair.
                                    if (mapOverposter.OverposterProperties is IMaplexOverposterProperties)
                                    {
                                        styleSelector = new MaplexLabelStyleSelectorClass();
                                        labelStyle = new MaplexLabelStyleClass()
                                        {
                                            Symbol = style.TextSymbol,
                                            OverposterLayerProperties = ((ILabelEngineLayerProperties2)style.LabelEngineLayerProperties).OverposterLayerProperties
                                        };
                                    }
                                    else
                                    {
                                        styleSelector = new LabelStyleSelectorClass();
                                        labelStyle = new LabelStyleClass()
                                        {
                                            Symbol = style.TextSymbol,
                                            OverposterLayerProperties = ((ILabelEngineLayerProperties2)style.LabelEngineLayerProperties).OverposterLayerProperties
                                        };
                                    }
                                    // Only one style is added, so index 0 in `GetStyle(0)` below
                                    // is always this edited style.
                                    styleSelector.AddStyle(labelStyle);
                                    // When `DoModal` returns false, meaning the user cancelled,
                                    // nothing is written and no notifications are raised.
                                    if (styleSelector.DoModal(app.hWnd))
                                    {
                                        // If the returned style does not implement `ILabelStyle2`,
                                        // the changes are dropped without notice.
                                        ILabelStyle2 modifiedLabelStyle = styleSelector.GetStyle(0) as ILabelStyle2;
                                        if (modifiedLabelStyle != null)
                                        {
                                            IOverposterLayerProperties localOverPosterLayerProps = null;
                                            // The grid is told about the change before the label
                                            // engine properties are overwritten, and
                                            // `OnComponentChanged` follows once both writes are
                                            // done.
                                            context.OnComponentChanging();
                                            localOverPosterLayerProps = modifiedLabelStyle.OverposterLayerProperties;
                                            ((ILabelEngineLayerProperties2)style.LabelEngineLayerProperties).OverposterLayerProperties = localOverPosterLayerProps;

                                            // The symbol is cloned so that the label engine does
                                            // not keep sharing the instance owned by the
                                            // selector's style.
                                            style.LabelEngineLayerProperties.Symbol = ((IClone)modifiedLabelStyle.Symbol).Clone() as ITextSymbol;

                                            context.OnComponentChanged();

                                            IActiveView activeView = LayerPropertiesExtension.ActiveView;
                                            var layerPropSource = context.Instance as ILayerPropertySource;
                                            // When the instance is not an `ILayerPropertySource`,
                                            // the layer is null and the refresh is not limited to
                                            // one layer.
                                            var selectedLayer = layerPropSource != null ? layerPropSource.Layer : null;
                                            LayerPropertiesExtension.IncreasePropertyStatistics("LabelStyleEditor", SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.LabelClassStyles);

                                            // Labels are drawn in the graphics phase, so
                                            // background and graphics are redrawn over the current
                                            // visible extent to show the new style.
                                            activeView.PartialRefresh(esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGraphics, selectedLayer, activeView.Extent);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors from the dialog or the writes are logged, and the unchanged value is
                // returned.
                Logger.Error(exc, "LabelStyleEditor");
            }
            return value;
        }
    }
}
