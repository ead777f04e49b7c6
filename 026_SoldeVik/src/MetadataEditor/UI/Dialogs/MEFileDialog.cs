/*
 * A Windows Forms dialog that lists file names and lets the user pick, rename or delete one.
 * LoadFiles fills a single-select list and an autocomplete combo box from the same names.
 * Selecting a list item copies its text into the combo box, and SelectedFileName returns that
 * text. The dialog does not rename or delete anything itself: it raises FileRenameRequested or
 * FileDeleteRequested, and each subscriber reports success through the Successed flag on the event
 * args. That flag decides whether the edit is kept or the item is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.UI.Dialogs
{
    internal class MEFileDialog : Form
    {
        public event EventHandler<DeleteFileEventArgs> FileDeleteRequested;

        public event EventHandler<FileRenameEventArgs> FileRenameRequested;

        /// <summary>
        /// Calls each subscriber on its own, so one that throws is logged and the rest still run.
        /// </summary>
        protected void OnFileRenamed(FileRenameEventArgs e)
        {
            if (this.FileRenameRequested == null) return;
            foreach (Delegate invocation in this.FileRenameRequested.GetInvocationList())
            {
                try
                {
                    ((EventHandler<FileRenameEventArgs>)invocation)(this, e);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Calls each delete subscriber on its own, in the same way as OnFileRenamed.
        /// </summary>
        protected void OnFileDeleted(DeleteFileEventArgs e)
        {
            if (this.FileDeleteRequested == null) return;
            foreach (Delegate invocation in this.FileDeleteRequested.GetInvocationList())
            {
                try
                {
                    ((EventHandler<DeleteFileEventArgs>)invocation)(this, e);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// 构建对话框，用于管理file文件
        /// </summary>
        public MEFileDialog()
        {
            this.InitializeComponent();
            // The filter box is a drop-down list given exactly one item in InitializeComponent, so
            // index 0 exists.
            this.filterBox.SelectedIndex = 0;
            this.fileNameBox.Focus();
        }

        /// <summary>
        /// 当前选定的文件
        /// </summary>
        public string SelectedFileName
        {
            get
            {
                return this.fileNameBox.Text;
            }
        }

        /// <summary>
        /// 向TEXTBOX添加文件列表
        /// </summary>
        public void LoadFiles(IList<string> files)
        {
            ListViewItem objget_Item;
            ListView.ListViewItemCollection itemList;

            // Both controls are cleared and refilled in the same order. An empty list leaves both
            // empty, and duplicate names are added as they are.
            this.fileNameBox.Items.Clear();
            itemList = this.listView_FILE.Items;
            itemList.Clear();
            foreach (string f in files)
            {
                objget_Item = new ListViewItem();
                objget_Item.Text = f;
                // Image 0 is the only key set on imageList_FILE in InitializeComponent.
                objget_Item.ImageIndex = 0;
                this.fileNameBox.Items.Add(f);
                this.listView_FILE.Items.Add(objget_Item);
            }
        }

        #region 相应局部
        /// <summary>
        /// 列表项被选中时触发
        /// </summary>
        private void OnFileItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.Item != null)
            {
                // Keeps the combo box text in step with the clicked item, so SelectedFileName
                // returns it.
                this.fileNameBox.Text = e.Item.Text;
            }
        }

        /// <summary>
        /// 列表被双击时，触发
        /// </summary>
        private void OnFileListMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click goes through the OK button's click, after the selection has already
            // filled the file name box.
            this.okButton.PerformClick();
        }

        /// <summary>
        /// 被重命名时
        /// </summary>
        private void OnFileListAfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            FileRenameEventArgs _renameArgs;
            ListViewItem _item;
            string _oldName;
            string _newName;

            _newName = e.Label;
            // Windows Forms passes a null Label when the user cancels the edit.
            if (_newName == null) return;
            // MultiSelect is false, so the edited item is the one selected item.
            if (this.listView_FILE.SelectedItems.Count <= 0) return;
            _item = this.listView_FILE.SelectedItems[0];
            _oldName = _item.Text;
            // An unchanged name raises no event.
            if (string.Equals(_oldName, e.Label)) return;
            _renameArgs = new FileRenameEventArgs(_oldName, e.Label);
            OnFileRenamed(_renameArgs);
            // Cancelling the edit puts the old text back when no handler set Successed.
            e.CancelEdit = !_renameArgs.Successed;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        private void OnDeleteMenuItemClick(object sender, EventArgs e)
        {
            DeleteFileEventArgs deleteFileE;
            ListViewItem selected;
            string fileName;

            // Does nothing when no item is selected; otherwise the item leaves the list only after
            // a handler reports success.
            if (this.listView_FILE.SelectedItems.Count <= 0) return;
            selected = this.listView_FILE.SelectedItems[0];
            fileName = selected.Text;
            try
            {
                deleteFileE = new DeleteFileEventArgs(fileName);
                OnFileDeleted(deleteFileE);
                if (deleteFileE.Successed) selected.Remove();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 重命名
        /// </summary>
        private void OnRenameMenuItemClick(object sender, EventArgs e)
        {
            if (this.listView_FILE.SelectedItems.Count <=0) return;
            // The new name arrives later in OnFileListAfterLabelEdit.
            this.listView_FILE.SelectedItems[0].BeginEdit();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The context menu and image list were created inside components, so disposing it
            // releases them too.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region WinForm 设计器生成的代码

        /// <summary>
        /// Applies text and layout from the resources under each control's name and attaches the
        /// four event handlers. The constructor runs it before it touches filterBox or fileNameBox.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager aRes;

            this.components = new Container();
            aRes = new ComponentResourceManager(typeof(MEFileDialog));
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.fileNameLabel = new Label();
            this.listView_FILE = new ListView();
            this.columnHeader_FILENAME = new ColumnHeader();
            this.contextMenuStrip_OP = new ContextMenuStrip(this.components);
            this.toolStripMenuItem_DELETE = new ToolStripMenuItem();
            this.toolStripMenuItem_RENAME = new ToolStripMenuItem();
            this.imageList_FILE = new ImageList(this.components);
            this.fileNameBox = new ComboBox();
            this.filterBox = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.contextMenuStrip_OP.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            aRes.ApplyResources(this.okButton, "button_OK");
            this.okButton.Name = ("button_OK");
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            aRes.ApplyResources(this.cancelButton, "button_cancel");
            this.cancelButton.Name = ("button_cancel");
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // fileNameLabel
            // 
            aRes.ApplyResources(this.fileNameLabel, "label8");
            this.fileNameLabel.Name = ("label8");
            // 
            // listView_FILE
            // 
            aRes.ApplyResources(this.listView_FILE, "listView_FILE");
            this.listView_FILE.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader_FILENAME});
            this.listView_FILE.ContextMenuStrip = this.contextMenuStrip_OP;
            this.listView_FILE.LabelEdit = true;
            this.listView_FILE.MultiSelect = false;
            this.listView_FILE.Name = ("listView_FILE");
            this.listView_FILE.SmallImageList = this.imageList_FILE;
            this.listView_FILE.UseCompatibleStateImageBehavior = false;
            this.listView_FILE.View = View.Details;
            this.listView_FILE.MouseDoubleClick += new MouseEventHandler(this.OnFileListMouseDoubleClick);
            this.listView_FILE.AfterLabelEdit += new LabelEditEventHandler(this.OnFileListAfterLabelEdit);
            this.listView_FILE.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.OnFileItemSelectionChanged);
            // 
            // columnHeader_FILENAME
            // 
            aRes.ApplyResources(this.columnHeader_FILENAME, IxdaVan.StringLookup.Decrypt("", 62386));
            // 
            // contextMenuStrip_OP
            // 
            aRes.ApplyResources(this.contextMenuStrip_OP, "contextMenuStrip1");
            this.contextMenuStrip_OP.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItem_DELETE,
            this.toolStripMenuItem_RENAME});
            this.contextMenuStrip_OP.Name = ("contextMenuStrip1");
            // 
            // toolStripMenuItem_DELETE
            // 
            aRes.ApplyResources(this.toolStripMenuItem_DELETE, "toolStripMenuItem_DELETE");
            this.toolStripMenuItem_DELETE.Name = ("toolStripMenuItem_DELETE");
            this.toolStripMenuItem_DELETE.Click += new EventHandler(this.OnDeleteMenuItemClick);
            // 
            // toolStripMenuItem_RENAME
            // 
            aRes.ApplyResources(this.toolStripMenuItem_RENAME, "toolStripMenuItem_RENAME");
            this.toolStripMenuItem_RENAME.Name = ("toolStripMenuItem_RENAME");
            this.toolStripMenuItem_RENAME.Click += new EventHandler(this.OnRenameMenuItemClick);
            // 
            // imageList_FILE
            // 
            this.imageList_FILE.ImageStream = ((ImageListStreamer)(aRes.GetObject(IxdaVan.StringLookup.Decrypt("", 58885))));
            this.imageList_FILE.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_FILE.Images.SetKeyName(0, IxdaVan.StringLookup.Decrypt("", 62700));
            // 
            // fileNameBox
            // 
            aRes.ApplyResources(this.fileNameBox, "textBox_FILE");
            this.fileNameBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.fileNameBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.fileNameBox.FormattingEnabled = true;
            this.fileNameBox.Name = ("textBox_FILE");
            // 
            // filterBox
            // 
            aRes.ApplyResources(this.filterBox, "comboBox_FILE");
            this.filterBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.filterBox.FormattingEnabled = true;
            this.filterBox.Items.AddRange(new object[] {
            aRes.GetString(IxdaVan.StringLookup.Decrypt("", 63256))});
            this.filterBox.Name = ("comboBox_FILE");
            // 
            // label1
            // 
            aRes.ApplyResources(this.label1, "label1");
            this.label1.Name = ("label1");
            // 
            // label2
            // 
            aRes.ApplyResources(this.label2, "label2");
            this.label2.Name = ("label2");
            // 
            // MEFileDialog
            // 
            aRes.ApplyResources(this, IxdaVan.StringLookup.Decrypt("", 60922));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.filterBox);
            this.Controls.Add(this.fileNameBox);
            this.Controls.Add(this.listView_FILE);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ("FileDialog");
            this.contextMenuStrip_OP.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Field
        private IContainer components;
        protected Button okButton;
        protected Button cancelButton;
        protected Label fileNameLabel;
        /// <summary>
        /// A details view with in-place label editing, whose context menu holds the delete and
        /// rename commands.
        /// </summary>
        private ListView listView_FILE;
        private ColumnHeader columnHeader_FILENAME;
        protected ComboBox fileNameBox;
        protected ComboBox filterBox;
        private Label label1;
        private Label label2;
        private ImageList imageList_FILE;
        private ContextMenuStrip contextMenuStrip_OP;
        private ToolStripMenuItem toolStripMenuItem_DELETE;
        private ToolStripMenuItem toolStripMenuItem_RENAME;
        #endregion
    }
}
