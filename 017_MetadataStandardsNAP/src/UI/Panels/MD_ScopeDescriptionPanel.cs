/*
 * A WinForms panel that edits a scope description: a combo box picks the kind of scope, and the
 * label and editor for that kind are shown while the previous kind's pair is hidden. SetMetadata
 * clears every editor, selects the kind and fills only the matching editor: one of four grids,
 * with one row per item, or one of two text boxes. GetMetadata builds a new description from the
 * selected kind, reading back only that kind's editor. Clicking a grid cell opens one shared modal
 * dialog on the row's object reference and writes the edited reference back to the row. The
 * _scopeDescriptionType field links these steps by remembering which kind is currently shown.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_ScopeDescriptionPanel : UserControl
    {
        /// <summary>
        /// Kind whose editor is currently shown. The combo handler reads it to hide the old editor,
        /// and the cell-click handler reads it to choose the type of a new reference. It starts at
        /// the enum's default value, which the constructor preselects.
        /// </summary>
        private ScopeDescriptionType _scopeDescriptionType;
        /// <summary>
        /// Editor panel and dialog are created once in InitEvents and reused for every cell click
        /// in all four grids.
        /// </summary>
        private ObjectReferencePanel m_orPanel;
        private YesNoForm m_orForm;

        private IContainer components = null;
        private Label lblAttributes;
        private TextBox txtDataset;
        private TextBox txtOther;
        private Label lblFeatures;
        private Label lblScopeDescriptionType;
        private ComboBox cboScopeDescriptionType;
        private Label lblFeatureInstances;
        private Label lblAttributeInstances;
        private Label lblDataset;
        private Label lblOther;
        private DataGridView dgAttributes;
        private DataGridViewTextButtonColumn colAttributes;
        private DataGridView dgFeatures;
        private DataGridViewTextButtonColumn colFeatures;
        private DataGridView dgFeatureInstances;
        private DataGridViewTextButtonColumn colFeatureInstances;
        private DataGridView dgAttributeInstances;
        private DataGridViewTextButtonColumn colAttributeInstances;

        #region UI Constructor

        public MD_ScopeDescriptionPanel()
        {
            InitializeComponent();
            InitEvents();

            //i18n: Fill combo-box.
            ComboBoxItem<ScopeDescriptionType>.FillComboBox(cboScopeDescriptionType,
                                                             value => GetEnumResStr(
                                                                 typeof (ScopeDescriptionType), value));

            // Preselects the entry for the default kind. If this changes the selected index,
            // _scopeDescriptionChanged runs and shows that kind's editor.
            cboScopeDescriptionType.SelectedItem = new ComboBoxItem<ScopeDescriptionType>(_scopeDescriptionType);
        }

        /// <summary>
        /// Finds the enum field named by x through reflection and returns its DescriptionAttribute
        /// text when present and non-empty, otherwise x.ToString(). x must be a defined member of
        /// e, because Enum.GetName returns null otherwise and GetField then throws.
        /// </summary>
        private static string GetEnumResStr(Type e, object x)
        {
            var attributes =
                from f in e.GetField(Enum.GetName(e, x)).GetCustomAttributes(typeof (DescriptionAttribute), false).
                                OfType<DescriptionAttribute>() select f;

            var attribute = attributes.FirstOrDefault();
            if (attribute != null && !String.IsNullOrEmpty(attribute.Description))
            {
                return attribute.Description;
            }

            return x.ToString();
        }
        
        /// <summary>
        /// Create the dialog that edits object references.
        /// </summary>
        private void InitEvents()
        {
            m_orPanel = new ObjectReferencePanel();
            m_orForm = DialogFactory.GetForm(m_orPanel);
            m_orForm.Text = Resources.MD_ScopeDescriptionPanel_InitEvents_ObjectReferences;
        }
        #endregion

        #region Implementation of member interface

        /// <summary>
        /// Empties all four grids and both text boxes. The combo selection and control visibility
        /// are left as they are.
        /// </summary>
        public void CleanUp()
        {
            dgAttributes.Rows.Clear();
            dgFeatures.Rows.Clear();
            dgFeatureInstances.Rows.Clear();
            dgAttributeInstances.Rows.Clear();
            txtDataset.Text = string.Empty;
            txtOther.Text = string.Empty;
        }

        /// <summary>
        /// Throws on null. Because CleanUp runs first, every editor except the one for data's kind
        /// ends up empty.
        /// </summary>
        public void SetMetadata(MD_ScopeDescription data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            CleanUp();

            cboScopeDescriptionType.SelectedItem =
                new ComboBoxItem<ScopeDescriptionType>(data.ScopeDescriptionType);

            // A kind not listed below returns with all editors left empty.
            switch (data.ScopeDescriptionType)
            {
                default:
                    return;
                case ScopeDescriptionType.attributes:
                    foreach (var item in data.Attributes)
                    {
                        // Rows.Add returns the new row's index. The item itself goes into the
                        // row's Tag, so GetMetadata and the click handler get the object back and
                        // not just its text.
                        var added = dgAttributes.Rows.Add(item.ToString());
                        dgAttributes.Rows[added].Tag = item;
                    }
                    break;
                case ScopeDescriptionType.features:
                    foreach (var item in data.Features)
                    {
                        var added = dgFeatures.Rows.Add(item.ToString());
                        dgFeatures.Rows[added].Tag = item;
                    }
                    break;
                case ScopeDescriptionType.featureInstances:
                    foreach (var item in data.FeatureInstances)
                    {
                        var added = dgFeatureInstances.Rows.Add(item.ToString());
                        dgFeatureInstances.Rows[added].Tag = item;
                    }
                    break;
                case ScopeDescriptionType.attributeInstances:
                    foreach (var item in data.AttributeInstances)
                    {
                        var added = dgAttributeInstances.Rows.Add(item.ToString());
                        dgAttributeInstances.Rows[added].Tag = item;
                    }
                    break;
                case ScopeDescriptionType.dataset:
                    txtDataset.Text = (string)data.Dataset;
                    break;
                case ScopeDescriptionType.other:
                    txtOther.Text = (string)data.Other;
                    break;
            }
        }

        /// <summary>
        /// Returns a new description on every call. An item must be selected in the combo box,
        /// otherwise reading Value from the cast SelectedItem fails.
        /// </summary>
        public MD_ScopeDescription GetMetadata()
        {
            var metadata = new MD_ScopeDescription();

            //General properties.
            metadata.ScopeDescriptionType = ((ComboBoxItem<ScopeDescriptionType>)cboScopeDescriptionType.SelectedItem).Value;

            switch (metadata.ScopeDescriptionType)
            {
                default:
                    break;
                case ScopeDescriptionType.attributes:
                    foreach (DataGridViewRow row in dgAttributes.Rows)
                    {
                        // The grid's new-row placeholder carries no reference and is skipped. The
                        // `as` cast gives null for any row whose Tag is not of the expected type.
                        if (!row.IsNewRow)
                            metadata.Attributes.Add(row.Tag as GF_AttributeType);
                    }
                    break;
                case ScopeDescriptionType.features:
                    foreach (DataGridViewRow row in dgFeatures.Rows)
                    {
                        if (!row.IsNewRow)
                            metadata.Features.Add(row.Tag as GF_FeatureType);
                    }
                    break;
                case ScopeDescriptionType.featureInstances:
                    foreach (DataGridViewRow row in dgFeatureInstances.Rows)
                    {
                        if (!row.IsNewRow)
                            metadata.FeatureInstances.Add(row.Tag as GF_FeatureType);
                    }
                    break;
                case ScopeDescriptionType.attributeInstances:
                    foreach (DataGridViewRow row in dgAttributeInstances.Rows)
                    {
                        if (!row.IsNewRow)
                            metadata.AttributeInstances.Add(row.Tag as GF_AttributeType);
                    }
                    break;
                case ScopeDescriptionType.dataset:
                    // Mirrors the string conversion in SetMetadata, so the text box round-trips
                    // through NapString.
                    metadata.Dataset = (NapString)txtDataset.Text;
                    break;
                case ScopeDescriptionType.other:
                    metadata.Other = (NapString)txtOther.Text;
                    break;
            }

            return metadata;
        }

        /// <summary>
        /// Attaches one help text to each label/editor pair, including the kind selector.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, lblScopeDescriptionType, cboScopeDescriptionType, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_DescriptionType);
            Gui.InitHelpText(helper, lblAttributes, dgAttributes, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_Attributes);
            Gui.InitHelpText(helper, lblFeatures, dgFeatures, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_Features);
            Gui.InitHelpText(helper, lblFeatureInstances, dgFeatureInstances, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_FeatureInstances);
            Gui.InitHelpText(helper, lblAttributeInstances, dgAttributeInstances, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_AttributeInstances);
            Gui.InitHelpText(helper, lblDataset, txtDataset, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_Dataset);
            Gui.InitHelpText(helper, lblOther, txtOther, Resources.Mon_MD_ScopeDescriptionPanel_InitHelp_Other);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Hides the previous kind's pair, then stores the new selection and shows its pair. The
        /// assignment inside the second call's argument updates the field before that call runs.
        /// Example: switching from dataset to features hides lblDataset/txtDataset and shows
        /// lblFeatures/dgFeatures.
        /// </summary>
        private void _scopeDescriptionChanged(object sender, EventArgs e)
        {
            UpdateScopeDescriptionType(_scopeDescriptionType, false);
            UpdateScopeDescriptionType(_scopeDescriptionType = ((ComboBoxItem<ScopeDescriptionType>)cboScopeDescriptionType.SelectedItem).Value, true);
        }

        /// <summary>
        /// Sets Visible on the label and editor of one kind. Kinds not listed leave every control
        /// unchanged.
        /// </summary>
        private void UpdateScopeDescriptionType(ScopeDescriptionType m_ScopeDescriptionType, bool show)
        {
            switch(m_ScopeDescriptionType)
            {
                case ScopeDescriptionType.attributes:
                    lblAttributes.Visible = show;
                    dgAttributes.Visible = show;
                    break;
                case ScopeDescriptionType.features:
                    lblFeatures.Visible = show;
                    dgFeatures.Visible = show;
                    break;
                case ScopeDescriptionType.featureInstances:
                    lblFeatureInstances.Visible = show;
                    dgFeatureInstances.Visible = show;
                    break;
                case ScopeDescriptionType.attributeInstances:
                    lblAttributeInstances.Visible = show;
                    dgAttributeInstances.Visible = show;
                    break;
                case ScopeDescriptionType.dataset:
                    lblDataset.Visible = show;
                    txtDataset.Visible = show;
                    break;
                case ScopeDescriptionType.other:
                    lblOther.Visible = show;
                    txtOther.Visible = show;
                    break;
            }
        }

        /// <summary>
        /// Shared CellContentClick handler for all four grids. The sender identifies which grid was
        /// clicked.
        /// </summary>
        private void _cellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on column or row headers report a negative index and are ignored.
            if (e.RowIndex < 0) return;

            #region Find grid that has the new button
            if (e.ColumnIndex < 0) return;
            var dgrid = (DataGridView)sender;

            #endregion

            #region Get appropriate row / cell

            var dbrow = dgrid.Rows[e.RowIndex];
            ObjectReference or;
            // A click on the placeholder row first adds a real row with empty text, attaches a new
            // reference and makes it the only selected row. Attribute kinds get a
            // GF_AttributeType, and every other kind gets a GF_FeatureType.
            if (dbrow.IsNewRow)
            {
                dbrow = dgrid.Rows[dgrid.Rows.Add(String.Empty)];
                or = _scopeDescriptionType == ScopeDescriptionType.attributes || _scopeDescriptionType == ScopeDescriptionType.attributeInstances
                                ? (ObjectReference)new GF_AttributeType()
                                : (ObjectReference)new GF_FeatureType();
                dbrow.Tag = or;
                dgrid.ClearSelection();
                dbrow.Selected = true;
            }
            else
            {
                or = dbrow.Tag as ObjectReference;
            }
            // The cell is taken from the row now being edited, which for a new row is the added
            // row and not the placeholder.
            var cell = dbrow.Cells[e.ColumnIndex];

            #endregion

            #region Update metadata

            // Loads the reference into the shared panel before the dialog opens, so the dialog
            // starts from the row's current value.
            m_orPanel.SetMetadata(or);

            // On any result other than OK, the Tag and cell text stay as they were. A newly added
            // row then keeps its empty text.
            if (m_orForm.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return;

            // The reference the panel returns replaces the Tag, so later edits and GetMetadata see
            // it.
            or = m_orPanel.GetMetadata();
            dbrow.Tag = or;

            #endregion

            #region Set return value

            // Shows the same ToString text that SetMetadata writes into rows.
            cell.Value = or.ToString();

            #endregion
        }

        #endregion

        /// <summary>
        /// Disposes the designer component container only on an explicit dispose, then lets the
        /// base class dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies their localized properties from the resource manager.
        /// It wires the combo's SelectedIndexChanged and each grid's CellContentClick to the shared
        /// handlers, then adds everything to the panel. BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout bracket the setup so the grids and layout are updated once at
        /// the end.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MD_ScopeDescriptionPanel));
            lblAttributes = new Label();
            txtDataset = new TextBox();
            txtOther = new TextBox();
            lblFeatures = new Label();
            lblScopeDescriptionType = new Label();
            cboScopeDescriptionType = new ComboBox();
            lblFeatureInstances = new Label();
            lblAttributeInstances = new Label();
            lblDataset = new Label();
            lblOther = new Label();
            dgAttributes = new DataGridView();
            colAttributes = new DataGridViewTextButtonColumn();
            dgFeatures = new DataGridView();
            colFeatures = new DataGridViewTextButtonColumn();
            dgFeatureInstances = new DataGridView();
            colFeatureInstances = new DataGridViewTextButtonColumn();
            dgAttributeInstances = new DataGridView();
            colAttributeInstances = new DataGridViewTextButtonColumn();
            ((ISupportInitialize)dgAttributes).BeginInit();
            ((ISupportInitialize)dgFeatures).BeginInit();
            ((ISupportInitialize)dgFeatureInstances).BeginInit();
            ((ISupportInitialize)dgAttributeInstances).BeginInit();
            SuspendLayout();

            resources.ApplyResources(lblAttributes, "lblAttributes");
            lblAttributes.Name = "lblAttributes";

            resources.ApplyResources(txtDataset, "txtDataset");
            txtDataset.Name = "txtDataset";

            resources.ApplyResources(txtOther, "txtOther");
            txtOther.Name = "txtOther";

            resources.ApplyResources(lblFeatures, "lblFeatures");
            lblFeatures.Name = "lblFeatures";

            resources.ApplyResources(lblScopeDescriptionType, "lblScopeDescriptionType");
            lblScopeDescriptionType.Name = "lblScopeDescriptionType";

            resources.ApplyResources(cboScopeDescriptionType, "cboScopeDescriptionType");
            cboScopeDescriptionType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboScopeDescriptionType.FormattingEnabled = true;
            cboScopeDescriptionType.Name = "cboScopeDescriptionType";
            cboScopeDescriptionType.SelectedIndexChanged += _scopeDescriptionChanged;

            resources.ApplyResources(lblFeatureInstances, "lblFeatureInstances");
            lblFeatureInstances.Name = "lblFeatureInstances";

            resources.ApplyResources(lblAttributeInstances, "lblAttributeInstances");
            lblAttributeInstances.Name = "lblAttributeInstances";

            resources.ApplyResources(lblDataset, "lblDataset");
            lblDataset.Name = "lblDataset";

            resources.ApplyResources(lblOther, "lblOther");
            lblOther.Name = "lblOther";

            resources.ApplyResources(dgAttributes, "dgAttributes");
            dgAttributes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgAttributes.Columns.AddRange(new DataGridViewColumn[] { colAttributes });
            dgAttributes.MultiSelect = false;
            dgAttributes.Name = "dgAttributes";
            dgAttributes.CellContentClick += _cellContentClick;

            colAttributes.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(colAttributes, "colAttributes");
            colAttributes.Name = "colAttributes";

            resources.ApplyResources(dgFeatures, "dgFeatures");
            dgFeatures.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgFeatures.Columns.AddRange(new DataGridViewColumn[] { colFeatures });
            dgFeatures.MultiSelect = false;
            dgFeatures.Name = "dgFeatures";
            dgFeatures.CellContentClick += _cellContentClick;

            colFeatures.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(colFeatures, "colFeatures");
            colFeatures.Name = "colFeatures";

            resources.ApplyResources(dgFeatureInstances, "dgFeatureInstances");
            dgFeatureInstances.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgFeatureInstances.Columns.AddRange(new DataGridViewColumn[] { colFeatureInstances });
            dgFeatureInstances.MultiSelect = false;
            dgFeatureInstances.Name = "dgFeatureInstances";
            dgFeatureInstances.CellContentClick += _cellContentClick;

            colFeatureInstances.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(colFeatureInstances, "colFeatureInstances");
            colFeatureInstances.Name = "colFeatureInstances";

            resources.ApplyResources(dgAttributeInstances, "dgAttributeInstances");
            dgAttributeInstances.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgAttributeInstances.Columns.AddRange(new DataGridViewColumn[] { colAttributeInstances });
            dgAttributeInstances.MultiSelect = false;
            dgAttributeInstances.Name = "dgAttributeInstances";
            dgAttributeInstances.CellContentClick += _cellContentClick;

            colAttributeInstances.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(colAttributeInstances, "colAttributeInstances");
            colAttributeInstances.Name = "colAttributeInstances";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dgAttributeInstances);
            Controls.Add(dgFeatureInstances);
            Controls.Add(dgFeatures);
            Controls.Add(dgAttributes);
            Controls.Add(lblOther);
            Controls.Add(lblDataset);
            Controls.Add(lblAttributeInstances);
            Controls.Add(lblFeatureInstances);
            Controls.Add(cboScopeDescriptionType);
            Controls.Add(lblScopeDescriptionType);
            Controls.Add(txtOther);
            Controls.Add(lblFeatures);
            Controls.Add(txtDataset);
            Controls.Add(lblAttributes);
            Name = "MD_ScopeDescriptionPanel";
            ((ISupportInitialize)dgAttributes).EndInit();
            ((ISupportInitialize)dgFeatures).EndInit();
            ((ISupportInitialize)dgFeatureInstances).EndInit();
            ((ISupportInitialize)dgAttributeInstances).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
