/*
 * Edits a reference system by wrapping one identifier editor panel, and every public method
 * forwards to that panel. GetMetadata wraps the panel's identifier in a new MD_ReferenceSystem.
 * SetMetadata unwraps the identifier and loads it. Handlers passed to SubscribeToChangeData are
 * attached to the inner panel.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_ReferenceSystemPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private RS_IdentifierPanel ccRSPanel;

        public MD_ReferenceSystemPanel()
        {
            InitializeComponent();
        }

        public void InitHelpProvider(HelpProvider provider)
        {
            ccRSPanel.InitHelpProvider(provider);
        }

        public void SubscribeToChangeData(System.EventHandler handler)
        {
            ccRSPanel.SubscribeToChangeData(handler);
        }

        public MD_ReferenceSystem GetMetadata()
        {
            // A fresh object is built on each call, so changing the returned instance does not
            // alter the controls.
            return new MD_ReferenceSystem
                       {
                           ReferenceSystemIdentifier = ccRSPanel.GetMetadata()
                       };
        }

        public void Cleanup()
        {
            ccRSPanel.Cleanup();
        }

        public void SetMetadata(MD_ReferenceSystem system)
        {
            // The system argument must not be null; dereferencing it here would throw a
            // NullReferenceException before anything is loaded.
            ccRSPanel.SetMetadata(system.ReferenceSystemIdentifier);
        }

        /// <summary>
        /// Clears the used resources
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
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
            this.ccRSPanel = new Metadata.Standards.NAP.UI.Panels.RS_IdentifierPanel();
            this.SuspendLayout();
            // 
            // ccRSPanel
            // 
            this.ccRSPanel.Dock = DockStyle.Fill;
            this.ccRSPanel.Location = new System.Drawing.Point(0, 0);
            this.ccRSPanel.Name = "ccRSPanel";
            this.ccRSPanel.Size = new System.Drawing.Size(492, 478);
            this.ccRSPanel.TabIndex = 0;
            // 
            // UI_Metadata_ReferenceSystemPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ccRSPanel);
            this.Name = "UI_Metadata_ReferenceSystemPanel";
            this.Size = new System.Drawing.Size(492, 478);
            this.ResumeLayout(false);

        }

        #endregion


    }
}
