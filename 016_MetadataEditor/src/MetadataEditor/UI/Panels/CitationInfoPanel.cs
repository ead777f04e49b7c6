/*
 * Shows and edits one citation record: DisplayCitation copies a CitationInfoData into text boxes,
 * a combo box and two single-column grids, and ReadCitation builds a new CitationInfoData from
 * whatever those controls hold. The controls are the only state the two calls share, so a read
 * reflects the last display plus any user edits. AttachChangeHandlers and ApplyHelpText are
 * separate setup steps that the host calls with its own handler and HelpProvider. If change
 * handlers are attached before DisplayCitation, loading a record raises them too. Validating
 * handlers flag empty required text boxes and empty grid cells through the panel's ErrorProvider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.Utils;
using IxdaVan;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Represents the panel used to show editors for the FGDC Citation Information
    /// section. XML metadata elements contained by this section can be found 
    /// starting at XML Path "idinfo\citation\citeinfo". Idinfo represents the section
    /// called "Identification Information", citation represents a group of info 
    /// that directly corresponds to FGDC Section/Subsection called "Citation Information"
    /// and citeinfo was a way of organizing XML schema per FGDC standard.
    /// </summary>
    internal sealed class CitationInfoPanel : UserControl
    {
        /// <summary>
        /// Builds and lays out every child control; the panel holds no citation data until
        /// DisplayCitation is called.
        /// </summary>
        public CitationInfoPanel()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Initializes this user control with the supplied metadata information.
        /// </summary>
        /// <param name="info">Object holding the metadata info from which to initialize this panel.</param>
        public void DisplayCitation(CitationInfoData info)
        {
            // A null record leaves the controls showing what they already show, including grid
            // rows from an earlier call.
            if (info == null)
            {
                return;
            }
            _editionTextBox.Text = info.Edition;
            _ftnameTextBox.Text = info.Ftname;
            _geoformComboBox.Text = info.Geoform;
            _otherCitTextBox.Text = info.Othercit;
            // The date box shows the two stored strings joined with no separator, for example
            // Pubdate "A" and Pubtime "B" show as "AB"; ReadCitation later parses this combined
            // text.
            _pubDateTextBox.Text = info.Pubdate + info.Pubtime;
            _publisherTextBox.Text = info.Pubinfo_publish;
            _pubPlaceTextBox.Text = info.Pubinfo_pubplace;
            _issueTextBox.Text = info.Serinfo_issue;
            _seriesNameTextBox.Text = info.Serinfo_sername;
            _titleTextBox.Text = info.Title;
            // Each grid is cleared first so that repeated calls replace the previous list rather
            // than append to it; each string then becomes one row in the single column.
            _onlinkGrid.Rows.Clear();
            foreach (string t in info.Onlink)
            {
                _onlinkGrid.Rows.Add(new object[] { t });
            }
            _originGrid.Rows.Clear();
            foreach (string t2 in info.Origin)
            {
                _originGrid.Rows.Add(new object[] { t2 });
            }
        }

        /// <summary>
        /// Retrieves metadata information from this user control and packages it in
        /// data transfer object of type <see cref="CitationInfoData"/>.
        /// </summary>
        /// <returns>Instance of <see cref="CitationInfoData"/> containing end user edited metadata.</returns>
        public CitationInfoData ReadCitation()
        {
            DateTime pubDate;
            // A new object is built on every call, so edits are never written into the instance
            // that was passed to DisplayCitation.
            CitationInfoData info = new CitationInfoData();
            info.Edition = _editionTextBox.Text;
            info.Ftname = _ftnameTextBox.Text;
            info.Geoform = _geoformComboBox.Text;
            info.Othercit = _otherCitTextBox.Text;
            // Text that does not parse leaves both date fields empty rather than throwing, so an
            // unreadable entry is dropped silently.
            if (DateTime.TryParse(_pubDateTextBox.Text, out pubDate))
            {
                // Both stored values come from the same parsed value and are formatted through
                // DateFormatter into the two fields.
                info.Pubdate = DateFormatter.FormatInvariantDateTime(pubDate);
                info.Pubtime = DateFormatter.FormatInvariantDate(pubDate);
            }
            else
            {
                info.Pubdate = string.Empty;
                info.Pubtime = string.Empty;
            }
            info.Pubinfo_publish = _publisherTextBox.Text;
            info.Title = _titleTextBox.Text;
            info.Pubinfo_pubplace = _pubPlaceTextBox.Text;
            info.Serinfo_sername = _seriesNameTextBox.Text;
            info.Serinfo_issue = _issueTextBox.Text;
            // Rows are read in display order; a row whose first cell does not hold a string, such
            // as a blank row, is skipped, while empty strings are still added.
            foreach (DataGridViewRow row in _onlinkGrid.Rows)
            {
                string val = row.Cells[0].Value as string;
                if (val != null)
                {
                    info.Onlink.Add(val);
                }
            }
            foreach (DataGridViewRow row2 in _originGrid.Rows)
            {
                string val2 = row2.Cells[0].Value as string;
                if (val2 != null)
                {
                    info.Origin.Add(val2);
                }
            }
            return info;
        }

        /// <summary>
        /// Used to initialize tooltips used to provide user assistance for various controls on this panel.
        /// </summary>
        /// <param name="hp">Instance of <see cref="HelpProvider"/> used for tool tip text.</param>
        public void ApplyHelpText(HelpProvider hp)
        {           
            // Throws before any control is touched, so a missing provider leaves no partial help
            // setup.
            if (hp == null)
            {
                throw new ArgumentNullException(StringLookup.bkk("", 59098));
            }
            // Each call gives the provider a localized resource text for one control, or for a
            // label and its control together; the Now button and the two group boxes are passed
            // alone.
            Gui.InitHelpText(hp, _titleLabel, _titleTextBox, Resources.LocalizedText61301);
            Gui.InitHelpText(hp, _nowButton, Resources.LocalizedText61784);
            Gui.InitHelpText(hp, _pubDateLabel, _pubDateTextBox, Resources.LocalizedText63015);
            Gui.InitHelpText(hp, _editionLabel, _editionTextBox, Resources.LocalizedText58789);
            Gui.InitHelpText(hp, _geoformLabel, _geoformComboBox, Resources.LocalizedText62930);
            Gui.InitHelpText(hp, _ftnameLabel, _ftnameTextBox, Resources.LocalizedText60391);
            Gui.InitHelpText(hp, _otherCitLabel, _otherCitTextBox, Resources.LocalizedText59266);
            Gui.InitHelpText(hp, _seriesGroupBox, Resources.LocalizedText58127);
            Gui.InitHelpText(hp, _seriesNameLabel, _seriesNameTextBox, Resources.LocalizedText58154);
            Gui.InitHelpText(hp, _issueLabel, _issueTextBox, Resources.LocalizedText59717);
            Gui.InitHelpText(hp, _publicationGroupBox, Resources.LocalizedText62697);
            Gui.InitHelpText(hp, _pubPlaceLabel, _pubPlaceTextBox, Resources.LocalizedText62824);
            Gui.InitHelpText(hp, _publisherLabel, _publisherTextBox, Resources.LocalizedText62294);
            Gui.InitHelpText(hp, _originLabel, _originGrid, Resources.LocalizedText57912);
            Gui.InitHelpText(hp, _onlinkLabel, _onlinkGrid, Resources.LocalizedText57512);
        }

        /// <summary>
        /// Used to initialize recurring type events that get fired multiple times during
        /// user input.
        /// </summary>
        /// <param name="rh">Event handler used for ContentChanged event.</param>
        public void AttachChangeHandlers(EventHandler rh)
        {
            if (rh == null)
            {
                throw new ArgumentNullException(StringLookup.bkk("", 63228));
            }
            // EventHandler.Invoke takes (object, EventArgs), so it can bind to the grid row
            // delegates because their argument types derive from EventArgs; one wrapper of each
            // kind is shared by both grids.
            DataGridViewRowsAddedEventHandler innerRowsAddHandler = new DataGridViewRowsAddedEventHandler(rh.Invoke);
            DataGridViewRowsRemovedEventHandler innerRowsRemoveHandler = new DataGridViewRowsRemovedEventHandler(rh.Invoke);
            // Subscriptions are added here and never removed, so calling this method twice makes
            // each change raise rh twice.
            _editionTextBox.TextChanged += rh;
            _ftnameTextBox.TextChanged += rh;
            _geoformComboBox.TextChanged += rh;
            _otherCitTextBox.TextChanged += rh;
            _pubDateTextBox.TextChanged += rh;
            _publisherTextBox.TextChanged += rh;
            _pubPlaceTextBox.TextChanged += rh;
            _issueTextBox.TextChanged += rh;
            _seriesNameTextBox.TextChanged += rh;
            _titleTextBox.TextChanged += rh;
            _onlinkGrid.RowsAdded += innerRowsAddHandler;
            _onlinkGrid.RowsRemoved += innerRowsRemoveHandler;
            // CurrentCellDirtyStateChanged reports an edit still in progress, so typing in a grid
            // cell raises rh before the edit is committed.
            _onlinkGrid.CurrentCellDirtyStateChanged += rh;
            _originGrid.RowsAdded += innerRowsAddHandler;
            _originGrid.RowsRemoved += innerRowsRemoveHandler;
            _originGrid.CurrentCellDirtyStateChanged += rh;
        }

        /// <summary>
        /// Wired only to the title, publication date, series name, issue, publisher and publication
        /// place boxes; the shared error provider shows the result next to sender.
        /// </summary>
        private void OnTextBoxValidating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, _errorProvider);
        }

        private void OnOriginCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Finds the cell being edited from the event's row and column index and checks the
            // pending formatted text, not the committed value.
            ValidateCell(_originGrid.Rows[e.RowIndex].Cells[e.ColumnIndex], e.FormattedValue as string);
        }

        private void OnOnlinkCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            ValidateCell(_onlinkGrid.Rows[e.RowIndex].Cells[e.ColumnIndex], e.FormattedValue as string);
        }

        private void OnNowButtonClick(object sender, EventArgs e)
        {
            // Fills the date box with the current local time formatted by DateFormatter; this
            // raises TextChanged just as typing would.
            _pubDateTextBox.Text = DateFormatter.FormatInvariantTime(DateTime.Now);
        }

        /// <summary>
        /// Marks null or empty text with a localized error and clears any earlier error otherwise;
        /// the validating event is never cancelled, so the user can still leave an empty cell.
        /// </summary>
        private static void ValidateCell(DataGridViewCell cell, string val)
        {
            bool flag = string.IsNullOrEmpty(val);
            if (flag)
            {
                cell.ErrorText = Resources.LocalizedText37;
                return;
            }
            // Clearing only when text is present avoids assigning an empty error again.
            if (!string.IsNullOrEmpty(cell.ErrorText))
            {
                cell.ErrorText = "";
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns the ErrorProvider and ToolTip created with it; base.Dispose
            // disposes the child controls.
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CitationInfoPanel));
            _titleTextBox = new TextBox();
            _titleLabel = new Label();
            _errorProvider = new ErrorProvider(_components);
            _pubDateTextBox = new MaskedTextBox();
            _editionTextBox = new TextBox();
            _otherCitTextBox = new TextBox();
            _seriesNameTextBox = new TextBox();
            _issueTextBox = new TextBox();
            _publisherTextBox = new TextBox();
            _pubPlaceTextBox = new TextBox();
            _ftnameTextBox = new TextBox();
            _originLabel = new Label();
            _originGrid = new DataGridView();
            _originColumn = new DataGridViewTextBoxColumn();
            _pubDateLabel = new Label();
            _nowButton = new Button();
            _toolTip = new ToolTip(_components);
            _editionLabel = new Label();
            _geoformLabel = new Label();
            _geoformComboBox = new ComboBox();
            _otherCitLabel = new Label();
            _seriesGroupBox = new GroupBox();
            _issueLabel = new Label();
            _seriesNameLabel = new Label();
            _publicationGroupBox = new GroupBox();
            _publisherLabel = new Label();
            _pubPlaceLabel = new Label();
            _onlinkLabel = new Label();
            _onlinkGrid = new DataGridView();
            _onlinkColumn = new DataGridViewTextBoxColumn();
            _ftnameLabel = new Label();
            ((ISupportInitialize)_errorProvider).BeginInit();
            ((ISupportInitialize)_originGrid).BeginInit();
            _seriesGroupBox.SuspendLayout();
            _publicationGroupBox.SuspendLayout();
            ((ISupportInitialize)_onlinkGrid).BeginInit();
            SuspendLayout();
            // 
            // title
            // 
            resources.ApplyResources(_titleTextBox, StringLookup.bkk("", 62714));
            _errorProvider.SetIconAlignment(_titleTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 59819)));
            _titleTextBox.Name = StringLookup.bkk("", 62714);
            _titleTextBox.Tag = string.Empty;
            _titleTextBox.Validating += OnTextBoxValidating;
            resources.ApplyResources(_titleLabel, StringLookup.bkk("", 58598));
            _titleLabel.Name = StringLookup.bkk("", 58598);
            // 
            // error provider
            // 
            _errorProvider.ContainerControl = this;
            // 
            // publication date
            // 
            resources.ApplyResources(_pubDateTextBox, StringLookup.bkk("", 61192));
            _errorProvider.SetIconAlignment(_pubDateTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 62532)));
            _pubDateTextBox.Name = StringLookup.bkk("", 61192);
            _pubDateTextBox.SkipLiterals = false;
            _pubDateTextBox.TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
            _pubDateTextBox.ValidatingType = typeof(DateTime);
            _pubDateTextBox.Validating += OnTextBoxValidating;
            // 
            // edition
            // 
            resources.ApplyResources(_editionTextBox, StringLookup.bkk("", 60243));
            _errorProvider.SetIconAlignment(_editionTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 58942)));
            _editionTextBox.Name = StringLookup.bkk("", 60243);
            _editionTextBox.Tag = string.Empty;
            // 
            // other citation details
            // 
            resources.ApplyResources(_otherCitTextBox, StringLookup.bkk("", 62633));
            _errorProvider.SetIconAlignment(_otherCitTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 60049)));
            _otherCitTextBox.Name = StringLookup.bkk("", 62633);
            _otherCitTextBox.Tag = string.Empty;
            // 
            // series name
            // 
            resources.ApplyResources(_seriesNameTextBox, StringLookup.bkk("", 61966));
            _errorProvider.SetIconAlignment(_seriesNameTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 58692)));
            _seriesNameTextBox.Name = StringLookup.bkk("", 61966);
            _seriesNameTextBox.Validating += OnTextBoxValidating;
            // 
            // issue
            // 
            resources.ApplyResources(_issueTextBox, StringLookup.bkk("", 58996));
            _errorProvider.SetIconAlignment(_issueTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 59762)));
            _issueTextBox.Name = StringLookup.bkk("", 58996);
            _issueTextBox.Validating += OnTextBoxValidating;
            // 
            // publisher
            // 
            resources.ApplyResources(_publisherTextBox, StringLookup.bkk("", 62402));
            _errorProvider.SetIconAlignment(_publisherTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 62662)));
            _publisherTextBox.Name = StringLookup.bkk("", 62402);
            _publisherTextBox.Validating += OnTextBoxValidating;
            // 
            // publication place
            // 
            resources.ApplyResources(_pubPlaceTextBox, StringLookup.bkk("", 60297));
            _errorProvider.SetIconAlignment(_pubPlaceTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 58308)));
            _pubPlaceTextBox.Name = StringLookup.bkk("", 60297);
            _pubPlaceTextBox.Validating += OnTextBoxValidating;
            // 
            // ftname
            // 
            resources.ApplyResources(_ftnameTextBox, StringLookup.bkk("", 62733));
            _errorProvider.SetIconAlignment(_ftnameTextBox, (ErrorIconAlignment)resources.GetObject(StringLookup.bkk("", 62312)));
            _ftnameTextBox.Name = StringLookup.bkk("", 62733);
            _ftnameTextBox.Tag = string.Empty;
            // 
            // origin
            // 
            resources.ApplyResources(_originLabel, StringLookup.bkk("", 63077));
            _originLabel.Name = StringLookup.bkk("", 63077);
            resources.ApplyResources(_originGrid, StringLookup.bkk("", 61621));
            _originGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _originGrid.Columns.AddRange(new DataGridViewColumn[] { _originColumn });
            _originGrid.Name = StringLookup.bkk("", 61621);
            _originGrid.CellValidating += OnOriginCellValidating;
            _originColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_originColumn, StringLookup.bkk("", 58444));
            _originColumn.Name = StringLookup.bkk("", 58444);
            // 
            // publication date label and now button
            // 
            resources.ApplyResources(_pubDateLabel, StringLookup.bkk("", 63700));
            _pubDateLabel.Name = StringLookup.bkk("", 63700);
            resources.ApplyResources(_nowButton, StringLookup.bkk("", 59928));
            _nowButton.Name = StringLookup.bkk("", 59928);
            _toolTip.SetToolTip(_nowButton, resources.GetString(StringLookup.bkk("", 63154)));
            _nowButton.UseVisualStyleBackColor = true;
            _nowButton.Click += OnNowButtonClick;
            // 
            // edition label
            // 
            resources.ApplyResources(_editionLabel, StringLookup.bkk("", 62318));
            _editionLabel.Name = StringLookup.bkk("", 62318);
            // 
            // geospatial data presentation form
            // 
            resources.ApplyResources(_geoformLabel, StringLookup.bkk("", 61957));
            _geoformLabel.Name = StringLookup.bkk("", 61957);
            resources.ApplyResources(_geoformComboBox, StringLookup.bkk("", 63196));
            _geoformComboBox.AutoCompleteMode = AutoCompleteMode.Append;
            _geoformComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            _geoformComboBox.FormattingEnabled = true;
            _geoformComboBox.Items.AddRange(new object[]
            {
                resources.GetString(StringLookup.bkk("", 63514)),
                resources.GetString(StringLookup.bkk("", 60573)),
                resources.GetString(StringLookup.bkk("", 62701)),
                resources.GetString(StringLookup.bkk("", 57796)),
                resources.GetString(StringLookup.bkk("", 62717)),
                resources.GetString(StringLookup.bkk("", 59127)),
                resources.GetString(StringLookup.bkk("", 61397)),
                resources.GetString(StringLookup.bkk("", 62122)),
                resources.GetString(StringLookup.bkk("", 62981)),
                resources.GetString(StringLookup.bkk("", 61811)),
                resources.GetString(StringLookup.bkk("", 61044)),
                resources.GetString(StringLookup.bkk("", 60130)),
                resources.GetString(StringLookup.bkk("", 62570)),
                resources.GetString(StringLookup.bkk("", 57849)),
                resources.GetString(StringLookup.bkk("", 60997)),
                resources.GetString(StringLookup.bkk("", 58135)),
                resources.GetString(StringLookup.bkk("", 60781))
            });
            _geoformComboBox.Name = StringLookup.bkk("", 63196);
            _geoformComboBox.Sorted = true;
            // 
            // other citation details label
            // 
            resources.ApplyResources(_otherCitLabel, StringLookup.bkk("", 57955));
            _otherCitLabel.Name = StringLookup.bkk("", 57955);
            // 
            // series group
            // 
            resources.ApplyResources(_seriesGroupBox, StringLookup.bkk("", 61896));
            _seriesGroupBox.Controls.Add(_issueTextBox);
            _seriesGroupBox.Controls.Add(_seriesNameTextBox);
            _seriesGroupBox.Controls.Add(_issueLabel);
            _seriesGroupBox.Controls.Add(_seriesNameLabel);
            _seriesGroupBox.Name = StringLookup.bkk("", 61896);
            _seriesGroupBox.TabStop = false;
            resources.ApplyResources(_issueLabel, StringLookup.bkk("", 59282));
            _issueLabel.Name = StringLookup.bkk("", 59282);
            resources.ApplyResources(_seriesNameLabel, StringLookup.bkk("", 59624));
            _seriesNameLabel.Name = StringLookup.bkk("", 59624);
            // 
            // publication group
            // 
            resources.ApplyResources(_publicationGroupBox, StringLookup.bkk("", 61427));
            _publicationGroupBox.Controls.Add(_publisherTextBox);
            _publicationGroupBox.Controls.Add(_pubPlaceTextBox);
            _publicationGroupBox.Controls.Add(_publisherLabel);
            _publicationGroupBox.Controls.Add(_pubPlaceLabel);
            _publicationGroupBox.Name = StringLookup.bkk("", 61427);
            _publicationGroupBox.TabStop = false;
            resources.ApplyResources(_publisherLabel, StringLookup.bkk("", 63439));
            _publisherLabel.Name = StringLookup.bkk("", 63439);
            resources.ApplyResources(_pubPlaceLabel, StringLookup.bkk("", 58095));
            _pubPlaceLabel.Name = StringLookup.bkk("", 58095);
            // 
            // online links
            // 
            resources.ApplyResources(_onlinkLabel, StringLookup.bkk("", 63282));
            _onlinkLabel.Name = StringLookup.bkk("", 63282);
            resources.ApplyResources(_onlinkGrid, StringLookup.bkk("", 59704));
            _onlinkGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _onlinkGrid.Columns.AddRange(new DataGridViewColumn[] { _onlinkColumn });
            _onlinkGrid.Name = StringLookup.bkk("", 59704);
            _onlinkGrid.CellValidating += OnOnlinkCellValidating;
            _onlinkColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_onlinkColumn, StringLookup.bkk("", 62519));
            _onlinkColumn.Name = StringLookup.bkk("", 62519);
            // 
            // ftname label
            // 
            resources.ApplyResources(_ftnameLabel, StringLookup.bkk("", 61799));
            _ftnameLabel.Name = StringLookup.bkk("", 61799);
            // 
            // CitationInfoPanel
            // 
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_ftnameTextBox);
            Controls.Add(_ftnameLabel);
            Controls.Add(_onlinkGrid);
            Controls.Add(_onlinkLabel);
            Controls.Add(_publicationGroupBox);
            Controls.Add(_seriesGroupBox);
            Controls.Add(_otherCitTextBox);
            Controls.Add(_otherCitLabel);
            Controls.Add(_geoformComboBox);
            Controls.Add(_geoformLabel);
            Controls.Add(_editionTextBox);
            Controls.Add(_editionLabel);
            Controls.Add(_nowButton);
            Controls.Add(_pubDateTextBox);
            Controls.Add(_pubDateLabel);
            Controls.Add(_originGrid);
            Controls.Add(_originLabel);
            Controls.Add(_titleTextBox);
            Controls.Add(_titleLabel);
            Name = StringLookup.bkk("", 58827);
            ((ISupportInitialize)_errorProvider).EndInit();
            ((ISupportInitialize)_originGrid).EndInit();
            _seriesGroupBox.ResumeLayout(false);
            _seriesGroupBox.PerformLayout();
            _publicationGroupBox.ResumeLayout(false);
            _publicationGroupBox.PerformLayout();
            ((ISupportInitialize)_onlinkGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Container that owns the ErrorProvider and ToolTip so that Dispose can release them
        /// together.
        /// </summary>
        private IContainer _components;
        private TextBox _titleTextBox;
        private Label _titleLabel;
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Single-column list of origin strings; DisplayCitation rebuilds its rows and ReadCitation
        /// reads them back in row order.
        /// </summary>
        private DataGridView _originGrid;
        private DataGridViewTextBoxColumn _originColumn;
        private Label _originLabel;
        private Label _pubDateLabel;
        /// <summary>
        /// Masked box whose Text includes prompt and literal characters; this text is what
        /// ReadCitation parses as a date.
        /// </summary>
        private MaskedTextBox _pubDateTextBox;
        private Button _nowButton;
        private ToolTip _toolTip;
        private TextBox _editionTextBox;
        private Label _editionLabel;
        private ComboBox _geoformComboBox;
        private Label _geoformLabel;
        private TextBox _otherCitTextBox;
        private Label _otherCitLabel;
        private GroupBox _seriesGroupBox;
        private Label _issueLabel;
        private Label _seriesNameLabel;
        private TextBox _seriesNameTextBox;
        private TextBox _issueTextBox;
        private GroupBox _publicationGroupBox;
        private TextBox _publisherTextBox;
        private TextBox _pubPlaceTextBox;
        private Label _publisherLabel;
        private Label _pubPlaceLabel;
        private Label _onlinkLabel;
        private DataGridView _onlinkGrid;
        private DataGridViewTextBoxColumn _onlinkColumn;
        private TextBox _ftnameTextBox;
        private Label _ftnameLabel;
    }
}
