using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {

    public partial class SmartObjectSelector {

        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartObjectSelector));
            this.components = new System.ComponentModel.Container();
            this._addNewObjectButton = new System.Windows.Forms.ToolStripSplitButton();
            this._separator = new System.Windows.Forms.ToolStripSeparator();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._removeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._changeTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _addNewObjectButton
            // 
            this._addNewObjectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._addNewObjectButton, "_addNewObjectButton");
            this._addNewObjectButton.Name = "_addNewObjectButton";
            // 
            // _separator
            // 
            resources.ApplyResources(this._separator, "_separator");
            this._separator.Name = "_separator";
            // 
            // _removeMenuItem
            // 
            resources.ApplyResources(this._removeMenuItem, "_removeMenuItem");
            this._removeMenuItem.Name = "_removeMenuItem";
            this._removeMenuItem.Click += new System.EventHandler(this.RemoveMenuItem_Click);
            // 
            // _changeTypeMenuItem
            // 
            resources.ApplyResources(this._changeTypeMenuItem, "_changeTypeMenuItem");
            this._changeTypeMenuItem.Name = "_changeTypeMenuItem";
            // 
            // _contextMenu
            // 
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._removeMenuItem,
            this._changeTypeMenuItem});
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ContextMenuClosed);
            this._contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuOpening);
            // 
            // SmartObjectSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AllowItemReorder = true;
            this.ContextMenuStrip = this._contextMenu;
            this.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._separator,
            this._addNewObjectButton});
            this._contextMenu.ResumeLayout(false);
            this._contextMenu.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.ToolStripSplitButton _addNewObjectButton;
        private ToolStripSeparator _separator;
        private ContextMenuStrip _contextMenu;
        private ToolStripMenuItem _removeMenuItem;
        private ToolStripMenuItem _changeTypeMenuItem;
    }
}
