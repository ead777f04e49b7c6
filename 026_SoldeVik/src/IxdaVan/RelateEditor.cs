/*
 * Adds a relate to a layer's RelatesProperty from a property grid. EditValue opens ArcMap's relate
 * dialog with the property's feature layer as the origin. If the dialog yields a relationship
 * class, it is added to the collection, a usage statistic is recorded and the grid is notified.
 * The same RelatesProperty reference is returned whether or not anything was added.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.ArcMapUI;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
    internal sealed class RelateEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try {
                if (context == null || context.Instance == null || provider == null)
                    return value;
                if (provider.GetService(typeof(IWindowsFormsEditorService)) == null)
                    return value;
                var relates = value as RelatesProperty;
                if (relates == null)
                    return value;
                var application = LayerPropertiesExtension.CurrentApplication;
                if (application == null)
                    return value;

                var relateData = new RelateDataClass {Application = application, RelateOrigin = relates.FeatureLayer};
                // DoModal returns null when the dialog is cancelled, so nothing is added or
                // counted.
                var relationshipClass = relateData.DoModal(application.hWnd);
                if (relationshipClass != null)
                {
                    relates.Add(relationshipClass);
                    LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 58619), StatisticsPropertyType.AddRelate);
                    context.OnComponentChanged();
                }
            } catch (Exception ex) {
                // Failures are logged and swallowed, so the grid keeps the incoming value.
                Logger.Error(ex, StringLookup.Decrypt("", 62491));
            }
            return value;
        }
    }
}
