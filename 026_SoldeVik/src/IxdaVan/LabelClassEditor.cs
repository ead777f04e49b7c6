/*
 * Adds a label class to a LabelClassCollection from a property grid. EditValue asks for a name in
 * an ArcGIS string dialog that starts with a unique default name. On OK it adds the name to the
 * collection, tells the grid the component changed and records a usage statistic. The collection
 * reference itself is returned, so the grid keeps the same object, now with one more entry.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
    internal sealed class LabelClassEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The modal button is offered only when there is an object being edited; otherwise the
            // base style applies.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try {
                if (context == null || context.Instance == null || provider == null)
                    return value;
                // The editor service is only checked for presence, because the dialog is owned by
                // the application window rather than shown through the service.
                if (provider.GetService(typeof(IWindowsFormsEditorService)) == null)
                    return value;
                var labelClasses = value as LabelClassCollection;
                if (labelClasses == null)
                    return value;
                var application = LayerPropertiesExtension.CurrentApplication;
                if (application == null)
                    return value;

                var dialog = new GetStringDialogClass();
                // DoModal returns true only on OK, so a cancelled prompt adds nothing and counts
                // nothing.
                if (dialog.DoModal(LayerPropertiesResources.ResourceText122, LayerPropertiesResources.ResourceText123, labelClasses.GenerateUniqueName(), application.hWnd))
                {
                    var name = dialog.Value;
                    labelClasses.Add(name);
                    context.OnComponentChanged();
                    LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 61877), StatisticsPropertyType.AddLabelClass);
                }
            } catch (Exception ex) {
                Logger.Error(ex, StringLookup.Decrypt("", 58066));
            }
            return value;
        }
    }
}
