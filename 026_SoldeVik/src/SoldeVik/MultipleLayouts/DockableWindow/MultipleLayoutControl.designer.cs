namespace SoldeVik.MultipleLayouts.DockableWindow
{
    partial class MultipleLayoutControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleLayoutControl));
            this.TreeView = new System.Windows.Forms.TreeView();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // MultipleLayoutControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MultipleLayoutControl";
            // 
            // _treeView
            // 
            this.TreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TreeView.HideSelection = false;
            this.TreeView.ImageList = this._imageList;
            this.TreeView.LabelEdit = true;
            this.TreeView.LineColor = System.Drawing.Color.Gray;
            this.TreeView.Name = "_treeView";
            this.TreeView.ShowNodeToolTips = true;
            this.TreeView.ShowRootLines = false;
            resources.ApplyResources(this.TreeView, "_treeView");
            this.TreeView.AllowDrop = true;
            this.TreeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeView_BeforeCollapse);
            this.TreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeView_NodeMouseClick);
            // 
            // _imageList
            // 
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList.Images.SetKeyName(0, "layout.png");
            this._imageList.Images.SetKeyName(1, "layouts_manager.png");
            // 
            // MultipleLayoutControl
            // 
            this.Controls.Add(this.TreeView);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.TreeView TreeView;
        internal System.Windows.Forms.ImageList _imageList;

        /// <summary>
        /// Removes the layout icon used in the tree control.
        /// </summary>
        /// <param name="key">The key.</param>
        private void RemoveLayoutIcon(string key)
        {
            _imageList.Images.RemoveByKey(key);
        }
    }
}
