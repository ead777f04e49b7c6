using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    partial class DQ_ConformanceResultPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.specificationButton = new System.Windows.Forms.Button();
            this.specificationTextBox = new System.Windows.Forms.TextBox();
            this.specificationLabel = new System.Windows.Forms.Label();
            this.explanationTextBox = new System.Windows.Forms.TextBox();
            this.explanationLabel = new System.Windows.Forms.Label();
            this.passCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // explanationLabel
            // 
            this.explanationLabel.AutoSize = true;
            this.explanationLabel.Location = new System.Drawing.Point(3, 40);
            this.explanationLabel.Name = "rw";
            this.explanationLabel.Size = new System.Drawing.Size(65, 13);
            this.explanationLabel.TabIndex = 3;
            this.explanationLabel.Text = "Explanation:";
            // 
            // specificationLabel
            // 
            this.specificationLabel.AutoSize = true;
            this.specificationLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.specificationLabel.Location = new System.Drawing.Point(3, 1);
            this.specificationLabel.Name = "ru";
            this.specificationLabel.Size = new System.Drawing.Size(71, 13);
            this.specificationLabel.TabIndex = 0;
            this.specificationLabel.Text = "Specification:";
            // 
            // specificationButton
            // 
            this.specificationButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.specificationButton.AutoSize = true;
            this.specificationButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.specificationButton.Location = new System.Drawing.Point(337, 15);
            this.specificationButton.Name = "rs";
            this.specificationButton.Size = new System.Drawing.Size(26, 23);
            this.specificationButton.TabIndex = 2;
            this.specificationButton.Text = "...";
            this.specificationButton.UseVisualStyleBackColor = true;
            this.specificationButton.Click += new System.EventHandler(this.specificationButton_Click);
            // 
            // specificationTextBox
            // 
            this.specificationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.specificationTextBox.Location = new System.Drawing.Point(3, 17);
            this.specificationTextBox.Name = "rt";
            this.specificationTextBox.ReadOnly = true;
            this.specificationTextBox.Size = new System.Drawing.Size(328, 20);
            this.specificationTextBox.TabIndex = 1;
            // 
            // explanationTextBox
            // 
            this.explanationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.explanationTextBox.Location = new System.Drawing.Point(3, 56);
            this.explanationTextBox.Name = "rv";
            this.explanationTextBox.Size = new System.Drawing.Size(360, 20);
            this.explanationTextBox.TabIndex = 4;
            // 
            // passCheckBox
            // 
            this.passCheckBox.AutoSize = true;
            this.passCheckBox.Location = new System.Drawing.Point(3, 82);
            this.passCheckBox.Name = "rx";
            this.passCheckBox.Size = new System.Drawing.Size(49, 17);
            this.passCheckBox.TabIndex = 5;
            this.passCheckBox.Text = "Pass";
            this.passCheckBox.UseVisualStyleBackColor = true;
            // 
            // DQ_ConformanceResultPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.passCheckBox);
            this.Controls.Add(this.specificationButton);
            this.Controls.Add(this.specificationTextBox);
            this.Controls.Add(this.specificationLabel);
            this.Controls.Add(this.explanationTextBox);
            this.Controls.Add(this.explanationLabel);
            this.Name = "DQ_ConformanceResultPanel";
            this.Size = new System.Drawing.Size(366, 102);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button specificationButton;
        private System.Windows.Forms.TextBox specificationTextBox;
        private System.Windows.Forms.Label specificationLabel;
        private System.Windows.Forms.TextBox explanationTextBox;
        private System.Windows.Forms.Label explanationLabel;
        private System.Windows.Forms.CheckBox passCheckBox;
    }
}
