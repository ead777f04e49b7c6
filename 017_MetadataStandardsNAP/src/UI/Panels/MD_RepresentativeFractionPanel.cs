/*
 * Shows and edits the denominator of a representative fraction in one numeric text box.
 * SetMetaData copies the denominator into the box, and GetMetaData builds a new fraction from the
 * box value.
 */
using System;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_RepresentativeFractionPanel : System.Windows.Forms.UserControl
    {
        #region constructor

        public MD_RepresentativeFractionPanel()
        {
            InitializeComponent();
        }
        #endregion constructor


        public void SetMetaData(AL.MD_RepresentativeFraction denominator)
        {
            // Converts to int by way of NapPrimitive<int>. A null argument throws a
            // NullReferenceException.
            nudDenominator.Value = (int)(AL.NapPrimitive<int>)denominator.Denominator;
        }


        public AL.MD_RepresentativeFraction GetMetaData()
        {
            AL.MD_RepresentativeFraction retval;

            retval = new AL.MD_RepresentativeFraction();
            // The box value is a double, and Convert.ToInt32 rounds it to the nearest integer with
            // ties going to the even number. For example, 2.5 becomes 2 and 3.5 becomes 4.
            retval.Denominator = new AL.NapInteger(Convert.ToInt32(nudDenominator.Value));

            return retval;
        }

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDenominator = new System.Windows.Forms.Label();
            this.nudDenominator = new ObriNo.UI.Controls.NumericTextBox();
            this.SuspendLayout();
            // 
            // lblDenominator
            // 
            this.lblDenominator.AutoSize = true;
            this.lblDenominator.Location = new System.Drawing.Point(3, 0);
            this.lblDenominator.Name = "lblDenominator";
            this.lblDenominator.Size = new System.Drawing.Size(70, 13);
            this.lblDenominator.TabIndex = 0;
            this.lblDenominator.Text = "Denominator";
            // 
            // nudDenominator
            // 
            this.nudDenominator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudDenominator.Location = new System.Drawing.Point(3, 16);
            this.nudDenominator.MaxValue = 180D;
            this.nudDenominator.MinValue = -180D;
            this.nudDenominator.Name = "nudDenominator";
            this.nudDenominator.Size = new System.Drawing.Size(144, 20);
            this.nudDenominator.TabIndex = 1;
            this.nudDenominator.Text = "0000";
            this.nudDenominator.Value = 0D;
            // 
            // MD_RepresentativeFractionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nudDenominator);
            this.Controls.Add(this.lblDenominator);
            this.Name = "MD_RepresentativeFractionPanel";
            this.Size = new System.Drawing.Size(150, 41);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDenominator;
        private ObriNo.UI.Controls.NumericTextBox nudDenominator;
    }
}
