/*
 * A form that hosts one TabbedAttrTableControl filling its client area. It disposes itself when
 * that control is disposed or reports that all tabs are closed. A data binding, with names looked
 * up from resources, links one form property to one control property.
 */
using System;
using System.Windows.Forms;
using AttributeTable;

namespace SoldeVik.AttributeInfo.UI
{
    /// <summary>
    /// Represents a tabbed attribute table form
    /// </summary>
    internal class TabbedForm : Form
    {
        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        internal TabbedAttrTableControl attrTableControl;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the control docked to fill the form and gives both the same 751x460 size.
        /// </summary>
        private void InitializeComponent()
        {
            this.attrTableControl = new SoldeVik.AttributeInfo.UI.TabbedAttrTableControl();
            this.SuspendLayout();
            // 
            // attrTableControl
            // 
            this.attrTableControl.AutoSize = true;
            this.attrTableControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.attrTableControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.attrTableControl.Location = new System.Drawing.Point(0, 0);
            this.attrTableControl.Name = ResourceLoader.LookupString(14064);
            this.attrTableControl.Size = new System.Drawing.Size(751, 460);
            this.attrTableControl.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(751, 460);
            this.Controls.Add(this.attrTableControl);
            this.Name = ResourceLoader.LookupString(14502);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ResourceLoader.LookupString(14509);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Constructors

        public TabbedForm()
        {
            // This must run first, because the handlers and the binding below use
            // attrTableControl, which InitializeComponent creates.
            InitializeComponent();

            this.attrTableControl.Disposed += new EventHandler(this.AttrTableControl_Disposed);
            this.attrTableControl.AllTabsClosed += new EventHandler<FlagEventArgs>(this.AttrTableControl_AllTabsClosed);
            this.DataBindings.Add(ResourceLoader.LookupString(14493), this.attrTableControl, ResourceLoader.LookupString(13198));
        }

        #endregion

        private void AttrTableControl_Disposed(object sender, EventArgs e)
        {
            Dispose();
        }

        private void AttrTableControl_AllTabsClosed(object sender, FlagEventArgs e)
        {
            // The FlagEventArgs value is not read; any AllTabsClosed notification disposes the
            // form.
            Dispose();
        }
        #endregion
    }
}
