using System;
using System.Windows.Forms;
using MetadataEditor.UI.Properties;
using MetadataEditor.UI.Xsl;
using ResourceLoading;

namespace MetadataEditor.UI.Forms
{
    partial class MetadataViewerForm : Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.WebBrowser _webBrowser;
        private System.Windows.Forms.ToolStripButton _saveAsToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripButton _printToolStripButton;
        private System.Windows.Forms.ToolStripButton _quickPrintToolStripButton;
        private System.Windows.Forms.ToolStripButton _printPreviewToolStripButton;
        private System.Windows.Forms.ToolStripButton _pageSetupToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripComboBox _stylesheetsComboBox;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripLabel _stylesheetToolStripLabel;
        private System.Windows.Forms.ToolStripStatusLabel _statusLabel;
        private System.Windows.Forms.SaveFileDialog _saveFileDialog;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_tempFiles != null)
                {
                    _tempFiles.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataViewerForm));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this._statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._webBrowser = new System.Windows.Forms.WebBrowser();
            this._saveAsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._quickPrintToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._printPreviewToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._pageSetupToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._stylesheetsComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this._stylesheetToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // statusStrip
            //
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._statusLabel});
            resources.ApplyResources(this.statusStrip, ResourceLoader.LookupString(43956));
            this.statusStrip.Name = ResourceLoader.LookupString(43956);
            //
            // _statusLabel
            //
            this._statusLabel.Name = ResourceLoader.LookupString(43969);
            resources.ApplyResources(this._statusLabel, ResourceLoader.LookupString(43969));
            //
            // _webBrowser
            //
            resources.ApplyResources(this._webBrowser, ResourceLoader.LookupString(43991));
            this._webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this._webBrowser.Name = ResourceLoader.LookupString(43991);
            //
            // _saveAsToolStripButton
            //
            this._saveAsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._saveAsToolStripButton, ResourceLoader.LookupString(44003));
            this._saveAsToolStripButton.Name = ResourceLoader.LookupString(44003);
            this._saveAsToolStripButton.Click += new System.EventHandler(this.OnSaveAsToolStripButtonClicked);
            //
            // toolStripSeparator
            //
            this.toolStripSeparator.Name = ResourceLoader.LookupString(36917);
            resources.ApplyResources(this.toolStripSeparator, ResourceLoader.LookupString(36917));
            //
            // _printToolStripButton
            //
            this._printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._printToolStripButton, ResourceLoader.LookupString(44020));
            this._printToolStripButton.Name = ResourceLoader.LookupString(44020);
            this._printToolStripButton.Click += new System.EventHandler(this.OnPrintToolStripButtonClicked);
            //
            // _quickPrintToolStripButton
            //
            this._quickPrintToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._quickPrintToolStripButton, ResourceLoader.LookupString(43525));
            this._quickPrintToolStripButton.Name = ResourceLoader.LookupString(43525);
            this._quickPrintToolStripButton.Click += new System.EventHandler(this.OnQuickPrintToolStripButtonClicked);
            //
            // _printPreviewToolStripButton
            //
            this._printPreviewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._printPreviewToolStripButton, ResourceLoader.LookupString(43542));
            this._printPreviewToolStripButton.Name = ResourceLoader.LookupString(43542);
            this._printPreviewToolStripButton.Click += new System.EventHandler(this.OnPrintPreviewToolStripButtonClicked);
            //
            // _pageSetupToolStripButton
            //
            this._pageSetupToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._pageSetupToolStripButton, ResourceLoader.LookupString(43559));
            this._pageSetupToolStripButton.Name = ResourceLoader.LookupString(43559);
            this._pageSetupToolStripButton.Click += new System.EventHandler(this.OnPageSetupToolStripButtonClicked);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = ResourceLoader.LookupString(36974);
            resources.ApplyResources(this.toolStripSeparator1, ResourceLoader.LookupString(36974));
            //
            // _stylesheetsComboBox
            //
            this._stylesheetsComboBox.AutoToolTip = true;
            this._stylesheetsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._stylesheetsComboBox.Name = ResourceLoader.LookupString(43592);
            resources.ApplyResources(this._stylesheetsComboBox, ResourceLoader.LookupString(43592));
            this._stylesheetsComboBox.Sorted = true;
            this._stylesheetsComboBox.SelectedIndexChanged += new EventHandler(OnStylesheetsComboBoxSelectedIndexChanged);
            //
            // toolStrip
            //
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._saveAsToolStripButton,
            this.toolStripSeparator,
            this._printToolStripButton,
            this._quickPrintToolStripButton,
            this._printPreviewToolStripButton,
            this._pageSetupToolStripButton,
            this.toolStripSeparator1,
            this._stylesheetToolStripLabel,
            this._stylesheetsComboBox});
            resources.ApplyResources(this.toolStrip, ResourceLoader.LookupString(36864));
            this.toolStrip.Name = ResourceLoader.LookupString(36864);
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            //
            // _stylesheetToolStripLabel
            //
            this._stylesheetToolStripLabel.Name = ResourceLoader.LookupString(43612);
            resources.ApplyResources(this._stylesheetToolStripLabel, ResourceLoader.LookupString(43612));
            //
            // _saveFileDialog
            //
            this._saveFileDialog.DefaultExt = ResourceLoader.LookupString(43628);
            this._saveFileDialog.FileName = ResourceLoader.LookupString(43616);
            resources.ApplyResources(this._saveFileDialog, ResourceLoader.LookupString(43641));
            //
            // MetadataViewerForm
            //
            resources.ApplyResources(this, ResourceLoader.LookupString(38570));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._webBrowser);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.statusStrip);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceLoader.LookupString(40706);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
