namespace SoldeVik.MultipleLayouts.DockableWindow
{
    partial class MultipleLayoutsDockableWindowControl
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleLayoutsDockableWindowControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addLayoutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.renameLayoutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.removeLayoutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.activeLayoutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.expandAllToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.collapseAllToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.saveAsLayoutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.printLayoutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteDataFrameLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.activeLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.multipleLayoutControl = new MultipleLayoutControl();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addLayoutToolStripButton,
            this.renameLayoutToolStripButton,
            this.removeLayoutToolStripButton,
            this.toolStripSeparator1,
            this.activeLayoutToolStripButton,
            this.toolStripSeparator4,
            this.expandAllToolStripButton,
            this.collapseAllToolStripButton,
            this.toolStripSeparator5,
            this.saveAsLayoutToolStripButton,
            this.toolStripSeparator6,
            this.printLayoutToolStripButton});
            this.toolStrip1.Name = "toolStrip1";
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            // 
            // addLayoutToolStripButton
            // 
            this.addLayoutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addLayoutToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource03));
            resources.ApplyResources(this.addLayoutToolStripButton, "addLayoutToolStripButton");
            this.addLayoutToolStripButton.Name = "addLayoutToolStripButton";
            this.addLayoutToolStripButton.Click += new System.EventHandler(this.addLayoutToolStripMenuItem_Click);
            // 
            // renameLayoutToolStripButton
            // 
            this.renameLayoutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.renameLayoutToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource26));
            resources.ApplyResources(this.renameLayoutToolStripButton, global::IxdaVan.StringLookup.Decrypt("", 61481));
            this.renameLayoutToolStripButton.Name = global::IxdaVan.StringLookup.Decrypt("", 61481);
            this.renameLayoutToolStripButton.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // removeLayoutToolStripButton
            // 
            this.removeLayoutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.removeLayoutToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource09));
            resources.ApplyResources(this.removeLayoutToolStripButton, "removeLayoutToolStripButton");
            this.removeLayoutToolStripButton.Name = "removeLayoutToolStripButton";
            this.removeLayoutToolStripButton.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // activeLayoutToolStripButton
            // 
            this.activeLayoutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.activeLayoutToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource01));
            resources.ApplyResources(this.activeLayoutToolStripButton, "activeLayoutToolStripButton");
            this.activeLayoutToolStripButton.Name = "activeLayoutToolStripButton";
            this.activeLayoutToolStripButton.Click += new System.EventHandler(this.activeLayoutToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // expandAllToolStripButton
            // 
            this.expandAllToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.expandAllToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource11));
            resources.ApplyResources(this.expandAllToolStripButton, "expandAllToolStripButton");
            this.expandAllToolStripButton.Name = "expandAllToolStripButton";
            this.expandAllToolStripButton.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripButton
            // 
            this.collapseAllToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.collapseAllToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource04));
            resources.ApplyResources(this.collapseAllToolStripButton, "collapseAllToolStripButton");
            this.collapseAllToolStripButton.Name = "collapseAllToolStripButton";
            this.collapseAllToolStripButton.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // saveAsLayoutToolStripButton
            // 
            this.saveAsLayoutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveAsLayoutToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource28));
            resources.ApplyResources(this.saveAsLayoutToolStripButton, "saveAsLayoutToolStripButton");
            this.saveAsLayoutToolStripButton.Name = "saveAsLayoutToolStripButton";
            this.saveAsLayoutToolStripButton.Click += new System.EventHandler(this.saveLayoutsToNewDatabaseToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = global::IxdaVan.StringLookup.Decrypt("", 63203);
            resources.ApplyResources(this.toolStripSeparator6, global::IxdaVan.StringLookup.Decrypt("", 63203));
            // 
            // printLayoutToolStripButton
            // 
            this.printLayoutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printLayoutToolStripButton.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource25));
            resources.ApplyResources(this.printLayoutToolStripButton, "printLayoutToolStripButton");
            this.printLayoutToolStripButton.Name = "printLayoutToolStripButton";
            this.printLayoutToolStripButton.Click += new System.EventHandler(this.printLayoutToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addLayoutToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.toolStripSeparator8,
            this.copyToolStripMenuItem,
            this.pasteDataFrameLayoutToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.toolStripSeparator3,
            this.activeLayoutToolStripMenuItem,
            this.toolStripSeparator7,
            this.expandAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuStrip1Opening);
            // 
            // addLayoutToolStripMenuItem
            // 
            this.addLayoutToolStripMenuItem.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource03));
            this.addLayoutToolStripMenuItem.Name = "addLayoutToolStripMenuItem";
            resources.ApplyResources(this.addLayoutToolStripMenuItem, "addLayoutToolStripMenuItem");
            this.addLayoutToolStripMenuItem.Click += new System.EventHandler(this.addLayoutToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource26));
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource05));
            this.copyToolStripMenuItem.Name = global::IxdaVan.StringLookup.Decrypt("", 61933);
            resources.ApplyResources(this.copyToolStripMenuItem, global::IxdaVan.StringLookup.Decrypt("", 61933));
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyMapFrameLayoutToolStripMenuItem_Click);
            // 
            // pasteDataFrameLayoutToolStripMenuItem
            // 
            this.pasteDataFrameLayoutToolStripMenuItem.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource24;
            this.pasteDataFrameLayoutToolStripMenuItem.Name = "pasteDataFrameLayoutToolStripMenuItem";
            resources.ApplyResources(this.pasteDataFrameLayoutToolStripMenuItem, "pasteDataFrameLayoutToolStripMenuItem");
            this.pasteDataFrameLayoutToolStripMenuItem.Click += new System.EventHandler(this.pasteDataFrameLayoutToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Image = ((System.Drawing.Image)(Properties.Resources.BitmapResource09));
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            resources.ApplyResources(this.removeToolStripMenuItem, "removeToolStripMenuItem");
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = global::IxdaVan.StringLookup.Decrypt("", 61488);
            resources.ApplyResources(this.toolStripSeparator3, global::IxdaVan.StringLookup.Decrypt("", 61488));
            // 
            // activeLayoutToolStripMenuItem
            // 
            this.activeLayoutToolStripMenuItem.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource01;
            this.activeLayoutToolStripMenuItem.Name = "activeLayoutToolStripMenuItem";
            resources.ApplyResources(this.activeLayoutToolStripMenuItem, "activeLayoutToolStripMenuItem");
            this.activeLayoutToolStripMenuItem.Click += new System.EventHandler(this.activeLayoutToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource11;
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            resources.ApplyResources(this.expandAllToolStripMenuItem, "expandAllToolStripMenuItem");
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem1
            // 
            this.collapseAllToolStripMenuItem1.Image = global::SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource04;
            this.collapseAllToolStripMenuItem1.Name = "collapseAllToolStripMenuItem1";
            resources.ApplyResources(this.collapseAllToolStripMenuItem1, "collapseAllToolStripMenuItem1");
            this.collapseAllToolStripMenuItem1.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // multipleLayoutControl
            // 
            resources.ApplyResources(this.multipleLayoutControl, global::IxdaVan.StringLookup.Decrypt("", 61482));
            this.multipleLayoutControl.Name = global::IxdaVan.StringLookup.Decrypt("", 61482);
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
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton addLayoutToolStripButton;
        private System.Windows.Forms.ToolStripButton renameLayoutToolStripButton;
        private System.Windows.Forms.ToolStripButton removeLayoutToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton activeLayoutToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton expandAllToolStripButton;
        private System.Windows.Forms.ToolStripButton collapseAllToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton saveAsLayoutToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton printLayoutToolStripButton;

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem addLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteDataFrameLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem activeLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem1;
        private MultipleLayoutControl multipleLayoutControl;
    }
}
