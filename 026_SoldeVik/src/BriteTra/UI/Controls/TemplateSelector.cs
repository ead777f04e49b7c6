/*
 * A user control that lists XSL templates in a drop-down and serves as an IParamsProvider whose
 * parameter is the chosen template file name. ValidateConditions rebuilds the list as a default
 * entry followed by every name from XslTemplateManager.GetTemplateFileNames. GetParams returns the
 * selected entry's template, which is null for the default entry. TemplateIndex can be set before
 * the items exist: the value is kept in _itemIndex, and OnLoad applies it once the list is filled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Resources;

namespace BriteTra.UI.Controls {
    internal class TemplateSelector : UserControl, IParamsProvider {
        private IContainer components;
        private System.Windows.Forms.ComboBox ComboBox;
        private Label TemplateLabel;
        protected SmartHelpProvider TemplateHelpProvider;
        /// <summary>
        /// The last requested index, kept so that OnLoad can apply it after items have been added.
        /// </summary>
        private int _itemIndex;

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(TemplateSelector));
            ComboBox = new System.Windows.Forms.ComboBox();
            TemplateLabel = new Label();
            TemplateHelpProvider = new SmartHelpProvider();
            SuspendLayout();
            // 
            // ComboBox
            // 
            resources.ApplyResources(ComboBox, "ComboBox");
            ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboBox.FormattingEnabled = true;
            TemplateHelpProvider.SetHelpString(ComboBox, resources.GetString("ComboBox.HelpString"));
            ComboBox.Name = "ComboBox";
            // 
            // TemplateLabel
            // 
            resources.ApplyResources(TemplateLabel, "TemplateLabel");
            TemplateLabel.Name = "TemplateLabel";
            // 
            // TemplateSelector
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(TemplateLabel);
            Controls.Add(ComboBox);
            Name = "TemplateSelector";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TemplateSelector() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating the selected template index.
        /// </summary>
        [DefaultValue(0)]
        public int TemplateIndex {
            get {
                // Reads the combo box rather than _itemIndex, so it returns -1 until a selection
                // has actually been applied.
                return ComboBox.SelectedIndex;
            }
            set {
                _itemIndex = value;
                // The index is applied only if it is below the current item count; a value of -1
                // clears the selection.
                if (value < ComboBox.Items.Count) {
                    ComboBox.SelectedIndex = _itemIndex;
                }
            }
        }

        /// <summary>
        /// Gets the selected template.
        /// </summary>
        public string SelectedTemplate {
            get {
                var selected = ComboBox.SelectedItem as TemplateData;
                // Gives null both when nothing is selected and when the default entry is selected.
                return selected == null ? null : selected.Template;
            }
        }

        protected override void OnLoad(EventArgs e) {
            try {
                var itemCount = ComboBox.Items.Count;
                // An empty list leaves the combo box disabled.
                ComboBox.Enabled = itemCount > 0;
                // A negative stored index leaves the current selection untouched.
                if (_itemIndex < 0) {
                    return;
                }
                if (_itemIndex < itemCount) {
                    ComboBox.SelectedIndex = _itemIndex;
                }
            } finally {
                // base.OnLoad runs in finally, so the Load event is raised even if the selection
                // code throws.
                base.OnLoad(e);
            }
        }

        #region IParamsProvider Members

        /// <summary>
        /// Fills the template list and checks that it is not empty.
        /// </summary>
        public bool ValidateConditions() {
            try {
                // BeginUpdate and EndUpdate suppress repainting while the list is rebuilt; Clear
                // keeps repeated calls from duplicating entries.
                ComboBox.BeginUpdate();
                ComboBox.Items.Clear();

                // The default entry is always first, so index 0, the designer default, selects the
                // default template.
                ComboBox.Items.Add(new TemplateData());
                foreach (var item in XslTemplateManager.GetTemplateFileNames()) {
                    ComboBox.Items.Add(new TemplateData(item));
                }

                ComboBoxUtils.AdjustDropDownWidthByItems(ComboBox);
            } finally {
                ComboBox.EndUpdate();
            }

            if (ComboBox.Items.Count == 0) {
                if (IsHandleCreated) {
                    var parentWindow = ParentForm ?? (IWin32Window)this;
                    MessageBox.Show(parentWindow, Resource.Empty_XSL_Directory_Msg, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates input before the calculation starts.
        /// </summary>
        public bool ValidateParams() {
            // Performs no checks, so any selection, including the default entry, is accepted.
            return true;
        }

        /// <summary>
        /// Gets parameter data to pass to the executor class.
        /// </summary>
        public object GetParams() {
            return SelectedTemplate;
        }

        /// <summary>
        /// Wraps one template file name; a null or empty name stands for the default template.
        /// </summary>
        private class TemplateData {
            private readonly string _template;

            public TemplateData() {
            }

            public TemplateData(string template) {
                _template = template;
            }

            public string Template {
                get {
                    return _template;
                }
            }

            public bool IsDefault {
                get {
                    return String.IsNullOrEmpty(_template);
                }
            }

            /// <summary>
            /// Supplies the text shown in the combo box: the default template name, or the name
            /// XslTemplateManager derives from the file.
            /// </summary>
            public override string ToString() {
                return string.IsNullOrEmpty(_template) 
                    ? XslTemplateManager.DefaultTemplateName
                    : XslTemplateManager.GetTemplateName(_template);
            }
        }
        #endregion
    }
}
