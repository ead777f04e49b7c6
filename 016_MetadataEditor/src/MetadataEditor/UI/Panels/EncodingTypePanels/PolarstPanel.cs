/*
 * PolarstPanel edits one PolarstData record through three text boxes, one shared value box and two
 * radio buttons that pick which meaning that value has. SetMetadata copies a record into the
 * controls and GetMetadata builds a new record from them, so values move only through these two
 * calls. The value box txtStparll is moved up or down to sit on the row of whichever radio button
 * is checked. SubscribeToChangeData hooks a single caller handler to every input so the host hears
 * about any edit.
 */
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Metadata.Standards.FGDC.Properties;


namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    /// <summary>
    /// Panel for editing "Non-Polar Stereo" Encoding 
    /// </summary>
    public class PolarstPanel : EncodingPanelBase
    {

        #region Private Vars

        private IContainer components;
        private TextBox txtFnorth;
        private Label lblFnorth;
        private TextBox txtFeast;
        private Label lblFeast;
        private TextBox txtStparll;
        private TextBox txtSvlong;
        private Label lblSvlong;
        private RadioButton rbSorgpP;
        private RadioButton rbStparll;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PolarstPanel"/> class.
        /// </summary>
        public PolarstPanel()
        {
            // The designer sets rbStparll.Checked before wiring its CheckedChanged handler, so a
            // new panel starts in standard-parallel mode without the box being moved.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Both radio buttons share this handler, so it runs whenever either one changes. Only the
        /// Y coordinate changes and X is kept; if neither button is checked, the box stays where it
        /// was.
        /// </summary>
        private void rbStprll_CheckedChanged(object sender, EventArgs e)
        {
            bool isChecked = rbStparll.Checked;
            if (isChecked)
            {
                txtStparll.Location = new Point(txtStparll.Location.X, rbStparll.Location.Y);

                return;
            }

            //If not checked check to see if Scale point is selected
            //If Scale point is selected move the value under the Scale Point radio button
            if (rbSorgpP.Checked)
                txtStparll.Location = new Point(txtStparll.Location.X, rbSorgpP.Location.Y);
        }

        #region Public Methods

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">The data.</param>
        public override void SetMetadata(object data)
        {
            // Anything that is not a PolarstData, including null, casts to null, and the typed
            // overload then returns early, leaving every control as it was.
            SetMetadata(data as PolarstData);
        }

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">The data is this panel specific data type.</param>
        public void SetMetadata(PolarstData data)
        {
            if (data == null) return;

            txtFeast.Text = data.Feast;
            txtFnorth.Text = data.Fnorth;
            txtSvlong.Text = data.Svlong;
            // Value is the single number shown in the shared box; which quantity it means is set
            // by the two flags below.
            txtStparll.Text = data.Value;
            // These assignments raise CheckedChanged, so the layout handler and any subscribed
            // change handler also run during loading; rbSorgpP is assigned last.
            rbStparll.Checked = data.IsStdparll;
            rbSorgpP.Checked = data.IsScaleFactorAtProjectionOrigin;
        }

        /// <summary>
        /// Gets the metadata for this panel.
        /// </summary>
        /// <returns></returns>
        public override object GetMetadata()
        {
            // A fresh record is built on each call from the current control text, and Value is
            // taken from the shared box whichever button is checked.
            return new PolarstData
            {
                Feast = txtFeast.Text,
                Fnorth = txtFnorth.Text,
                Svlong = txtSvlong.Text,
                Value = txtStparll.Text,
                IsStdparll = rbStparll.Checked,
                IsScaleFactorAtProjectionOrigin = rbSorgpP.Checked
            };
        }

        /// <summary>
        /// Inits the help provider.  A built in hook back to the main panel.  Allows the panel give tips
        /// to the user.
        /// </summary>
        /// <param name="helper">The helper.</param>
        public override void InitHelpProvider( HelpProvider helper )
        {
            if( helper == null ) throw new ArgumentNullException( "helper" );

            // The radio buttons use the single-control help overload, while each text box is
            // paired with its label.
            Gui.InitHelpText(helper, rbStparll, Resources.LocalizedText48);
            Gui.InitHelpText(helper, rbSorgpP, Resources.LocalizedString59);
            Gui.InitHelpText(helper, lblSvlong, txtSvlong, Resources.ResourceText61014);
            Gui.InitHelpText(helper, lblFeast, txtFeast, Resources.LocalizedText51);
            Gui.InitHelpText(helper, lblFnorth, txtFnorth, Resources.LocalizedText52);
        }

        /// <summary>
        /// Subscribes to item changed event.
        /// </summary>
        /// <param name="handler">The handler.</param>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            txtFeast.TextChanged += handler;
            txtFnorth.TextChanged += handler;
            txtSvlong.TextChanged += handler;
            txtStparll.TextChanged += handler;
            // Switching modes may raise this handler once for each radio button, so a subscriber
            // can see two events for one click.
            rbStparll.CheckedChanged += handler;
            rbSorgpP.CheckedChanged += handler;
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PolarstPanel));
            this.txtFnorth = new System.Windows.Forms.TextBox();
            this.lblFnorth = new System.Windows.Forms.Label();
            this.txtFeast = new System.Windows.Forms.TextBox();
            this.lblFeast = new System.Windows.Forms.Label();
            this.txtStparll = new System.Windows.Forms.TextBox();
            this.txtSvlong = new System.Windows.Forms.TextBox();
            this.lblSvlong = new System.Windows.Forms.Label();
            this.rbStparll = new System.Windows.Forms.RadioButton();
            this.rbSorgpP = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // txtFnorth
            // 
            resources.ApplyResources(this.txtFnorth, "txtFnorth");
            this.txtFnorth.Name = "txtFnorth";
            // 
            // lblFnorth
            // 
            resources.ApplyResources(this.lblFnorth, "lblFnorth");
            this.lblFnorth.Name = "lblFnorth";
            // 
            // txtFeast
            // 
            resources.ApplyResources(this.txtFeast, "txtFeast");
            this.txtFeast.Name = "txtFeast";
            // 
            // lblFeast
            // 
            resources.ApplyResources(this.lblFeast, "lblFeast");
            this.lblFeast.Name = "lblFeast";
            // 
            // txtStparll
            // 
            resources.ApplyResources(this.txtStparll, "txtStparll");
            this.txtStparll.Name = "txtStparll";
            // 
            // txtSvlong
            // 
            resources.ApplyResources(this.txtSvlong, "txtSvlong");
            this.txtSvlong.Name = "txtSvlong";
            // 
            // lblSvlong
            // 
            resources.ApplyResources(this.lblSvlong, "lblSvlong");
            this.lblSvlong.Name = "lblSvlong";
            // 
            // rbStparll
            // 
            resources.ApplyResources(this.rbStparll, "rbStparll");
            this.rbStparll.Checked = true;
            this.rbStparll.Name = "rbStparll";
            this.rbStparll.TabStop = true;
            this.rbStparll.UseVisualStyleBackColor = true;
            this.rbStparll.CheckedChanged += new System.EventHandler(this.rbStprll_CheckedChanged);
            // 
            // rbSorgpP
            // 
            resources.ApplyResources(this.rbSorgpP, "rbSorgpP");
            this.rbSorgpP.Name = "rbSorgpP";
            this.rbSorgpP.TabStop = true;
            this.rbSorgpP.UseVisualStyleBackColor = true;
            this.rbSorgpP.CheckedChanged += new System.EventHandler(this.rbStprll_CheckedChanged);
            // 
            // PolarstPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbSorgpP);
            this.Controls.Add(this.rbStparll);
            this.Controls.Add(this.txtFnorth);
            this.Controls.Add(this.lblFnorth);
            this.Controls.Add(this.txtFeast);
            this.Controls.Add(this.lblFeast);
            this.Controls.Add(this.txtStparll);
            this.Controls.Add(this.txtSvlong);
            this.Controls.Add(this.lblSvlong);
            this.Name = "PolarstPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
