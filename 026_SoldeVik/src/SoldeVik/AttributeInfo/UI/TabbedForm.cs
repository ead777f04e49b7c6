/*
 * Shows a TabbedAttrTableControl filling a centred dialog form that has no icon and no taskbar
 * entry. The form disposes itself whenever the control is disposed or reports that its grid was
 * closed, and a data binding set up in the constructor ties one form property to a property of the
 * control.
 */
using System;
using System.Windows.Forms;

namespace SoldeVik.AttributeInfo.UI
{
    internal class TabbedForm : Form
    {
        private System.ComponentModel.IContainer components;
        internal TabbedAttrTableControl tableControl;

        public TabbedForm()
        {
            InitializeComponent();

            tableControl.Disposed += OnTableControlDisposed;
            tableControl.GridClosed += OnGridClosed;
            DataBindings.Add(global::IxdaVan.StringLookup.Decrypt("", 60885), tableControl, global::IxdaVan.StringLookup.Decrypt("", 60193));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tableControl = new TabbedAttrTableControl();
            SuspendLayout();
            // 
            // tableControl
            // 
            tableControl.AutoSize = true;
            tableControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableControl.Dock = DockStyle.Fill;
            tableControl.Location = new System.Drawing.Point(0, 0);
            tableControl.Name = global::IxdaVan.StringLookup.Decrypt("", 58069);
            tableControl.Size = new System.Drawing.Size(751, 460);
            tableControl.TabIndex = 0;
            // 
            // TabbedForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(751, 460);
            Controls.Add(tableControl);
            Name = global::IxdaVan.StringLookup.Decrypt("", 59609);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = global::IxdaVan.StringLookup.Decrypt("", 63431);
            ResumeLayout(false);
            PerformLayout();
        }

        private void OnTableControlDisposed(object sender, EventArgs e)
        {
            Dispose();
        }
        private void OnGridClosed(object sender, global::IxdaVan.StateChangedEventArgs e)
        {
            Dispose();
        }
    }
}
