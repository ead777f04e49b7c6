using SoldeVik.MultipleLayouts.Properties;
namespace SoldeVik.MultipleLayouts.DockableWindow
{
    partial class MultipleLayoutsDockableWindowControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbAddLayout;
        private System.Windows.Forms.ToolStripButton tsbEditLayout;
        private System.Windows.Forms.ToolStripButton tsbRemoveLayout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbActivateLayout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbExpandAll;
        private System.Windows.Forms.ToolStripButton tsbCollapseAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsbSaveAsLayout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbPrintLayout;
        private System.Windows.Forms.ContextMenuStrip cmsLayouts;
        private System.Windows.Forms.ToolStripMenuItem mAddLayout;
        private System.Windows.Forms.ToolStripMenuItem mEditLayout;
        private System.Windows.Forms.ToolStripSeparator mSep1;
        private System.Windows.Forms.ToolStripMenuItem mCopyLayout;
        private System.Windows.Forms.ToolStripMenuItem mPasteLayout;
        private System.Windows.Forms.ToolStripMenuItem mRemoveLayout;
        private System.Windows.Forms.ToolStripSeparator mSep2;
        private System.Windows.Forms.ToolStripMenuItem mActivateLayout;
        private System.Windows.Forms.ToolStripSeparator mSep3;
        private System.Windows.Forms.ToolStripMenuItem mExpandAll;
        private System.Windows.Forms.ToolStripMenuItem mCompressAll;
        private MultipleLayoutControl multipleLayoutControl;

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleLayoutsDockableWindowControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbAddLayout = new System.Windows.Forms.ToolStripButton();
            this.tsbEditLayout = new System.Windows.Forms.ToolStripButton();
            this.tsbRemoveLayout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbActivateLayout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbExpandAll = new System.Windows.Forms.ToolStripButton();
            this.tsbCollapseAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbSaveAsLayout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPrintLayout = new System.Windows.Forms.ToolStripButton();
            this.cmsLayouts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mAddLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.mEditLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.mSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mCopyLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.mPasteLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.mRemoveLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.mSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mActivateLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.mSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.mExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mCompressAll = new System.Windows.Forms.ToolStripMenuItem();
            this.multipleLayoutControl = new SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutControl();
            this.toolStrip1.SuspendLayout();
            this.cmsLayouts.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAddLayout,
            this.tsbEditLayout,
            this.tsbRemoveLayout,
            this.toolStripSeparator1,
            this.tsbActivateLayout,
            this.toolStripSeparator2,
            this.tsbExpandAll,
            this.tsbCollapseAll,
            this.toolStripSeparator3,
            this.tsbSaveAsLayout,
            this.toolStripSeparator4,
            this.tsbPrintLayout});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tsbAddLayout
            // 
            this.tsbAddLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource02;
            resources.ApplyResources(this.tsbAddLayout, "tsbAddLayout");
            this.tsbAddLayout.Name = "tsbAddLayout";
            this.tsbAddLayout.Click += new System.EventHandler(tsbAddLayout_Click);
            // 
            // tsbEditLayout
            // 
            this.tsbEditLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEditLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource12;
            resources.ApplyResources(this.tsbEditLayout, "tsbEditLayout");
            this.tsbEditLayout.Name = "tsbEditLayout";
            this.tsbEditLayout.Click += new System.EventHandler(tsbEditLayout_Click);
            // 
            // tsbRemoveLayout
            // 
            this.tsbRemoveLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRemoveLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource06;
            resources.ApplyResources(this.tsbRemoveLayout, "tsbRemoveLayout");
            this.tsbRemoveLayout.Name = "tsbRemoveLayout";
            this.tsbRemoveLayout.Click += new System.EventHandler(tsbRemoveLayout_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsbActivateLayout
            // 
            this.tsbActivateLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbActivateLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource01;
            resources.ApplyResources(this.tsbActivateLayout, "tsbActivateLayout");
            this.tsbActivateLayout.Name = "tsbActivateLayout";
            this.tsbActivateLayout.Click += new System.EventHandler(tsbActivateLayout_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsbExpandAll
            // 
            this.tsbExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbExpandAll.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource07;
            resources.ApplyResources(this.tsbExpandAll, "tsbExpandAll");
            this.tsbExpandAll.Name = "tsbExpandAll";
            this.tsbExpandAll.Click += new System.EventHandler(tsbExpandAll_Click);
            // 
            // tsbCollapseAll
            // 
            this.tsbCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCollapseAll.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource03;
            resources.ApplyResources(this.tsbCollapseAll, "tsbCollapseAll");
            this.tsbCollapseAll.Name = "tsbCollapseAll";
            this.tsbCollapseAll.Click += new System.EventHandler(tsbCollapseAll_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsbSaveAsLayout
            // 
            this.tsbSaveAsLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSaveAsLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource13;
            resources.ApplyResources(this.tsbSaveAsLayout, "tsbSaveAsLayout");
            this.tsbSaveAsLayout.Name = "tsbSaveAsLayout";
            this.tsbSaveAsLayout.Click += new System.EventHandler(tsbSaveAsLayout_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tsbPrintLayout
            // 
            this.tsbPrintLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPrintLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource11;
            resources.ApplyResources(this.tsbPrintLayout, "tsbPrintLayout");
            this.tsbPrintLayout.Name = "tsbPrintLayout";
            this.tsbPrintLayout.Click += new System.EventHandler(tsbPrintLayout_Click);
            // 
            // cmsLayouts
            // 
            this.cmsLayouts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mAddLayout,
            this.mEditLayout,
            this.mSep1,
            this.mCopyLayout,
            this.mPasteLayout,
            this.mRemoveLayout,
            this.mSep2,
            this.mActivateLayout,
            this.mSep3,
            this.mExpandAll,
            this.mCompressAll});
            this.cmsLayouts.Name = "cmsLayouts";
            resources.ApplyResources(this.cmsLayouts, "cmsLayouts");
            this.cmsLayouts.Opening += new System.ComponentModel.CancelEventHandler(cmsLayouts_Opening);
            // 
            // mAddLayout
            // 
            this.mAddLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource02;
            this.mAddLayout.Name = "mAddLayout";
            resources.ApplyResources(this.mAddLayout, "mAddLayout");
            this.mAddLayout.Click += new System.EventHandler(tsbAddLayout_Click);
            // 
            // mEditLayout
            // 
            this.mEditLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource12;
            this.mEditLayout.Name = "mEditLayout";
            resources.ApplyResources(this.mEditLayout, "mEditLayout");
            this.mEditLayout.Click += new System.EventHandler(tsbEditLayout_Click);
            // 
            // mSep1
            // 
            this.mSep1.Name = "mSep1";
            resources.ApplyResources(this.mSep1, "mSep1");
            // 
            // mCopyLayout
            // 
            this.mCopyLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource04;
            this.mCopyLayout.Name = "mCopyLayout";
            resources.ApplyResources(this.mCopyLayout, "mCopyLayout");
            this.mCopyLayout.Click += new System.EventHandler(mCopyLayout_Click);
            // 
            // mPasteLayout
            // 
            this.mPasteLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource10;
            this.mPasteLayout.Name = "mPasteLayout";
            resources.ApplyResources(this.mPasteLayout, "mPasteLayout");
            this.mPasteLayout.Click += new System.EventHandler(mPasteLayout_Click);
            // 
            // mRemoveLayout
            // 
            this.mRemoveLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource06;
            this.mRemoveLayout.Name = "mRemoveLayout";
            resources.ApplyResources(this.mRemoveLayout, "mRemoveLayout");
            this.mRemoveLayout.Click += new System.EventHandler(tsbRemoveLayout_Click);
            // 
            // mSep2
            // 
            this.mSep2.Name = "mSep2";
            resources.ApplyResources(this.mSep2, "mSep2");
            // 
            // mActivateLayout
            // 
            this.mActivateLayout.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource01;
            this.mActivateLayout.Name = "mActivateLayout";
            resources.ApplyResources(this.mActivateLayout, "mActivateLayout");
            this.mActivateLayout.Click += new System.EventHandler(tsbActivateLayout_Click);
            // 
            // mSep3
            // 
            this.mSep3.Name = "mSep3";
            resources.ApplyResources(this.mSep3, "mSep3");
            // 
            // mExpandAll
            // 
            this.mExpandAll.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource07;
            this.mExpandAll.Name = "mExpandAll";
            resources.ApplyResources(this.mExpandAll, "mExpandAll");
            this.mExpandAll.Click += new System.EventHandler(tsbExpandAll_Click);
            // 
            // mCompressAll
            // 
            this.mCompressAll.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource03;
            this.mCompressAll.Name = "mCompressAll";
            resources.ApplyResources(this.mCompressAll, "mCompressAll");
            this.mCompressAll.Click += new System.EventHandler(tsbCollapseAll_Click);
            // 
            // multipleLayoutControl
            // 
            resources.ApplyResources(this.multipleLayoutControl, "multipleLayoutControl");
            this.multipleLayoutControl.Name = "multipleLayoutControl";
            // 
            // MultipleLayoutsDockableWindowControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.multipleLayoutControl);
            this.Name = "MultipleLayoutsDockableWindowControl";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.cmsLayouts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
