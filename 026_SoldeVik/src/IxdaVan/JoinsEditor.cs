/*
 * Opens the ArcMap join dialog for the feature layer held by a `JoinsProperty`. The join is
 * applied to the layer by the dialog itself, so `EditValue` always hands back the same property
 * object. The dialog is bracketed by component change notifications, and a usage statistic is
 * counted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using SoldeVik.IxdaVan.Logging;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;

namespace IxdaVan
{
    sealed class JoinsEditor : System.Drawing.Design.UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Any non-null instance gets a modal editor. The context is dereferenced without a
            // null check.
            if (context.Instance != null)
                return System.Drawing.Design.UITypeEditorEditStyle.Modal;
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
                        JoinsProperty property = value as JoinsProperty;
                        if (property != null)
                        {
                            ESRI.ArcGIS.Framework.IApplication app = LayerPropertiesExtension.CurrentApplication;
                            if (app != null)
                            {
                                // The changing and changed notifications surround the dialog
                                // whatever the dialog returns, since the result of `DoModal` is
                                // not read.
                                context.OnComponentChanging();

                                var dlg = new ESRI.ArcGIS.ArcMapUI.JoinDataClass() { Layer = property.FeatureLayer };
                                dlg.DoModal(app.hWnd);

                                // The statistic is counted every time the dialog closes, including
                                // when the user cancels.
                                LayerPropertiesExtension.IncreasePropertyStatistics("AddJoin", SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.AddJoin);

                                context.OnComponentChanged();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure in the chain is logged, and the unchanged value is still returned to
                // the grid.
                Logger.Error(exc, "JoinEditor");
            }
            return value;
        }
    }
}
