/*
 * A user control that collects an output file path through a text box, whose text is trimmed when
 * read, and a browse button that opens the save dialog. ValidateParams normalizes the path in
 * place, and GetParams returns the current text, so GetParams returns the full path only after
 * ValidateParams has succeeded.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using BriteTra.Resources;

namespace BriteTra.UI.Controls
{
    internal partial class SetFileName : UserControl, IParamsProvider
    {
        public SetFileName()
        {
            InitializeComponent();
        }

        #region IParamsProvider Members

        public bool ValidateConditions()
        {
            return true;
        }

        /// <summary>
        /// Empty names and path errors from GetFullPath both end in the catch block and give false.
        /// Example: with DefaultExt "shp", "out" becomes "out.shp", "out.txt" becomes
        /// "out.txt.shp", and the result is expanded against the current directory.
        /// </summary>
        public bool ValidateParams()
        {
            try
            {
                string fileName = FileName;
                if (string.IsNullOrEmpty(fileName))
                    throw new NotSupportedException();

                if (!string.IsNullOrEmpty(saveFileDialog1.DefaultExt))
                {
                    string dotExt = Path.GetExtension(fileName);
                    if (!string.Equals(dotExt, "." + saveFileDialog1.DefaultExt, StringComparison.OrdinalIgnoreCase))
                    {
                        // Avoids a double dot, so "out." becomes "out.shp".
                        if (!fileName.EndsWith("."))
                        {
                            fileName += ".";
                        }
                        fileName += saveFileDialog1.DefaultExt;
                    }
                }
                FileName = Path.GetFullPath(fileName);
            }
            catch (Exception)
            {
                // The error box appears only when the control has a window handle; without one,
                // the method just returns false.
                if (IsHandleCreated)
                {
                    IWin32Window owner = ParentForm ?? (IWin32Window)this;
                    MessageBox.Show(owner, Resource.InvalidFilePath_Msg, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }

        public object GetParams()
        {
            return FileName;
        }

        #endregion IParamsProvider Members

        /// <summary>
        /// The control's Text is the caption of its label.
        /// </summary>
        public override string Text
        {
            get { return label1.Text; }
            set { label1.Text = value; }
        }

        [DefaultValue(null)]
        public string FileName
        {
            get { return fileNameTextBox.Text.Trim(); }
            set { fileNameTextBox.Text = value; }
        }

        [DefaultValue(false)]
        public bool TypeOnlyName
        {
            get { return typeOnlyNameCheckBox.Checked; }
            set { typeOnlyNameCheckBox.Checked = value; }
        }

        [DefaultValue(true)]
        public bool TypeOnlyNameReadOnly
        {
            // Maps directly to the checkbox's Enabled state.
            get { return typeOnlyNameCheckBox.Enabled; }
            set { typeOnlyNameCheckBox.Enabled = value; }
        }

        private void OnFileOpenButtonClick(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            // Seeds the dialog with the current text; accepting replaces the text box contents,
            // and cancelling leaves them unchanged.
            saveFileDialog1.FileName = FileName;
            IWin32Window owner = ParentForm ?? (IWin32Window)this;

            if (saveFileDialog1.ShowDialog(owner) != DialogResult.OK)
                return;
            fileNameTextBox.Text = saveFileDialog1.FileName;
        }
    }
}
