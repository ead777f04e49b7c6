/*
 * Edits a temporal extent as either one time position or a begin and end pair, chosen with two
 * radio buttons. SetMetadata clears the panel, selects the button that matches the extent's type
 * and copies its time positions into the text boxes. GetMetadata builds a new extent from the
 * checked mode only. The shared radio handler shows only the boxes for the current mode.
 * SubscribeToChangeData lets the host hear edits to any field.
 */
using System;
using System.Windows.Forms;

using MetadataEditor.Common;
using MetadataEditor.Common.Utils;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels {
    using AL=Metadata.Standards.NAP.AL;

    public class EX_TemporalExtentPanel : UserControl {
        #region Private fields

        private System.ComponentModel.IContainer components;
        private RadioButton rbInstant;
        private RadioButton rbPeriode;
        private GroupBox periodPanel;
        private Label labelTimeInstant;
        private TextBox tbTimeInstant;
        private TextBox tbTimePeriodBegin;
        private Label labelBegin;
        private TextBox tbTimePeriodEnd;
        private Label labelEind;
        
        #endregion

        public EX_TemporalExtentPanel () {
            InitializeComponent ();
        }                

        #region Public functions

        public void Cleanup () {           
            // Instant mode is restored before the text is cleared, so GetMetadata on a cleared
            // panel returns a TimeInstant with empty text.
            rbInstant.Checked= true;           
            tbTimeInstant.Text = string.Empty;
            tbTimePeriodBegin.Text = string.Empty;
            tbTimePeriodEnd.Text = string.Empty;           
        }

        public void SetMetadata (AL.EX_TemporalExtent data) {

            if (data == null) {
                throw new ArgumentNullException ("data");
            } else {                

                // Clearing first stops text from an earlier extent from surviving; an Extent that
                // is null or neither type leaves the panel cleared in instant mode.
                Cleanup ();
                if (data.Extent as AL.TimeInstant != null) {                    

                    rbInstant.Checked = true;
                    tbTimeInstant.Text=((AL.TimeInstant)data.Extent).TimePosition;
                }
                else if (data.Extent is AL.TimePeriod) {

                    rbPeriode.Checked = true;
                    // A period whose Begin or End is null throws a NullReferenceException here.
                    tbTimePeriodBegin.Text = ((AL.TimePeriod)data.Extent).Begin.TimePosition;
                    tbTimePeriodEnd.Text = ((AL.TimePeriod)data.Extent).End.TimePosition;
                }
            }
        }

        public AL.EX_TemporalExtent GetMetadata() {

            AL.EX_TemporalExtent data = new AL.EX_TemporalExtent();
              
            // Only the checked mode's boxes are read, so text left in the hidden boxes is not
            // saved.
            if (rbInstant.Checked) {
                data.Extent = new AL.TimeInstant(tbTimeInstant.Text);
            } else if(rbPeriode.Checked){
                data.Extent = new AL.TimePeriod(tbTimePeriodBegin.Text, tbTimePeriodEnd.Text);
            }
            return data;
        }

        public void InitHelpProvider (HelpProvider helper) {
            
            Gui.InitHelpText (helper, labelTimeInstant, tbTimeInstant, Resources.tiPeriodeTemporalExtentTimeInstant);
            Gui.InitHelpText (helper, labelBegin, tbTimePeriodBegin, Resources.tiPeriodeTemporalExtentTimePeriodBegin);
            Gui.InitHelpText (helper, labelEind, tbTimePeriodEnd, Resources.tiPeriodeTemporalExtentTimePeriodEind);
        }

        public void SubscribeToChangeData(EventHandler handler) {
            // Only rbInstant is hooked because switching modes raises its CheckedChanged in both
            // directions, which gives one notification per switch.
            rbInstant.CheckedChanged += handler;
            tbTimePeriodBegin.TextChanged += handler;
            tbTimePeriodEnd.TextChanged += handler;
            tbTimeInstant.TextChanged += handler;
        }

        #endregion

        #region Eventhandlers

        private void OnRadioButton_CheckedChanged(object sender, EventArgs e) {

            // Both buttons call this handler, and it reads rbInstant rather than sender, so the
            // layout comes out the same whichever button fired.
            bool usingInstantMode= rbInstant.Checked;

            tbTimeInstant.Visible = usingInstantMode;
            labelTimeInstant.Visible = usingInstantMode;

            labelBegin.Visible = !usingInstantMode;
            tbTimePeriodBegin.Visible = !usingInstantMode;
            labelEind.Visible = !usingInstantMode;
            tbTimePeriodEnd.Visible = !usingInstantMode;
        }

        #endregion

        #region Dispose

        protected override void Dispose (bool disposing) {

            if (disposing && (components != null)) {

                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>  
        private void InitializeComponent() {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EX_TemporalExtentPanel));
            rbInstant = new System.Windows.Forms.RadioButton();
            rbPeriode = new System.Windows.Forms.RadioButton();
            periodPanel = new System.Windows.Forms.GroupBox();
            labelTimeInstant = new System.Windows.Forms.Label();
            tbTimeInstant = new System.Windows.Forms.TextBox();
            tbTimePeriodBegin = new System.Windows.Forms.TextBox();
            labelBegin = new System.Windows.Forms.Label();
            tbTimePeriodEnd = new System.Windows.Forms.TextBox();
            labelEind = new System.Windows.Forms.Label();
            periodPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbInstant
            // 
            resources.ApplyResources(this.rbInstant, "rbInstant");
            this.rbInstant.Checked = true;
            this.rbInstant.Name = "rbInstant";
            this.rbInstant.TabStop = true;
            this.rbInstant.UseVisualStyleBackColor = true;
            this.rbInstant.CheckedChanged += new System.EventHandler(this.OnRadioButton_CheckedChanged);
            // 
            // rbPeriode
            // 
            resources.ApplyResources(this.rbPeriode, "rbPeriode");
            this.rbPeriode.Name = "rbPeriode";
            this.rbPeriode.UseVisualStyleBackColor = true;
            this.rbPeriode.CheckedChanged += new System.EventHandler(this.OnRadioButton_CheckedChanged);
            // 
            // periodPanel
            // 
            resources.ApplyResources(this.periodPanel, "periodPanel");
            this.periodPanel.Controls.Add(this.rbInstant);
            this.periodPanel.Controls.Add(this.rbPeriode);
            this.periodPanel.Name = "periodPanel";
            this.periodPanel.TabStop = false;
            // 
            // labelTimeInstant
            // 
            resources.ApplyResources(this.labelTimeInstant, "labelTimeInstant");
            this.labelTimeInstant.Name = "labelTimeInstant";
            // 
            // tbTimeInstant
            // 
            resources.ApplyResources(this.tbTimeInstant, "tbTimeInstant");
            this.tbTimeInstant.Name = "tbTimeInstant";
            // 
            // tbTimePeriodBegin
            // 
            resources.ApplyResources(this.tbTimePeriodBegin, "tbTimePeriodBegin");
            this.tbTimePeriodBegin.Name = "tbTimePeriodBegin";
            // 
            // labelBegin
            // 
            resources.ApplyResources(this.labelBegin, "labelBegin");
            this.labelBegin.Name = "labelBegin";
            // 
            // tbTimePeriodEnd
            // 
            resources.ApplyResources(this.tbTimePeriodEnd, "tbTimePeriodEnd");
            this.tbTimePeriodEnd.Name = "tbTimePeriodEnd";
            // 
            // labelEind
            // 
            resources.ApplyResources(this.labelEind, "labelEind");
            this.labelEind.Name = "labelEind";
            // 
            // EX_TemporalExtentPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbTimeInstant);
            this.Controls.Add(this.tbTimePeriodBegin);
            this.Controls.Add(this.tbTimePeriodEnd);
            this.Controls.Add(this.periodPanel);
            this.Controls.Add(this.labelEind);
            this.Controls.Add(this.labelBegin);
            this.Controls.Add(this.labelTimeInstant);
            this.Name = "EX_TemporalExtentPanel";
            periodPanel.ResumeLayout(false);
            periodPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
