/*
 * Lets the filter dictionary be edited in a modal GxFiltersCustomizeForm. The dialog works on a
 * copy, so cancelling or any exception returns the original dictionary unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using BriteTra.UI.Dialogs;

namespace IxdaVan
{
	internal sealed class FilterDictionaryEditor : UITypeEditor
  {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var originalSettings = (value as System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>>) ??
        throw new ArgumentException();

      // Each key gets a new list, so edits in the dialog cannot alter the original lists.
      var settings = originalSettings.ToDictionary(keyValue => keyValue.Key,
        keyValue => (System.Collections.Generic.IList<string>) new System.Collections.Generic.List<string>(keyValue.Value));

      object result = null;
      try
      {
        using var dialog = new GxFiltersCustomizeForm();
          dialog.SetSettings(settings);
        // OK returns the dialog's settings; any other result returns the original instance.
        if (GuiSettingsManager.ShowDialog("SmartAddDataConfigDialog", dialog) == System.Windows.Forms.DialogResult.OK)
          result = dialog.GetSettings();
        else
          result = originalSettings;
      }
      catch (Exception ex)
      {
        // A failure while creating or showing the dialog is logged and the original instance is
        // returned.
        Logger.Error(ex);
        result = originalSettings;
      }

      return result;
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;
  }
}
