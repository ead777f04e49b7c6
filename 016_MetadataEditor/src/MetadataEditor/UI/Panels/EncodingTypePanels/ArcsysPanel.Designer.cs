using System.ComponentModel;
using System.Windows.Forms;
using IxdaVan;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class ArcsysPanel
    {
        private IContainer components;
        private TextBox arczoneTextBox;
        private Label label12;
        private RadioButton EquirecRadioButton;
        private RadioButton AzimequiRadioButton;
        private EquirectPanel equirectPanel;
        private AzimuthalEquidistantPanel azimequiPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ArcsysPanel));
            arczoneTextBox = new TextBox();
            label12 = new Label();
            EquirecRadioButton = new RadioButton();
            AzimequiRadioButton = new RadioButton();
            equirectPanel = new EquirectPanel();
            azimequiPanel = new AzimuthalEquidistantPanel();
            SuspendLayout();
            resources.ApplyResources(arczoneTextBox, StringLookup.bkk("", 61637));
            arczoneTextBox.Name = StringLookup.bkk("", 61637);
            resources.ApplyResources(label12, StringLookup.bkk("", 63077));
            label12.Name = StringLookup.bkk("", 63077);
            resources.ApplyResources(EquirecRadioButton, StringLookup.bkk("", 57854));
            EquirecRadioButton.Checked = true;
            EquirecRadioButton.Name = StringLookup.bkk("", 57854);
            EquirecRadioButton.TabStop = true;
            EquirecRadioButton.UseVisualStyleBackColor = true;
            EquirecRadioButton.CheckedChanged += new System.EventHandler(selectPanel);
            resources.ApplyResources(AzimequiRadioButton, StringLookup.bkk("", 60948));
            AzimequiRadioButton.Name = StringLookup.bkk("", 60948);
            AzimequiRadioButton.UseVisualStyleBackColor = true;
            AzimequiRadioButton.CheckedChanged += new System.EventHandler(selectPanel);
            resources.ApplyResources(equirectPanel, StringLookup.bkk("", 59283));
            equirectPanel.Name = StringLookup.bkk("", 59283);
            resources.ApplyResources(azimequiPanel, StringLookup.bkk("", 57956));
            azimequiPanel.Name = StringLookup.bkk("", 57956);
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(azimequiPanel);
            Controls.Add(equirectPanel);
            Controls.Add(AzimequiRadioButton);
            Controls.Add(EquirecRadioButton);
            Controls.Add(arczoneTextBox);
            Controls.Add(label12);
            Name = StringLookup.bkk("", 58302);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
