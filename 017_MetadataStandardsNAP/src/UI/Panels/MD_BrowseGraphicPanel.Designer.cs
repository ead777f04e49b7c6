using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Text;

using NapUtils = MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common.Utils;

namespace Metadata.Standards.NAP.UI.Panels
{
	public class MD_BrowseGraphicPanel : UserControl
	{
        #region Public methods

        /// <summary>
        /// Clear out the form.
        /// </summary>
        public void Cleanup()
        {
            this.fileNameTextBox.Text = String.Empty;
            this.fileDescriptionTextBox.Text = String.Empty;
            this.fileTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Populate the controls w/ data.
        /// </summary>
        public void SetMetadata(MD_BrowseGraphic data)
        {
            // Ensure data is not null
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.fileNameTextBox.Text = (string)data.FileName;
            this.fileDescriptionTextBox.Text = (string)data.FileDescription;

            // If this FileType is not the list, add it to the list.  This
            // could be a free text file type.
            if (!fileTypeComboBox.Items.Contains(data.FileType.Value))
            {
                fileTypeComboBox.Items.Add(data.FileType.Value);
            }

            this.fileTypeComboBox.SelectedItem = data.FileType.Value;
        }

        /// <summary>
        /// Get the form contents as a MD_BrowseGraphic object.
        /// </summary>
        public MD_BrowseGraphic GetMetadata()
        {
            return new MD_BrowseGraphic()
            {
                FileName = (NapString)fileNameTextBox.Text,
                FileDescription = (NapString)fileDescriptionTextBox.Text,
                FileType = new NapString(fileTypeComboBox.Text),
            };
        }

        /// <summary>
        /// Set the help text for all controls.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            NapUtils.Gui.InitHelpText(helper, fileNameLabel, fileNameTextBox, Resources.ceb);
            NapUtils.Gui.InitHelpText(helper, fileDescriptionLabel, fileDescriptionTextBox, Resources.cec);
            NapUtils.Gui.InitHelpText(helper, fileTypeLabel, fileTypeComboBox, Resources.ced);
        }

        /// <summary>
        /// Subscribe to the TextChanged event for all user modifiable form controls.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            fileNameTextBox.TextChanged += handler;
            fileDescriptionTextBox.TextChanged += handler;
            fileTypeComboBox.TextChanged += handler;
        }

        #endregion

        #region Control event handlers

        private void fileNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(fileNameTextBox, this.errorProvider);
        }

        #endregion
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by Windows Form Designer
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox fileNameTextBox;
        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox fileDescriptionTextBox;
        private System.Windows.Forms.Label fileDescriptionLabel;
        private System.Windows.Forms.Label fileTypeLabel;
        private System.Windows.Forms.ComboBox fileTypeComboBox;

        #region Windows Form Designer generated code

        /// <summary>
        //Required method for Designer support - do not modify
        //the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_BrowseGraphicPanel));
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.fileDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.fileDescriptionLabel = new System.Windows.Forms.Label();
            this.fileTypeLabel = new System.Windows.Forms.Label();
            this.fileTypeComboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // fileNameTextBox
            // 
            resources.ApplyResources(this.fileNameTextBox, "amo");
            this.fileNameTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.fileNameTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            errorProvider.SetIconAlignment(this.fileNameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("amo.IconAlignment"))));
            this.fileNameTextBox.Name = "amo";
            this.fileNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.fileNameTextBox_Validating);
            // 
            // fileNameLabel
            // 
            resources.ApplyResources(this.fileNameLabel, "amp");
            this.fileNameLabel.Name = "amp";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // fileDescriptionTextBox
            // 
            resources.ApplyResources(this.fileDescriptionTextBox, "amr");
            this.fileDescriptionTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            errorProvider.SetIconAlignment(this.fileDescriptionTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("amr.IconAlignment"))));
            this.fileDescriptionTextBox.Name = "amr";
            // 
            // fileDescriptionLabel
            // 
            resources.ApplyResources(this.fileDescriptionLabel, "ams");
            this.fileDescriptionLabel.Name = "ams";
            // 
            // fileTypeLabel
            // 
            resources.ApplyResources(this.fileTypeLabel, "amt");
            this.fileTypeLabel.Name = "amt";
            // 
            // fileTypeComboBox
            // 
            resources.ApplyResources(this.fileTypeComboBox, "amu");
            this.fileTypeComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.fileTypeComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.fileTypeComboBox.FormattingEnabled = true;
            this.fileTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("amu.Items"),
            resources.GetString("amu.Items1"),
            resources.GetString("amu.Items2"),
            resources.GetString("amu.Items3"),
            resources.GetString("amu.Items4"),
            resources.GetString("amu.Items5"),
            resources.GetString("amu.Items6"),
            resources.GetString("amu.Items7"),
            resources.GetString("amu.Items8"),
            resources.GetString("amu.Items9"),
            resources.GetString("amu.Items10"),
            resources.GetString("amu.Items11"),
            resources.GetString("amu.Items12"),
            resources.GetString("amu.Items13"),
            resources.GetString("amu.Items14"),
            resources.GetString("amu.Items15"),
            resources.GetString("amu.Items16"),
            resources.GetString("amu.Items17"),
            resources.GetString("amu.Items18"),
            resources.GetString("amu.Items19"),
            resources.GetString("amu.Items20"),
            resources.GetString("amu.Items21"),
            resources.GetString("amu.Items22"),
            resources.GetString("amu.Items23"),
            resources.GetString("amu.Items24"),
            resources.GetString("amu.Items25"),
            resources.GetString("amu.Items26"),
            resources.GetString("amu.Items27"),
            resources.GetString("amu.Items28"),
            resources.GetString("amu.Items29"),
            resources.GetString("amu.Items30"),
            resources.GetString("amu.Items31"),
            resources.GetString("amu.Items32"),
            resources.GetString("amu.Items33"),
            resources.GetString("amu.Items34"),
            resources.GetString("amu.Items35"),
            resources.GetString("amu.Items36"),
            resources.GetString("amu.Items37"),
            resources.GetString("amu.Items38"),
            resources.GetString("amu.Items39"),
            resources.GetString("amu.Items40"),
            resources.GetString("amu.Items41"),
            resources.GetString("amu.Items42"),
            resources.GetString("amu.Items43"),
            resources.GetString("amu.Items44"),
            resources.GetString("amu.Items45")});
            this.fileTypeComboBox.Name = "amu";
            this.fileTypeComboBox.Sorted = true;
            // 
            // MD_BrowseGraphicPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fileTypeComboBox);
            this.Controls.Add(this.fileTypeLabel);
            this.Controls.Add(this.fileDescriptionTextBox);
            this.Controls.Add(this.fileDescriptionLabel);
            this.Controls.Add(this.fileNameTextBox);
            this.Controls.Add(this.fileNameLabel);
            this.Name = "MD_BrowseGraphicPanel";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public MD_BrowseGraphicPanel()
        {
            InitializeComponent();
        }

    }

}
