using System;
using System.ComponentModel;
using System.Windows.Forms;

using MetadataEditor.Common.Utils;

using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    /// <summary>
    /// Panel for editing "Non-Other projection" Encoding 
    /// </summary>
    public class OtherprjPanel : EncodingPanelBase
    {
        #region Private Vars

        private IContainer components;
        private Label lblData;
        private TextBox txtData;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OtherprjPanel"/> class.
        /// </summary>
        public OtherprjPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">The data.</param>
        public override void SetMetadata(object data)
        {
            SetMetadata(data as string);
        }

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">The data is this panel specific data type.</param>
        public void SetMetadata(string data)
        {
            if (data == null) return;

            txtData.Text = data;
        }

        /// <summary>
        /// Gets the metadata for this panel.
        /// </summary>
        /// <returns></returns>
        public override object GetMetadata()
        {
            return txtData.Text;
        }

        /// <summary>
        /// Inits the help provider.  A built in hook back to the main panel.  Allows the panel give tips
        /// to the user.
        /// </summary>
        /// <param name="helper">The helper.</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null) throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, lblData, txtData, Resources.ResourceText61704);
        }

        /// <summary>
        /// Subscribes to item changed event.
        /// </summary>
        /// <param name="handler">The handler.</param>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            txtData.TextChanged += handler;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OtherprjPanel));
            this.lblData = new System.Windows.Forms.Label();
            this.txtData = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblData
            // 
            resources.ApplyResources(this.lblData, "lblData");
            this.lblData.Name = "lblData";
            // 
            // txtData
            // 
            resources.ApplyResources(this.txtData, "txtData");
            this.txtData.Name = "txtData";
            // 
            // OtherprjPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtData);
            this.Controls.Add(this.lblData);
            this.Name = "OtherprjPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
