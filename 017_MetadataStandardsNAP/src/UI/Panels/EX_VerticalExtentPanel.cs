/*
 * Edits a vertical extent: two numeric boxes hold its maximum and minimum values and a text box
 * holds the vertical CRS element's inner text. SetMetadata copies these from an existing extent,
 * and GetMetadata builds a new extent from the current boxes. Cleanup zeroes both numbers and
 * empties the text. SubscribeToChangeData forwards edits in all three boxes to one handler.
 */
using System;
using System.Windows.Forms;

using MetadataEditor.Common;
using MetadataEditor.Common.Utils;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels {
    using AL=Metadata.Standards.NAP.AL;

    public class EX_VerticalExtentPanel : UserControl {
        #region Private fields

        private System.ComponentModel.IContainer components;

        private Label labelMissingData;
        private ObriNo.UI.Controls.NumericTextBox tbMissingData;
        private ObriNo.UI.Controls.NumericTextBox tbOnttenValue;
        private Label label2;
        private TextBox tbReferentieStelsel;
        private Label label3;
        #endregion

        public EX_VerticalExtentPanel () {
            InitializeComponent ();
        }                               

        #region Public functions

        public void Cleanup () {
            
            // After clearing, GetMetadata returns 0 for both maximum and minimum and an empty CRS
            // text.
            tbOnttenValue.Value = 0;
            tbMissingData.Value= 0;
            tbReferentieStelsel.Text = string.Empty;
        }

        public void SetMetadata (AL.EX_VerticalExtent data) {

            if (data == null) {
                throw new ArgumentNullException ("data");
            } else {

                // The value is cast to NapPrimitive<float>, converted to float and widened to
                // double for the box; tbOnttenValue shows MaximumValue and tbMissingData shows
                // MinimumValue.
                tbOnttenValue.Value= (double)(float)(AL.NapPrimitive<float>)data.MaximumValue;
                tbMissingData.Value = (double)(float)(AL.NapPrimitive<float>)data.MinimumValue;                
                // A null VerticalCrs throws a NullReferenceException here.
                tbReferentieStelsel.Text= data.VerticalCrs.InnerText;
            }
        }

        public AL.EX_VerticalExtent GetMetadata() {

            AL.EX_VerticalExtent data = new AL.EX_VerticalExtent ();
            // Narrowing the box's double to float can change the value: 0.1 comes back as about
            // 0.100000001490116 on the next SetMetadata.
            data.MaximumValue = new AL.NapReal ((float)tbOnttenValue.Value);
            data.MinimumValue = new AL.NapReal ((float)tbMissingData.Value);
            // VerticalCrs is not assigned here, so the text goes into the object the new extent
            // already holds.
            data.VerticalCrs.InnerText = tbReferentieStelsel.Text;
            return data;
        }

        public void InitHelpProvider (HelpProvider helper) {

            Gui.InitHelpText (helper, labelMissingData, tbMissingData, Resources.tiVerticalExtentOnderwaarde);
            Gui.InitHelpText (helper, label2, tbOnttenValue, Resources.tiVerticalExtentBovenwaarde);
            Gui.InitHelpText (helper, label3, tbReferentieStelsel, Resources.tiVerticalExtentReferentieStelsel);
        }

        public void SubscribeToChangeData(EventHandler handler) {
            // Adding handler.Invoke as a method group converts it to the ValueChanged event's own
            // delegate type, which need not be EventHandler.
            tbOnttenValue.ValueChanged += handler.Invoke;
            tbMissingData.ValueChanged += handler.Invoke;
            tbReferentieStelsel.TextChanged += handler;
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

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EX_VerticalExtentPanel));
            labelMissingData = new System.Windows.Forms.Label();
            tbMissingData = new ObriNo.UI.Controls.NumericTextBox();
            tbOnttenValue = new ObriNo.UI.Controls.NumericTextBox();
            label2 = new System.Windows.Forms.Label();
            tbReferentieStelsel = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMissingData
            // 
            resources.ApplyResources(this.labelMissingData, "labelMissingData");
            this.labelMissingData.Name = "labelMissingData";
            // 
            // tbMissingData
            // 
            resources.ApplyResources(this.tbMissingData, "tbMissingData");
            ((System.Windows.Forms.Control)this.tbMissingData).Name = "tbMissingData";
            // 
            // tbOnttenValue
            // 
            resources.ApplyResources(this.tbOnttenValue, "tbOnttenValue");
            ((System.Windows.Forms.Control)this.tbOnttenValue).Name = "tbOnttenValue";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbReferentieStelsel
            // 
            resources.ApplyResources(this.tbReferentieStelsel, "tbReferentieStelsel");
            this.tbReferentieStelsel.Name = "tbReferentieStelsel";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // EX_VerticalExtentPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbReferentieStelsel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbOnttenValue);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbMissingData);
            this.Controls.Add(this.labelMissingData);
            this.Name = "EX_VerticalExtentPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
