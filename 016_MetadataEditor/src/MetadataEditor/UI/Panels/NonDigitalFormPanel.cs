/*
 * Exposes a single text box as the Nondig string property, so callers read and write the
 * description through the property instead of the control. InitHelpProvider attaches help text to
 * the box. SubscribeToChangeData passes each text change to a handler, including changes made by
 * assigning Nondig. InitializeComponent runs in the constructor and creates the box that all
 * members use.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.Common;

namespace MetadataEditor.UI.Panels
{
    public class NonDigitalFormPanel : UserControl
    {
        #region Properties

        public string Nondig
        {
            get
            {
                return txtDescription.Text;
            }
            set
            {
                // Assigning here raises TextChanged, so subscribed handlers also fire when data is
                // loaded in code, not only when the user types.
                txtDescription.Text = value;
            }
        }

        #endregion

        #region Constructor

        public NonDigitalFormPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException(("8dzNTxfA/fY="));
            }

            Common.Utils.Gui.InitHelpText(helper, txtDescription, Resources.ResourceText57535);
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            txtDescription.TextChanged += handler;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Designer-created components are released only on an explicit dispose, before the base
        /// control cleans up its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NonDigitalFormPanel));
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // NonDigitalFormPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtDescription);
            this.Name = "NonDigitalFormPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private System.ComponentModel.IContainer components = null;
        private TextBox txtDescription;
        #endregion
    }
}
