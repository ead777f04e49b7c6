/*
 * Runs a reusable find-and-replace dialog for an attribute grid. Each button click records the
 * entered strings in per-session history lists, then calls the grid presenter's RunFindReplace
 * with Find, Replace or ReplaceAll. UpdateControlStates reads the presenter's flags and the
 * related table manager's SQL syntax to lock options the data source cannot support, and it
 * empties both histories. Editable follows the presenter's GridReadonlyChanged event and, through
 * data bindings, enables or disables the replace box and both replace buttons. A user close only
 * hides the form, and switching tabs moves the tagged search controls onto the page being shown.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Utils.UI;

namespace SoldeVik.AttributeInfo.UI
{
    /// <summary>
    /// Implements INotifyPropertyChanged so controls bound to Editable are refreshed when the
    /// grid's read-only state changes.
    /// </summary>
    internal class FindReplace : Form, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Supplies IsReadOnly and IsStringComparisonCase, raises GridReadonlyChanged and performs
        /// the actual search through RunFindReplace.
        /// </summary>
        private readonly global::AttributeTable.AttributeGridPresenter attributeForm;
        /// <summary>
        /// When its SqlSyntax is not null, that syntax decides which match options stay available.
        /// </summary>
        private readonly global::AttributeTable.RelatedTableManager attributeConfiguration;
        /// <summary>
        /// UpdateControlStates writes this field directly, which raises no PropertyChanged; only
        /// the Editable setter notifies bindings.
        /// </summary>
        private bool editable;
        /// <summary>
        /// Find history, most recent first, used as the find combo box's data source.
        /// </summary>
        private readonly IList<string> findText;
        private readonly IList<string> replaceText;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run before RegisterEventHandlers and UpdateControlStates,
        /// because both touch controls it creates; the history lists must exist before
        /// UpdateControlStates clears them.
        /// </summary>
        internal FindReplace(global::AttributeTable.AttributeGridPresenter attributeForm, global::AttributeTable.RelatedTableManager attributeConfiguration)
        {
            this.attributeForm = attributeForm;
            this.attributeConfiguration = attributeConfiguration;

            InitializeComponent();

            findText = new List<string>();
            replaceText = new List<string>();

            RegisterEventHandlers();

            SearchOnlySelected = true;

            UpdateControlStates();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Call again whenever the presenter or data source may have changed; each call also throws
        /// away both dropdown histories.
        /// </summary>
        internal void UpdateControlStates()
        {
            editable = !attributeForm.IsReadOnly;
            
            findText.Clear();
            replaceText.Clear();

            rdbtnMatchAttribute.Enabled = attributeForm.IsStringComparisonCase;

            if (attributeConfiguration.SqlSyntax != null)
            {
                // If the SQL syntax returns an empty or null name for function 14, the option is
                // forced on and locked, which overrides the enabled state set just above.
                if (global::IxdaVan.StringExtensions.EmptyOrNull(attributeConfiguration.SqlSyntax.GetFunctionName(
                    (ESRI.ArcGIS.Geodatabase.esriSQLFunctionName)14)))
                {
                    rdbtnMatchAttribute.Checked = true;
                    rdbtnMatchAttribute.Enabled = false;
                }
            }

            // Both conditions are needed: a null syntax short-circuits first, and otherwise a
            // clear 1024 bit in the supported predicates disables the match combo box.
            if (attributeConfiguration.SqlSyntax != null &&
                (attributeConfiguration.SqlSyntax.GetSupportedPredicates() & 1024) == 0)
            {
                cbMatch.SelectedItem = TextMatchType.WholeField;
                cbMatch.Enabled = false;
            }
        }

        #endregion

        #region Properties

        public bool FindCaseSensitive { get; set; }

        public bool SearchOnlySelected { get; set; }

        internal string FindText
        {
            get { return cbxFindText.Text; }
        }

        internal string ReplaceText
        {
            get { return cbxReplaceText.Text; }
        }

        /// <summary>
        /// Requires an item in cbMatch to be selected; a null SelectedItem gives a
        /// NullReferenceException when its Key is read.
        /// </summary>
        internal TextMatchType MatchType
        {
            get { return (TextMatchType)((ComboBoxItem)cbMatch.SelectedItem).Key; }
        }

        /// <summary>
        /// Same precondition as MatchType, but for the search direction combo box.
        /// </summary>
        internal SearchDirection Direction
        {
            get { return (SearchDirection)((ComboBoxItem)cbxSearchType.SelectedItem).Key; }
        }

        #endregion

        #region Interface Implementations

        #region INotifyPropertyChanged

        public bool Editable
        {
            get { return editable; }
            // Setting this raises PropertyChanged, so the replace box and both replace buttons
            // re-read their Enabled binding.
            set
            {
                editable = value;
                RaisePropertyChanged(new PropertyChangedEventArgs("Editable"));
            }
        }

        #endregion

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Event Raisers

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        internal void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region Event Registration Methods

        /// <summary>
        /// Sets up two kinds of binding: option controls follow SearchOnlySelected and replace
        /// controls follow Editable. It also fills both option combo boxes with ComboBoxItem
        /// entries, each pairing an enum Key with localized text.
        /// </summary>
        private void RegisterEventHandlers()
        {
            #region Custom Events

            attributeForm.GridReadonlyChanged += AttributeForm_ReadOnlyChanged;

            #endregion

            #region Data Bindings

            rdbtnMatchAttribute.DataBindings.Add("Enabled", this, "SearchOnlySelected");

            List<ComboBoxItem> searchDirection = new List<ComboBoxItem>
                {
                    new ComboBoxItem { Key = SearchDirection.Down, Value = Resources.FindReplace_SearchDirection_Down },
                    new ComboBoxItem { Key = SearchDirection.Up, Value = Resources.FindReplace_SearchDirection_Up },
                    new ComboBoxItem { Key = SearchDirection.All, Value = Resources.FindReplace_SearchDirection_All }
                };

            chkCaseSensitive.DataBindings.Add("Enabled", this, "SearchOnlySelected");

            cbxSearchType.DisplayMember = "Value";
            cbxSearchType.ValueMember = "Key";

            cbxReplaceText.DataBindings.Add("Enabled", this, "Editable");

            List<ComboBoxItem> matchTextType = new List<ComboBoxItem>
                                                   {
                                                       new ComboBoxItem { Key = TextMatchType.AnyPart, Value = Resources.FindReplace_TextMatchType_AnyPart },
                                                       new ComboBoxItem { Key = TextMatchType.WholeField, Value = Resources.FindReplace_TextMatchType_WholeField },
                                                       new ComboBoxItem { Key = TextMatchType.StartOfField, Value = Resources.FindReplace_TextMatchType_StartOfField }
                                                   };


            cbMatch.DataSource = matchTextType;
            cbMatch.DisplayMember = "Value";
            cbMatch.ValueMember = "Key";
            // The width is adjusted only after DataSource is assigned, so it can measure the real
            // items.
            ComboBoxUtils.AdjustDropDownWidthByItems(cbMatch);

            btnReplace.DataBindings.Add("Enabled", this, "Editable");
            btnFindReplaceAll.DataBindings.Add("Enabled", this, "Editable");

            cbxSearchType.DataSource = searchDirection;
            ComboBoxUtils.AdjustDropDownWidthByItems(cbxSearchType);

            #endregion
        }

        /// <summary>
        /// Adds a new find string to the front of the history. The data source is set to null and
        /// reassigned because a plain List gives the combo box no change notification, and
        /// rebinding forces the refresh. Example: history ["b","a"] plus typed "c" becomes
        /// ["c","b","a"] with index 0 selected. A string already present leaves the order
        /// unchanged.
        /// </summary>
        private void UpdateFindText()
        {
            string text = cbxFindText.Text;

            if (!findText.Contains(text))
            {
                cbxFindText.DataSource = null;
                findText.Insert(0, text);
                cbxFindText.DataSource = findText;
                cbxFindText.SelectedIndex = findText.IndexOf(text);
            }
        }

        /// <summary>
        /// Same history logic as UpdateFindText, applied to the replace box; an empty replace
        /// string is recorded like any other.
        /// </summary>
        private void UpdateReplaceText()
        {
            string text = cbxReplaceText.Text;

            if (!replaceText.Contains(text))
            {
                cbxReplaceText.DataSource = null;
                replaceText.Insert(0, text);
                cbxReplaceText.DataSource = replaceText;
                cbxReplaceText.SelectedIndex = replaceText.IndexOf(text);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// tabCtrl starts at index 0, which is the results page, and SelectedIndexChanged does not
        /// fire for that initial selection. So on load the tab handler is called by hand to move
        /// the tagged controls onto the results page.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            if (tabCtrl.SelectedTab == tabFindReplaceResults)
                tabCtrl_SelectedIndexChanged(null, System.EventArgs.Empty);
        }

        /// <summary>
        /// Only None and UserClosing are turned into a hide, so the presenter can show the same
        /// instance again; every other close reason lets the form close.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// Attached to the tab control, so pressing Enter there runs a find the same way the button
        /// does.
        /// </summary>
        private void FindReplace_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                btnFindReplace.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each activation puts focus back in the find box so the user can type at once.
        /// </summary>
        private void FindReplace_Activated(object sender, System.EventArgs e)
        {
            cbxFindText.Focus();
        }

        /// <summary>
        /// An empty find string shows a warning and returns before the history or the presenter is
        /// touched.
        /// </summary>
        private void btnFindReplace_Click(object sender, System.EventArgs e)
        {
            if (cbxFindText.Text.Length < 1)
            {
                global::IxdaVan.MessageBoxHelper.Warning(Resources.FindReplace_ErrorText_EmptyFindField, Resources.AttributeGrid_FindReplace_ResultsHeader);
                return;
            }

            UpdateFindText();

            attributeForm.RunFindReplace(global::AttributeTable.LoadState.Find);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Records both strings before the presenter runs, so the presenter reads the same text
        /// that went into the history.
        /// </summary>
        private void btnReplace_Click(object sender, System.EventArgs e)
        {
            UpdateFindText();
            UpdateReplaceText();

            attributeForm.RunFindReplace(global::AttributeTable.LoadState.Replace);
        }

        private void btnFindReplaceAll_Click(object sender, System.EventArgs e)
        {
            UpdateFindText();
            UpdateReplaceText();

            attributeForm.RunFindReplace(global::AttributeTable.LoadState.ReplaceAll);
        }

        /// <summary>
        /// Both pages share one set of controls: those whose Tag equals the shared tag value are
        /// reparented to whichever page is selected. ToList runs first because setting Parent
        /// removes a control from the collection being enumerated.
        /// </summary>
        private void tabCtrl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var selectedTab = tabCtrl.SelectedTab;
            if (selectedTab == tabFindReplace)
            {
                var toMove = tabFindReplaceResults
                    .Controls.Cast<Control>()
                    .Where(control => control.Tag != null && control.Tag.Equals(global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073)))
                    .ToList();
                foreach (Control control in toMove)
                {
                    control.Parent = selectedTab;
                }
            }
            else if (selectedTab == tabFindReplaceResults)
            {
                var toMove = tabFindReplace
                    .Controls.Cast<Control>()
                    .Where(control => control.Tag != null && control.Tag.Equals(global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073)))
                    .ToList();
                foreach (Control control in toMove)
                {
                    control.Parent = selectedTab;
                }
            }
        }

        #endregion

        #region Data Loaders

        /// <summary>
        /// Inverts the presenter's read-only flag and goes through the Editable setter, so bound
        /// controls update.
        /// </summary>
        private void AttributeForm_ReadOnlyChanged(object sender, global::AttributeTable.ChangedFlagEventArgs e)
        {
            Editable = !e.Value;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer components; Dispose releases it together with the form.
        /// </summary>
        private IContainer components = null;
        private TabControl tabCtrl;
        private TabPage tabFindReplaceResults;
        private TabPage tabFindReplace;
        private Label lblReplaceWith;
        private Label lblFindWhat;
        private Label lblMatch;
        private Label lblSearch;
        private ComboBox cbxFindText;
        private Button btnFindReplaceAll;
        private Button btnReplace;
        private Button btnCancel;
        private Button btnFindReplace;
        private ComboBox cbxReplaceText;
        private ComboBox cbxSearchType;
        private ComboBox cbMatch;
        private CheckBox chkCaseSensitive;
        private CheckBox rdbtnMatchAttribute;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources, attaches the click, key and tab handlers, and sets Tag
        /// on the controls that move between tabs. AcceptButton and CancelButton make Enter and
        /// Escape act as find and cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FindReplace));
            tabCtrl = new TabControl();
            tabFindReplaceResults = new TabPage();
            tabFindReplace = new TabPage();
            chkCaseSensitive = new CheckBox();
            rdbtnMatchAttribute = new CheckBox();
            cbxReplaceText = new ComboBox();
            cbxSearchType = new ComboBox();
            cbMatch = new ComboBox();
            btnFindReplaceAll = new Button();
            btnReplace = new Button();
            btnCancel = new Button();
            btnFindReplace = new Button();
            cbxFindText = new ComboBox();
            lblReplaceWith = new Label();
            lblFindWhat = new Label();
            lblMatch = new Label();
            lblSearch = new Label();
            tabCtrl.SuspendLayout();
            tabFindReplace.SuspendLayout();
            SuspendLayout();
            // 
            // tabCtrl
            // 
            tabCtrl.Controls.Add(tabFindReplaceResults);
            tabCtrl.Controls.Add(tabFindReplace);
            resources.ApplyResources(tabCtrl, global::IxdaVan.StringLookup.Decrypt("", 60109));
            tabCtrl.Name = global::IxdaVan.StringLookup.Decrypt("", 60109);
            tabCtrl.SelectedIndex = 0;
            tabCtrl.SelectedIndexChanged += tabCtrl_SelectedIndexChanged;
            tabCtrl.KeyPress += FindReplace_KeyPress;
            // 
            // tabFindReplaceResults
            // 
            resources.ApplyResources(tabFindReplaceResults, global::IxdaVan.StringLookup.Decrypt("", 58207));
            tabFindReplaceResults.Name = global::IxdaVan.StringLookup.Decrypt("", 58207);
            tabFindReplaceResults.UseVisualStyleBackColor = true;
            // 
            // tabFindReplace
            // 
            tabFindReplace.Controls.Add(chkCaseSensitive);
            tabFindReplace.Controls.Add(rdbtnMatchAttribute);
            tabFindReplace.Controls.Add(cbxReplaceText);
            tabFindReplace.Controls.Add(cbxSearchType);
            tabFindReplace.Controls.Add(cbMatch);
            tabFindReplace.Controls.Add(btnFindReplaceAll);
            tabFindReplace.Controls.Add(btnReplace);
            tabFindReplace.Controls.Add(btnCancel);
            tabFindReplace.Controls.Add(btnFindReplace);
            tabFindReplace.Controls.Add(cbxFindText);
            tabFindReplace.Controls.Add(lblReplaceWith);
            tabFindReplace.Controls.Add(lblFindWhat);
            tabFindReplace.Controls.Add(lblMatch);
            tabFindReplace.Controls.Add(lblSearch);
            resources.ApplyResources(tabFindReplace, global::IxdaVan.StringLookup.Decrypt("", 60974));
            tabFindReplace.Name = global::IxdaVan.StringLookup.Decrypt("", 60974);
            tabFindReplace.UseVisualStyleBackColor = true;
            // 
            // chkCaseSensitive
            // 
            resources.ApplyResources(chkCaseSensitive, global::IxdaVan.StringLookup.Decrypt("", 63597));
            chkCaseSensitive.Checked = true;
            chkCaseSensitive.CheckState = CheckState.Checked;
            chkCaseSensitive.Name = global::IxdaVan.StringLookup.Decrypt("", 63597);
            chkCaseSensitive.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            chkCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // rdbtnMatchAttribute
            // 
            resources.ApplyResources(rdbtnMatchAttribute, global::IxdaVan.StringLookup.Decrypt("", 63531));
            rdbtnMatchAttribute.Name = global::IxdaVan.StringLookup.Decrypt("", 63531);
            rdbtnMatchAttribute.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            rdbtnMatchAttribute.UseVisualStyleBackColor = true;
            // 
            // cbxReplaceText
            // 
            resources.ApplyResources(cbxReplaceText, global::IxdaVan.StringLookup.Decrypt("", 60101));
            cbxReplaceText.Name = global::IxdaVan.StringLookup.Decrypt("", 60101);
            // 
            // cbxSearchType
            // 
            cbxSearchType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxSearchType.FormattingEnabled = true;
            resources.ApplyResources(cbxSearchType, global::IxdaVan.StringLookup.Decrypt("", 63296));
            cbxSearchType.Name = global::IxdaVan.StringLookup.Decrypt("", 63296);
            cbxSearchType.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            // 
            // cbMatch
            // 
            cbMatch.DropDownStyle = ComboBoxStyle.DropDownList;
            cbMatch.FormattingEnabled = true;
            resources.ApplyResources(cbMatch, global::IxdaVan.StringLookup.Decrypt("", 59447));
            cbMatch.Name = global::IxdaVan.StringLookup.Decrypt("", 59447);
            cbMatch.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            // 
            // btnFindReplaceAll
            // 
            resources.ApplyResources(btnFindReplaceAll, global::IxdaVan.StringLookup.Decrypt("", 57786));
            btnFindReplaceAll.Name = global::IxdaVan.StringLookup.Decrypt("", 57786);
            btnFindReplaceAll.UseVisualStyleBackColor = true;
            btnFindReplaceAll.Click += btnFindReplaceAll_Click;
            // 
            // btnReplace
            // 
            resources.ApplyResources(btnReplace, global::IxdaVan.StringLookup.Decrypt("", 58265));
            btnReplace.Name = global::IxdaVan.StringLookup.Decrypt("", 58265);
            btnReplace.UseVisualStyleBackColor = true;
            btnReplace.Click += btnReplace_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(btnCancel, global::IxdaVan.StringLookup.Decrypt("", 58514));
            btnCancel.Name = global::IxdaVan.StringLookup.Decrypt("", 58514);
            btnCancel.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnFindReplace
            // 
            resources.ApplyResources(btnFindReplace, global::IxdaVan.StringLookup.Decrypt("", 58717));
            btnFindReplace.Name = global::IxdaVan.StringLookup.Decrypt("", 58717);
            btnFindReplace.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            btnFindReplace.UseVisualStyleBackColor = true;
            btnFindReplace.Click += btnFindReplace_Click;
            // 
            // cbxFindText
            // 
            resources.ApplyResources(cbxFindText, global::IxdaVan.StringLookup.Decrypt("", 62120));
            cbxFindText.Name = global::IxdaVan.StringLookup.Decrypt("", 62120);
            cbxFindText.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            // 
            // lblReplaceWith
            // 
            resources.ApplyResources(lblReplaceWith, global::IxdaVan.StringLookup.Decrypt("", 62746));
            lblReplaceWith.Name = global::IxdaVan.StringLookup.Decrypt("", 62746);
            // 
            // lblFindWhat
            // 
            resources.ApplyResources(lblFindWhat, global::IxdaVan.StringLookup.Decrypt("", 58933));
            lblFindWhat.Name = global::IxdaVan.StringLookup.Decrypt("", 58933);
            lblFindWhat.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            // 
            // lblMatch
            // 
            resources.ApplyResources(lblMatch, global::IxdaVan.StringLookup.Decrypt("", 61174));
            lblMatch.Name = global::IxdaVan.StringLookup.Decrypt("", 61174);
            lblMatch.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            // 
            // lblSearch
            // 
            resources.ApplyResources(lblSearch, global::IxdaVan.StringLookup.Decrypt("", 60938));
            lblSearch.Name = global::IxdaVan.StringLookup.Decrypt("", 60938);
            lblSearch.Tag = global::IxdaVan.StringLookup.Decrypt("丟䅡㕣䭥㙧㝩㥫", 60073);
            // 
            // FindReplace
            // 
            AcceptButton = btnFindReplace;
            resources.ApplyResources(this, global::IxdaVan.StringLookup.Decrypt("", 60922));
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(tabCtrl);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = global::IxdaVan.StringLookup.Decrypt("", 59913);
            ShowIcon = false;
            ShowInTaskbar = false;
            Activated += FindReplace_Activated;
            tabCtrl.ResumeLayout(false);
            tabFindReplace.ResumeLayout(false);
            tabFindReplace.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
