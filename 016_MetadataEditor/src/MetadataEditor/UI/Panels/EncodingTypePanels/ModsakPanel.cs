/*
 * Edits a ModsakData record through two labelled text boxes for Feast and Fnorth, following the
 * same pattern as MillerPanel but without a Longcm field. SetMetadata copies the record's strings
 * into the boxes, and GetMetadata wraps the current text in a new record with no parsing or
 * validation. InitHelpProvider and SubscribeToChangeData wire help text and change notification to
 * each control. Both rely on the controls that InitializeComponent creates from the constructor.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public class ModsakPanel : EncodingPanelBase
    {
        #region Private Members

        private System.ComponentModel.IContainer components = null;
        private TextBox txtFNORTH;
        private Label lblFNORTH;
        private TextBox txtFEAST;
        private Label lblFEAST;

        #endregion

        #region CONSTRUCTOR

        public ModsakPanel()
        {
            InitializeComponent();
        }

        #endregion

        public override void SetMetadata(object data)
        {
            SetMetadata(data as AL.Data.PlanarData.ModsakData);
        }


        #region METHODS


        /// <summary>
        /// A null record returns early and keeps whatever the boxes already show, including the
        /// null that the object overload produces from a failed cast.
        /// </summary>
        public void SetMetadata(AL.Data.PlanarData.ModsakData data)
        {
            if (data == null)
                return;
            this.txtFEAST.Text = data.Feast;
            this.txtFNORTH.Text = data.Fnorth;
        }

        public override object GetMetadata()
        {
            return new AL.Data.PlanarData.ModsakData()
            {
                Feast = this.txtFEAST.Text,
                Fnorth = this.txtFNORTH.Text,
            };
        }

        /// <summary>
        /// Throws before touching any control when helper is null, so no help text is half applied.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, this.lblFEAST, this.txtFEAST, global::Metadata.Standards.FGDC.Properties.Resources.LocalizedText51);
            Gui.InitHelpText(helper, this.lblFNORTH, this.txtFNORTH, global::Metadata.Standards.FGDC.Properties.Resources.LocalizedText52);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            this.txtFEAST.TextChanged += handler;
            this.txtFNORTH.TextChanged += handler;
        }

        #endregion METHODS

        #region Private Methods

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModsakPanel));
            this.txtFNORTH = new TextBox();
            this.lblFNORTH = new Label();
            this.txtFEAST = new TextBox();
            this.lblFEAST = new Label();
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
            // ModsakPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtFNORTH);
            this.Controls.Add(this.lblFNORTH);
            this.Controls.Add(this.txtFEAST);
            this.Controls.Add(this.lblFEAST);
            this.Name = "ModsakPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Private Methods
    }
}
