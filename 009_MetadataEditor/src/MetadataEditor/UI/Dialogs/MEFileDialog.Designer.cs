namespace MetadataEditor.UI.Dialogs
{
    partial class MEFileDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MEFileDialog));
            this._leftButton = new System.Windows.Forms.Button();
            this._rightButton = new System.Windows.Forms.Button();
            this._label = new System.Windows.Forms.Label();
            this._fileListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiRename = new System.Windows.Forms.ToolStripMenuItem();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._fileNameComboBox = new System.Windows.Forms.ComboBox();
            this._fileTypeComboBox = new System.Windows.Forms.ComboBox();
            this._fileNameLabel = new System.Windows.Forms.Label();
            this._fileTypeLabel = new System.Windows.Forms.Label();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _leftButton
            // 
            resources.ApplyResources(this._leftButton, "_leftButton");
            this._leftButton.Name = "_leftButton";
            this._leftButton.UseVisualStyleBackColor = true;
            // 
            // _rightButton
            // 
            resources.ApplyResources(this._rightButton, "_rightButton");
            this._rightButton.Name = "_rightButton";
            this._rightButton.UseVisualStyleBackColor = true;
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _fileListView
            // 
            resources.ApplyResources(this._fileListView, "_fileListView");
            this._fileListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this._fileListView.ContextMenuStrip = this._contextMenuStrip;
            this._fileListView.LabelEdit = true;
            this._fileListView.MultiSelect = false;
            this._fileListView.Name = "_fileListView";
            this._fileListView.SmallImageList = this._imageList;
            this._fileListView.UseCompatibleStateImageBehavior = false;
            this._fileListView.View = System.Windows.Forms.View.Details;
            this._fileListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseDoubleClick);
            this._fileListView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnFileRename);
            this._fileListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnFileSelected);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // _contextMenuStrip
            // 
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmiDelete,
            this._tsmiRename});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            // 
            // _tsmiDelete
            // 
            resources.ApplyResources(this._tsmiDelete, "_tsmiDelete");
            this._tsmiDelete.Name = "_tsmiDelete";
            this._tsmiDelete.Click += new System.EventHandler(this.OnDelete);
            // 
            // _tsmiRename
            // 
            resources.ApplyResources(this._tsmiRename, "_tsmiRename");
            this._tsmiRename.Name = "_tsmiRename";
            this._tsmiRename.Click += new System.EventHandler(this.OnRename);
            // 
            // _imageList
            // 
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList.Images.SetKeyName(0, "template.ico");
            // 
            // _fileNameComboBox
            // 
            resources.ApplyResources(this._fileNameComboBox, "_fileNameComboBox");
            this._fileNameComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._fileNameComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._fileNameComboBox.FormattingEnabled = true;
            this._fileNameComboBox.Name = "_fileNameComboBox";
            // 
            // _fileTypeComboBox
            // 
            resources.ApplyResources(this._fileTypeComboBox, "_fileTypeComboBox");
            this._fileTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._fileTypeComboBox.FormattingEnabled = true;
            this._fileTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("_fileTypeComboBox.Items")});
            this._fileTypeComboBox.Name = "_fileTypeComboBox";
            // 
            // _fileNameLabel
            // 
            resources.ApplyResources(this._fileNameLabel, "_fileNameLabel");
            this._fileNameLabel.Name = "_fileNameLabel";
            // 
            // _fileTypeLabel
            // 
            resources.ApplyResources(this._fileTypeLabel, "_fileTypeLabel");
            this._fileTypeLabel.Name = "_fileTypeLabel";
            // 
            // MEFileDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._fileTypeLabel);
            this.Controls.Add(this._fileNameLabel);
            this.Controls.Add(this._fileTypeComboBox);
            this.Controls.Add(this._fileNameComboBox);
            this.Controls.Add(this._fileListView);
            this.Controls.Add(this._label);
            this.Controls.Add(this._rightButton);
            this.Controls.Add(this._leftButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MEFileDialog";
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.Button _leftButton;

        protected System.Windows.Forms.Button _rightButton;

        protected System.Windows.Forms.Label _label;

        private System.Windows.Forms.ListView _fileListView;

        private System.Windows.Forms.ColumnHeader columnHeader1;

        protected System.Windows.Forms.ComboBox _fileNameComboBox;

        protected System.Windows.Forms.ComboBox _fileTypeComboBox;

        private System.Windows.Forms.Label _fileNameLabel;

        private System.Windows.Forms.Label _fileTypeLabel;

        private System.Windows.Forms.ImageList _imageList;

        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;

        private System.Windows.Forms.ToolStripMenuItem _tsmiDelete;

        private System.Windows.Forms.ToolStripMenuItem _tsmiRename;

    }
}
