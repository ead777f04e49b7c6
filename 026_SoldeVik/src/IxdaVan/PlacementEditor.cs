/*
 * Opens ArcGIS's label placement and conflict property pages for a label class's
 * PlacementProperty. EditValue builds a COM property sheet holding those two pages. It hands the
 * sheet a set with the layer's feature class, the label engine layer properties and their basic
 * overposter properties, then shows it modally over the application window. When the user accepts,
 * it counts the edit, redraws the layer in the active view and notifies the grid. The value passed
 * in is returned in every case.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
    internal sealed class PlacementEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null)
                return base.GetEditStyle(context);
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try {
                if (context == null || context.Instance == null || provider == null)
                    return value;
                if (provider.GetService(typeof(IWindowsFormsEditorService)) == null)
                    return value;
                var placement = value as PlacementProperty;
                if (placement == null)
                    return value;
                var application = LayerPropertiesExtension.CurrentApplication;
                if (application == null)
                    return value;

                IComPropertySheet propertySheet = new ComPropertySheetClass();
                propertySheet.Title = LayerPropertiesResources.ResourceText130;
                propertySheet.HideHelpButton = true;
                propertySheet.HideApplyButton = true;
                // Category IDs are cleared so the sheet's pages come from the AddPage calls that
                // follow.
                propertySheet.ClearCategoryIDs();
                propertySheet.AddCategoryID(new UIDClass());
                var placementPage = new AnnoLEPropsPlacementPropertyPageClass();
                propertySheet.AddPage(placementPage);
                var conflictPage = new AnnoLEPropsConflictPropertyPageClass();
                propertySheet.AddPage(conflictPage);

                // The layer comes from the edited instance, not from the property value; without
                // one there is nothing to edit or refresh.
                var layerHolder = context.Instance as IFeatureLayerHolder;
                IFeatureLayer featureLayer = layerHolder != null ? layerHolder.FeatureLayer : null;
                if (featureLayer == null)
                    return value;
                var featureClass = featureLayer.FeatureClass;

                ISet objects = new SetClass();
                objects.Add(featureClass);
                objects.Add(placement.LabelEngineLayerProperties);
                // The cast expects the stored properties to implement
                // ILabelEngineLayerProperties2; if they do not, it throws and the error is logged.
                objects.Add(((ILabelEngineLayerProperties2)placement.LabelEngineLayerProperties).BasicOverposterLayerProperties);

                // CanEdit lets the pages reject the set before any window opens. EditProperties
                // returns false when the sheet is cancelled, which leaves the view untouched.
                if (!propertySheet.CanEdit(objects))
                    return value;
                if (!propertySheet.EditProperties(objects, application.hWnd))
                    return value;

                // The extent is read first so the partial redraw covers the area now visible,
                // limited to this layer's background and graphics phases.
                var extent = LayerPropertiesExtension.ActiveView.Extent;
                LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 57710), StatisticsPropertyType.LabelClassPlacement);
                LayerPropertiesExtension.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGraphics, featureLayer, extent);
                context.OnComponentChanged();
                return value;
            } catch (Exception ex) {
                Logger.Error(ex, StringLookup.Decrypt("", 57610));
            }
            return value;
        }
    }
}
