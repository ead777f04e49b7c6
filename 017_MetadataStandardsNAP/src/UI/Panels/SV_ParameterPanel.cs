/*
 * A WinForms panel for editing one SV_Parameter. SetMetadata clears the controls with Cleanup,
 * then copies the parameter's name, attribute type, value type, optionality, description,
 * direction and repeatability into text boxes and combo boxes. GetMetadata builds a new
 * SV_Parameter from their current contents. The constructor fills the direction list and selects
 * the first entry of every combo box. SubscribeToChangeData lets a host react to edits,
 * InitHelpProvider attaches help strings, and a Validating handler runs an empty-string check on
 * four of the inputs.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class SV_ParameterPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lbName;
        private TextBox tbName;
        private GroupBox gbOperationParameter;
        private Label lbAttributeType;
        private TextBox tbAttributeType;
        private Label lbDirection;
        private ComboBox cmbDirection;
        private Label lbDescription;
        private TextBox tbDescription;
        private Label lbOptionality;
        private TextBox tbOptionality;
        private ErrorProvider errorProvider;
        private ComboBox cmbRepeatability;
        private Label lbRepeatability;
        private ComboBox cmbValueType;
        private Label lbValueType;

        public SV_ParameterPanel()
        {
            InitializeComponent();
            // The direction items must be added before SelectedIndex is set to 0 below, because
            // that setting fails on an empty list.
            ComboBoxItem<SV_ParameterDirection.Codes>.FillComboBox(cmbDirection, SV_ParameterDirection.GetName);

            // The value type and repeatability items come from resources in InitializeComponent,
            // so index 0 exists for both.
            cmbValueType.SelectedIndex = 0;
            cmbDirection.SelectedIndex = 0;
            cmbRepeatability.SelectedIndex = 0;
        }

        /// <summary>
        /// Empties the text boxes and moves each combo box back to its first item. Value types that
        /// SetMetadata appended stay in the list.
        /// </summary>
        public void Cleanup()
        {
            tbName.Text = String.Empty;
            tbAttributeType.Text = String.Empty;
            tbOptionality.Text = String.Empty;
            tbDescription.Text = String.Empty;

            cmbValueType.SelectedIndex = 0;
            cmbDirection.SelectedIndex = 0;
            cmbRepeatability.SelectedIndex = 0;
        }

        public void SetMetadata(SV_Parameter data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            // Clearing first means no value from a previously shown parameter survives.
            Cleanup();

            tbAttributeType.Text = data.Name.AttributeType.AName;
            tbName.Text = data.Name.AName;
            // A value type that is not among the preset items is appended, so that setting
            // SelectedItem below can find it.
            if (!cmbValueType.Items.Contains(data.ValueType.AName.Value))
            {
                cmbValueType.Items.Add(data.ValueType.AName.Value);
            }
            cmbValueType.SelectedItem = data.ValueType.AName.Value;

            tbOptionality.Text = data.Optionality;
            tbDescription.Text = data.Description;
            // This is a new ComboBoxItem instance, not one taken from the list, so the match
            // depends on how ComboBoxItem implements Equals.
            cmbDirection.SelectedItem = new ComboBoxItem<SV_ParameterDirection.Codes>(data.Direction.Code);
            // True maps to index 1 and false to index 0. GetMetadata reverses this with
            // SelectedIndex == 1.
            cmbRepeatability.SelectedIndex = data.Repeatability.Value ? 1 : 0;
        }

        public SV_Parameter GetMetadata()
        {
            SV_Parameter result = new SV_Parameter();

            result.Name.AName = tbName.Text;
            result.Name.AttributeType.AName = tbAttributeType.Text;
            result.Optionality = tbOptionality.Text;
            result.Description = tbDescription.Text;
            // Text is read so that it covers both a chosen item and any entry typed into the box.
            result.ValueType.AName = cmbValueType.Text;
            // The constructor and Cleanup select index 0, so SelectedItem is normally a
            // ComboBoxItem when this cast runs.
            result.Direction.Code = ((ComboBoxItem<SV_ParameterDirection.Codes>)cmbDirection.SelectedItem).Value;
            result.Repeatability.Value = cmbRepeatability.SelectedIndex==1;

            return result;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, gbOperationParameter, Resources.SV_ParameterPanel_SV_ParameterPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied_);
            Gui.InitHelpText(helper, lbName, tbName, Resources.SV_ParameterPanel_SV_ParameterPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied_);
            Gui.InitHelpText(helper, lbAttributeType, tbAttributeType, Resources.SV_ParameterPanelSV_ParameterPanel_Parameter_attribute_type_as_defined_by_OGC_);
            Gui.InitHelpText(helper, lbDescription, tbDescription, Resources.SV_ParameterPanel_SV_ParameterPanel_Parameter_description__meaning_and_intent_);
            Gui.InitHelpText(helper, lbOptionality, tbOptionality, Resources.SV_ParameterPanelSV_ParameterPanel_Specifies_if_an_operation_parameter_is_required_is_controlled_by_a_condition_or_conditional_if_not_applicable_);
            Gui.InitHelpText(helper, lbValueType, cmbValueType, Resources.SV_ParameterListPanel_SV_ParameterListPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied);
            Gui.InitHelpText(helper, lbDirection, cmbDirection, Resources.SV_ParameterPanel_SV_ParameterPanel_Directions_supported_by_this_attribute_type__In_or_Out_);
            Gui.InitHelpText(helper, lbRepeatability, cmbRepeatability, Resources.SV_ParameterPanel_SV_ParameterPanel_True__if_the_parameter_or_value_can_be_repeated__False_otherwise);
        }

        /// <summary>
        /// The same handler goes to every input. The direction box uses TextChanged, which fires
        /// when a new selection changes its displayed text.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            tbName.TextChanged += handler;
            tbAttributeType.TextChanged += handler;
            tbDescription.TextChanged += handler;
            tbOptionality.TextChanged += handler;
            cmbValueType.SelectedIndexChanged += handler;
            cmbDirection.TextChanged += handler;
            cmbRepeatability.SelectedIndexChanged += handler;
        }

        /// <summary>
        /// This is the Validating handler for name, attribute type, optionality and value type.
        /// Validators performs the check and reports it through errorProvider.
        /// </summary>
        private void ValidateEmptyString(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProvider);
        }

        /// <summary>
        /// The designer container owns errorProvider, so disposing the container also releases it.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SV_ParameterPanel));
            this.lbName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.gbOperationParameter = new System.Windows.Forms.GroupBox();
            this.lbAttributeType = new System.Windows.Forms.Label();
            this.tbAttributeType = new System.Windows.Forms.TextBox();
            this.lbDirection = new System.Windows.Forms.Label();
            this.cmbDirection = new System.Windows.Forms.ComboBox();
            this.lbDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.lbOptionality = new System.Windows.Forms.Label();
            this.tbOptionality = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.lbRepeatability = new System.Windows.Forms.Label();
            this.cmbRepeatability = new System.Windows.Forms.ComboBox();
            this.cmbValueType = new System.Windows.Forms.ComboBox();
            this.lbValueType = new System.Windows.Forms.Label();
            this.gbOperationParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lbName
            // 
            resources.ApplyResources(this.lbName, "lbName");
            this.lbName.Name = "lbName";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.errorProvider.SetIconAlignment(this.tbName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbName.IconAlignment"))));
            this.tbName.Name = "tbName";
            this.tbName.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateEmptyString);
            // 
            // gbOperationParameter
            // 
            resources.ApplyResources(this.gbOperationParameter, "gbOperationParameter");
            this.gbOperationParameter.Controls.Add(this.lbAttributeType);
            this.gbOperationParameter.Controls.Add(this.tbAttributeType);
            this.gbOperationParameter.Controls.Add(this.lbName);
            this.gbOperationParameter.Controls.Add(this.tbName);
            this.gbOperationParameter.Name = "gbOperationParameter";
            this.gbOperationParameter.TabStop = false;
            // 
            // lbAttributeType
            // 
            resources.ApplyResources(this.lbAttributeType, "lbAttributeType");
            this.lbAttributeType.Name = "lbAttributeType";
            // 
            // tbAttributeType
            // 
            resources.ApplyResources(this.tbAttributeType, "tbAttributeType");
            this.errorProvider.SetIconAlignment(this.tbAttributeType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbAttributeType.IconAlignment"))));
            this.tbAttributeType.Name = "tbAttributeType";
            this.tbAttributeType.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateEmptyString);
            // 
            // lbDirection
            // 
            resources.ApplyResources(this.lbDirection, "lbDirection");
            this.lbDirection.Name = "lbDirection";
            // 
            // cmbDirection
            // 
            resources.ApplyResources(this.cmbDirection, "cmbDirection");
            this.cmbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDirection.FormattingEnabled = true;
            this.cmbDirection.Name = "cmbDirection";
            // 
            // lbDescription
            // 
            resources.ApplyResources(this.lbDescription, "lbDescription");
            this.lbDescription.Name = "lbDescription";
            // 
            // tbDescription
            // 
            resources.ApplyResources(this.tbDescription, "tbDescription");
            this.tbDescription.Name = "tbDescription";
            // 
            // lbOptionality
            // 
            resources.ApplyResources(this.lbOptionality, "lbOptionality");
            this.lbOptionality.Name = "lbOptionality";
            // 
            // tbOptionality
            // 
            resources.ApplyResources(this.tbOptionality, "tbOptionality");
            this.errorProvider.SetIconAlignment(this.tbOptionality, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbOptionality.IconAlignment"))));
            this.tbOptionality.Name = "tbOptionality";
            this.tbOptionality.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateEmptyString);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // lbRepeatability
            // 
            resources.ApplyResources(this.lbRepeatability, "lbRepeatability");
            this.lbRepeatability.Name = "lbRepeatability";
            // 
            // cmbRepeatability
            // 
            resources.ApplyResources(this.cmbRepeatability, "cmbRepeatability");
            this.cmbRepeatability.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRepeatability.FormattingEnabled = true;
            this.cmbRepeatability.Items.AddRange(new object[] {
            resources.GetString("cmbRepeatability.Items"),
            resources.GetString("cmbRepeatability.Items1")});
            this.cmbRepeatability.Name = "cmbRepeatability";
            // 
            // cmbValueType
            // 
            resources.ApplyResources(this.cmbValueType, "cmbValueType");
            this.cmbValueType.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.cmbValueType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbValueType.IconAlignment"))));
            this.cmbValueType.Items.AddRange(new object[] {
            resources.GetString("cmbValueType.Items"),
            resources.GetString("cmbValueType.Items1"),
            resources.GetString("cmbValueType.Items2"),
            resources.GetString("cmbValueType.Items3"),
            resources.GetString("cmbValueType.Items4"),
            resources.GetString("cmbValueType.Items5"),
            resources.GetString("cmbValueType.Items6")});
            this.cmbValueType.Name = "cmbValueType";
            this.cmbValueType.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateEmptyString);
            // 
            // lbValueType
            // 
            resources.ApplyResources(this.lbValueType, "lbValueType");
            this.lbValueType.Name = "lbValueType";
            // 
            // SV_ParameterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbValueType);
            this.Controls.Add(this.lbValueType);
            this.Controls.Add(this.cmbRepeatability);
            this.Controls.Add(this.lbRepeatability);
            this.Controls.Add(this.lbOptionality);
            this.Controls.Add(this.tbOptionality);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.cmbDirection);
            this.Controls.Add(this.lbDirection);
            this.Controls.Add(this.gbOperationParameter);
            this.Name = "SV_ParameterPanel";
            this.gbOperationParameter.ResumeLayout(false);
            this.gbOperationParameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
