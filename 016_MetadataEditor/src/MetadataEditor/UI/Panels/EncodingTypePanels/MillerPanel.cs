/*
 * Edits a MillerData record through three text boxes, each paired with a label.
 * SetMetadata(object) casts its argument and copies Feast, Fnorth and Longcm into the boxes, while
 * GetMetadata builds a new record from their current text, so values round-trip as raw strings
 * with no parsing or checks. InitHelpProvider attaches resource help text to each label and box
 * pair, and SubscribeToChangeData hooks one handler to all three TextChanged events. Both rely on
 * InitializeComponent, run by the constructor, having created the controls.
 */
using System;
using System.Windows.Forms;


namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public class MillerPanel : EncodingPanelBase
    {
        #region private fields

        
        private System.ComponentModel.IContainer components = null;
        private TextBox txtFNORTH;
        private Label lblFNORTH;
        private TextBox txtFEAST;
        private Label lblFEAST;
        private TextBox txtLONGCM;
        private Label lblLONGCM;
       

        #endregion private fields

        public MillerPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as cast turns an argument of any other type into null, which the typed overload then
        /// ignores, so the boxes keep their current text.
        /// </summary>
        public override void SetMetadata(object data)
        {
            SetMetadata(data as AL.Data.PlanarData.MillerData);
        }


        #region public methods
        

        public void SetMetadata(AL.Data.PlanarData.MillerData data)
        {
            if (data == null)
            {
                return;
            }

            this.txtFEAST.Text = data.Feast;
            this.txtFNORTH.Text = data.Fnorth;
            this.txtLONGCM.Text = data.Longcm;
        }

        public override object GetMetadata()
        {

            // Each call returns a fresh record, so later edits in the boxes do not reach a record
            // already returned.
            return new AL.Data.PlanarData.MillerData
            {
                Feast = this.txtFEAST.Text,
                Fnorth = this.txtFNORTH.Text,
                Longcm = this.txtLONGCM.Text
            };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null) throw new ArgumentNullException("helper");
            Common.Utils.Gui.InitHelpText(helper, this.lblLONGCM, this.txtLONGCM, global::Metadata.Standards.FGDC.Properties.Resources.LocalizedText49);
            Common.Utils.Gui.InitHelpText(helper, this.lblFEAST, this.txtFEAST, global::Metadata.Standards.FGDC.Properties.Resources.LocalizedText51);
            Common.Utils.Gui.InitHelpText(helper, this.lblFNORTH, this.txtFNORTH, global::Metadata.Standards.FGDC.Properties.Resources.LocalizedText52);
        }

        /// <summary>
        /// Each call adds the handler again, so subscribing twice makes it run twice per text
        /// change.
        /// </summary>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            this.txtFEAST.TextChanged += handler;
            this.txtFNORTH.TextChanged += handler;
            this.txtLONGCM.TextChanged += handler;
        }

        #endregion public methods

        #region privates


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MillerPanel));
            this.txtFNORTH = new TextBox();
            this.lblFNORTH = new Label();
            this.txtFEAST = new TextBox();
            this.lblFEAST = new Label();
            this.txtLONGCM = new TextBox();
            this.lblLONGCM = new Label();
            this.SuspendLayout();
            // 
            // txtFNORTH
            // 
            resources.ApplyResources(this.txtFNORTH, "txtFNORTH");
            this.txtFNORTH.Name = "txtFNORTH";
            // 
            // lblFNORTH
            // 
            resources.ApplyResources(this.lblFNORTH, "lblFNORTH");
            this.lblFNORTH.Name = "lblFNORTH";
            // 
            // txtFEAST
            // 
            resources.ApplyResources(this.txtFEAST, "txtFEAST");
            this.txtFEAST.Name = "txtFEAST";
            // 
            // lblFEAST
            // 
            resources.ApplyResources(this.lblFEAST, "lblFEAST");
            this.lblFEAST.Name = "lblFEAST";
            // 
            // txtLONGCM
            // 
            resources.ApplyResources(this.txtLONGCM, "txtLONGCM");
            this.txtLONGCM.Name = "txtLONGCM";
            // 
            // lblLONGCM
            // 
            resources.ApplyResources(this.lblLONGCM, "lblLONGCM");
            this.lblLONGCM.Name = "lblLONGCM";
            // 
            // MillerPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtLONGCM);
            this.Controls.Add(this.lblLONGCM);
            this.Controls.Add(this.txtFNORTH);
            this.Controls.Add(this.lblFNORTH);
            this.Controls.Add(this.txtFEAST);
            this.Controls.Add(this.lblFEAST);
            this.Name = "MillerPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion privates


    }
}
