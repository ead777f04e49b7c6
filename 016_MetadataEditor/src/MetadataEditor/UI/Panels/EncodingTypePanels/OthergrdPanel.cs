using System;
using System.ComponentModel;
using System.Windows.Forms;

using MetadataEditor.Common.Utils;

using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    /// <summary>
    /// Panel for editing "Non-Other grid" Encoding 
    /// </summary>
    public class OthergrdPanel : EncodingPanelBase
    {
        #region Private Vars

        private IContainer components;
        private TextBox txtData;
        private Label lblData;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OthergrdPanel"/> class.
        /// </summary>
        public OthergrdPanel()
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

            Gui.InitHelpText(helper, lblData, txtData, Resources.ResourceText59406);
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OthergrdPanel));
            this.txtData = new System.Windows.Forms.TextBox();
            this.lblData = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtData
            // 
            resources.ApplyResources(this.txtData, "txtData");
            this.txtData.Name = "txtData";
            // 
            // lblData
            // 
            resources.ApplyResources(this.lblData, "lblData");
            this.lblData.Name = "lblData";
            // 
            // OthergrdPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtData);
            this.Controls.Add(this.lblData);
            this.Name = "OthergrdPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
