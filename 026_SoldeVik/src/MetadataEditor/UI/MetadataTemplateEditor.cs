/*
 * A property-grid editor that opens a modal customizer form for the configured metadata standard
 * and template. It acts only when the edited instance is a DynamicObject<TopConfig> whose wrapped
 * object is a MetadataEditorConfig. Otherwise it falls straight through to the base editor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using MetadataEditor.Common.Configurator;
using MetadataEditor.UI.Forms;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.UI
{
    internal sealed class MetadataTemplateEditor : System.Drawing.Design.UITypeEditor
    {
        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider,
            object value)
        {
            // UIEditors are created at design time. This messes up the 'temp' 
            // type that we supply to the property grid, since we use generics.
            // We have to extract the underlying defined type that was compiled
            // into the binary:
            var wrapper = context.Instance as DynamicObject<TopConfig>;
            // Any other context instance skips the form entirely.
            if (wrapper != null)
            {
                var instance = wrapper.WrappedTypedObject as MetadataEditorConfig;
                if (instance != null)
                {
                    string stanardName = instance.MetadataStandard;
                    Logger.Info("(New customizer) standard name: " + stanardName);
                    string templateFilename = instance.MetadataEditorTemplate;
                    Logger.Info("(New customizer) template name: " + templateFilename);

                    try
                    {
                        using (var form = new CustomizerMetadataEditorForm())
                        {
                            // The "(Default)" entry, in any letter case, is passed to the form as
                            // null, meaning no template file.
                            if (String.Equals(templateFilename, "(Default)", StringComparison.InvariantCultureIgnoreCase))
                                templateFilename = null;
                            Logger.Info("(New customizer) template name: " + templateFilename);
                            form.Initialize(stanardName, templateFilename);
                            // The dialog is shown through GuiSettingsManager under a fixed key,
                            // and the form is disposed when the using block ends.
                            GuiSettingsManager.ShowDialog("CustomizerMetadataEditorForm", form);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while building or showing the form is logged and swallowed,
                        // so the grid edit still completes.
                        Logger.Error(e);
                    }
                }
            }
            // The base UITypeEditor returns the incoming value unchanged, so nothing chosen in the
            // form is passed back through this return value.
            return base.EditValue(context, provider, value);
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            // Modal style makes the property grid show an ellipsis button that calls EditValue.
            return (System.Drawing.Design.UITypeEditorEditStyle.Modal);
        }
    }
}
