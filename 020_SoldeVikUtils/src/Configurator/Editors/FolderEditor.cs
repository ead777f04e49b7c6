using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace SoldeVik.Utils.Configurator.Editors
{
    /// <summary>
    /// Edits a folder property in a folder browser.
    /// </summary>
    public class FolderEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = value as string })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : value;
            }
        }
    }
}
