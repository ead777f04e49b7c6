/*
 * Edits a geographic description made of an identifier and the extent type flag. The identifier is
 * handed to a nested MD_IdentifierPanel and the flag is kept in a checkbox. Each public method
 * forwards to the nested panel first and then handles the checkbox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class EX_GeographicDescriptionPanel : UserControl
    {
        private IContainer components;
        private MD_IdentifierPanel _geographicIdentifier;
        private CheckBox _inclusion_indicator;

        public EX_GeographicDescriptionPanel()
        {
            InitializeComponent();
        }

        public void Cleanup()
        {
            _geographicIdentifier.Cleanup();
            _inclusion_indicator.Checked = false;
        }

        public void SetMetadata(EX_GeographicDescription data)
        {
            if (data == null)
                throw new System.ArgumentNullException("data");

            // The identifier goes to the nested panel unchanged, and the flag is converted
            // implicitly to bool for the checkbox.
            _geographicIdentifier.SetMetadata(data.GeographicIdentifier);
            _inclusion_indicator.Checked = data.ExtentTypeCode;
        }

        public EX_GeographicDescription GetMetadata()
        {
            // Builds a new description on each call from the current control values.
            return new EX_GeographicDescription()
            {
                GeographicIdentifier = _geographicIdentifier.GetMetadata(),
                ExtentTypeCode = new NapBoolean(_inclusion_indicator.Checked)
            };
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            _geographicIdentifier.InitHelpProvider(helper);
            Gui.InitHelpText(helper, _inclusion_indicator, Resources.ExtentPanel_inclusion_indicator);
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            _geographicIdentifier.SubscribeToChangeData(handler);
            _inclusion_indicator.CheckedChanged += handler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets AllowAuthority on the nested panel, then loads layout and text for both controls
        /// from resources by key.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EX_GeographicDescriptionPanel));
            this._geographicIdentifier = new MD_IdentifierPanel();
            this._inclusion_indicator = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _geographicIdentifier
            // 
            this._geographicIdentifier.AllowAuthority = true;
            resources.ApplyResources(this._geographicIdentifier, "_geographicIdentifier");
            this._geographicIdentifier.Name = "_geographicIdentifier";
            // 
            // _inclusion_indicator
            // 
            resources.ApplyResources(this._inclusion_indicator, "_inclusion_indicator");
            this._inclusion_indicator.Name = "_inclusion_indicator";
            this._inclusion_indicator.UseVisualStyleBackColor = true;
            // 
            // geographicDescriptionIdentifierPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._inclusion_indicator);
            this.Controls.Add(this._geographicIdentifier);
            this.Name = "geographicDescriptionIdentifierPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
