/*
 * A WinForms user control that shows attribute values in a DataGridView and delegates all data
 * work to an IAttributesPresenter, which can be assigned directly or created by reflection from a
 * type name. The grid asks for each cell through HandleCellValueNeeded, which gets column
 * metadata, combo-box items and display values from the presenter and adjusts cell format and
 * alignment to match. OnLoad hands the control to the presenter with SetGrid and refreshes the
 * selection, but only once a presenter exists. Toolbar captions and images are loaded in the
 * constructor, and a one-second timer repeatedly calls UpdateImportButton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Events;
using SoldeVik.AttributeInfo.Independent.Interfaces;
using SoldeVik.AttributeInfo.Independent.Models;
using SoldeVik.AttributeInfo.Independent.Properties;
using SoldeVik.AttributeInfo.Independent.Utils;
using SoldeVik.Load;
using SoldeVik.Utils.Forms;
using SoldeVik.IxdaVan.UI.Images;
using ToolResources = SoldeVik.IxdaVan.Tools.Properties.Resources;

namespace SoldeVik.AttributeInfo.Independent
{
    /// <summary>
    /// Control to display attribute values in table and manipulate with them.
    /// </summary>
    internal partial class AttributeGrid : UserControl
    {
        private const string CaptionCategory = "Custom";
        private const string DefaultPresenterName = "SoldeVik.AttributeInfo.Presenter.ArcPresenter";

        private IAttributesPresenter _attributesPresenter;
        private string _persistedAttributesPresenterName;
        private BusyScope _busyScope;
        private bool _suppressUpdates;
        private int _rowCount;
        private bool _showAllMode;
        private PictureBox _pictureBox;
        private System.Windows.Forms.Timer _flashTimer;
        private System.Windows.Forms.Timer _blinkTimer;
        private string _caption;
        private System.ComponentModel.IContainer components;
        internal CustomDgv grid;
        private Label statusLabel;
        private ToolStripButton moveFirstButton;
        private ToolStripButton movePreviousButton;
        private ToolStripButton moveUpButton;
        private ToolStripButton moveLastButton;
        private ToolStripSeparator navigatorSeparatorA;
        internal BindingNavigator navigator;
        internal ToolStripTextBox pageTextBox;
        private ToolStripButton checkButton;
        private ToolStripButton editModeButton;
        private PictureBox lockIcon;
        private ToolStrip contextStrip;
        private ToolStripDropDownButton menuButton;
        private ToolStripSeparator exportSeparator;
        private ToolStripDropDownButton importDropDown;
        private ToolStripSeparator toolbarSeparatorA;
        private ToolStripButton toolbarButtonA;
        private ToolStripButton pasteButton;
        private ToolStripButton toolbarButtonB;
        private ToolStripButton loadButton;
        private ToolStripButton clearButton;
        private ToolStripSeparator toolbarSeparatorB;
        private ToolStripButton undoButton;
        private ToolStripButton redoButton;
        private ToolStripButton toolbarButtonC;
        private ToolStripButton sortButton;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem fileItemNew;
        private ToolStripSeparator fileSeparator;
        private ToolStripMenuItem editItemCut;
        private ToolStripMenuItem editItemCopy;
        private ToolStripMenuItem fileCloseMenuItem;
        private ToolStripMenuItem viewItemRefresh;
        private ToolStripSeparator editMenuSeparatorA;
        private ToolStripMenuItem viewItemFilter;
        private ToolStripMenuItem viewItemSort;
        private ToolStripMenuItem editClearMenuItem;
        private ToolStripSeparator helpSeparator;
        private ToolStripMenuItem helpItemAbout;
        private ToolStripMenuItem viewRefreshMenuItem;
        private ToolStripSeparator viewMenuSeparatorA;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripMenuItem optionsItemSettings;
        private ToolStripSeparator optionsSeparator;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem helpAboutMenuItem;
        private ToolStripSeparator helpMenuSeparatorA;
        private ToolStripMenuItem rowMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem rowDeleteMenuItem;
        private ToolStripMenuItem exportItemText;
        private ToolStripMenuItem exportItemXml;
        private ToolStripMenuItem filterItemEnabled;
        private ToolStripSeparator filterSeparator;
        private ToolStripMenuItem filterItemClear;
        private ToolStripMenuItem toolsItemLog;
        private ToolStripMenuItem toolsItemClearLog;
        private ToolStripSeparator logSeparator;
        private ToolStripMenuItem logItemOpen;
        private ToolStripMenuItem menuItemA;
        private ToolStripSeparator menuSeparatorA;
        private ToolStripMenuItem menuItemB;
        private ToolStripSeparator printSeparator;
        private ToolStripButton printButton;
        private ToolStripSeparator stripSeparatorOne;
        private ToolStripButton stripButtonOne;
        private ToolStripButton stripButtonTwo;
        private ToolStripButton stripButtonThree;
        private ToolStripButton stripButtonFour;
        private ToolStripSeparator stripSeparatorTwo;
        private ToolStripButton stripButtonFive;
        private ToolStripButton stripButtonSix;
        private ToolStripButton stripButtonSeven;
        private ToolStripSeparator stripSeparatorThree;
        private ToolStripButton stripButtonEight;
        private ToolStripButton stripButtonNine;
        private ToolStripSeparator stripSeparatorFour;
        private ToolStripButton stripButtonTen;
        private ToolStripButton importButton;

        /// <summary>
        /// Sentinel object: a Subtype cell whose Tag is this exact instance is skipped when
        /// HandleCellValueNeeded refreshes combo-box items.
        /// </summary>
        private readonly object _lockObject = new object();
        private int _editingColumn = -1;
        private readonly Color _reinitedCellColor = Color.FromArgb(255, 255, 255, 180);
        private readonly Color _reinitedCellColorFlash = Color.FromArgb(255, 224, 224, 0);
        private int _lastAskedRow = -1;
        private int _lastAskedCol = -1;
        private Point _currentMouseOverRow = Point.Empty;
        private Bitmap _blinkImage = new Bitmap(1, 1);


        /// <summary>
        /// InitializeComponent must run first because the ReadOnly setter and the toolbar loaders
        /// touch the designer-created grid and buttons. Only the default presenter type name is
        /// stored here, so Presenter stays null and OnLoad does nothing until a presenter is
        /// assigned.
        /// </summary>
        internal AttributeGrid()
        {
            InitializeComponent();
            _busyScope = new BusyScope(this);
            ReadOnly = false;
            _persistedAttributesPresenterName = DefaultPresenterName;
            // Fires every 1000 ms on the UI thread and calls UpdateImportButton for as long as the
            // control lives.
            _blinkTimer = new System.Windows.Forms.Timer
                {Interval = 1000, Enabled = false};
            _blinkTimer.Tick += UpdateImportButton;
            _blinkTimer.Start();
            LoadToolbarImages();
            LoadToolbarCaptions();
        }

        /// <summary>
        /// Captions come from resource classes, so they follow the current UI culture that the
        /// resources resolve against.
        /// </summary>
        private void LoadToolbarCaptions()
        {
            stripButtonThree.Text = ToolResources.LocalizedText08;
            stripButtonNine.Text = ToolResources.LocalizedText41;
            stripButtonOne.Text = ToolResources.LocalizedText075;
            stripButtonSix.Text = ToolResources.ResourceString21;
            stripButtonTen.Text = BriteTra.Resources.Resource.EditWithExcelCmd_Caption;
            importButton.Text = BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Caption;
            stripButtonSeven.Text = ToolResources.LocalizedText288;
            stripButtonEight.Text = ToolResources.LocalizedString275;
            stripButtonFive.Text = ToolResources.ResourceString25;
            stripButtonTwo.Text = ToolResources.LocalizedText2911;
            stripButtonFour.Text = ToolResources.LocalizedText2513;
        }

        /// <summary>
        /// All image lookups share one try block, so the first lookup that throws stops every
        /// assignment after it, and those buttons are left without images.
        /// </summary>
        private void LoadToolbarImages()
        {
            try
            {
                stripButtonThree.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 59847));
                stripButtonNine.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 61550));
                stripButtonOne.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 61029));
                stripButtonSix.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 57394));
                stripButtonTen.Image = ImageManager.GetBitmap(ProResources.imgEditintoexcel);
                importButton.Image = ImageManager.GetBitmap(ProResources.imgImportedit);
                stripButtonSeven.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 63429));
                stripButtonEight.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 57559));
                stripButtonFive.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 57441));
                stripButtonTwo.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 58926));
                stripButtonFour.Image = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 63307));
            }
            catch (Exception)
            {
                // skip not critical   resources 
            }
        }

        #region Public Properties / Indexers / Methods / Operators

        #region Public Properties

        /// <summary>
        /// Caption displayed in title of attributes window.
        /// </summary>
        internal string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        ///<summary>
        /// Presenter of the attribute entities.
        ///</summary>
        [Browsable(false)]
        internal IAttributesPresenter Presenter
        {
            get { return _attributesPresenter; }
            // Keeps PresenterTypeName in step with the instance actually assigned; assigning null
            // stores an empty string rather than the default name.
            set
            {
                _attributesPresenter = value;
                _persistedAttributesPresenterName = _attributesPresenter != null
                                                        ? _attributesPresenter.GetType().FullName
                                                        : string.Empty;
            }
        }

        ///<summary>
        /// Type of the attributes presenter. See <see cref="IAttributesPresenter"/>. 
        /// Note: shouldn't be null. This presenter has to be set after instantiate the object.
        ///</summary>
        /// <exception cref="ApplicationException">Such type doesn't exist in currently loaded assembly, empty string or not a presenter.</exception>
        [Browsable(true)]
        [DefaultValue(DefaultPresenterName)]
        [Description("Choose type of presenter (IAttributesPresenter), which will handle table work with data. Must be fully qualified type name.")]
        [Category(CaptionCategory)]
        internal string PresenterTypeName
        {
            get { return _persistedAttributesPresenterName; }
            // The name is stored before it is checked, so after a failed assignment the getter
            // still returns the rejected name. Type.GetType resolves a plain full name only for
            // types in the calling assembly or the core library; types from other assemblies need
            // an assembly-qualified name.
            set
            {
                _persistedAttributesPresenterName = value;
                var type = Type.GetType(_persistedAttributesPresenterName);
                if (string.IsNullOrEmpty(_persistedAttributesPresenterName) || type == null)
                    throw new ApplicationException(Resources.ERR_WRONG_TYPE_OF_PRESENTER);
                // Activator.CreateInstance needs a public parameterless constructor, and the
                // as-cast gives null for a type that does not implement IAttributesPresenter,
                // which triggers the second exception.
                _attributesPresenter = Activator.CreateInstance(type) as IAttributesPresenter;
                if (_attributesPresenter == null)
                {
                    throw new ApplicationException(Resources.ERR_UNKNOWN_PRESENTER_TYPE);
                }
            }
        }

        ///<summary>
        /// Specify if user cannot edit values in attributes table.
        ///</summary>
        [Category(CaptionCategory)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Can user modify the table cells values.")]
        internal bool ReadOnly
        {
            get { return grid.ReadOnly; }
            // When true, adding and deleting rows are both turned off; when false, they follow
            // CanSortColumns and CanDeleteRows respectively.
            set
            {
                grid.AllowUserToAddRows = value ? false : CanSortColumns;
                grid.AllowUserToDeleteRows = value ? false : CanDeleteRows;

                grid.ReadOnly = value;
                // Each grid column takes the Readonly flag of the presenter header at the same
                // index, so the presenter must be set and must have at least as many headers as
                // the grid has columns.
                if (value == false)
                {
                    for (int i = 0; i < grid.Columns.Count; i++)
                        grid.Columns[i].ReadOnly = Presenter.ColumnHeaders[i].Readonly;
                }
            }
        }

        /// <summary>
        /// Height of the row template, which is the height given to new rows, not necessarily the
        /// current height of existing rows.
        /// </summary>
        private int RowHeight
        {
            get
            {
                return grid.RowTemplate.Height;
            }
        }

        #endregion


        #endregion


        #region Public Methods

        ///<summary>
        /// Binds the presenter to this control when it is loaded.
        ///</summary>
        ///<param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Without a presenter the control stays unbound; assigning one later does not rerun
            // this binding.
            if (_attributesPresenter == null)
                return;
            Presenter.SetGrid(true, this);
            // Copying to the clipboard always puts the column header text in front of the cell
            // values.
            grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            RefreshSelection(true);
            if (Presenter.ShowAll)
                SetShowAllMode(true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Virtual-mode CellValueNeeded handler: the grid calls it for every cell it draws, so it
        /// must stay cheap and must tolerate indexes the presenter does not know.
        /// </summary>
        private void HandleCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            int row = e.RowIndex;
            int col = e.ColumnIndex;
            bool isNewRow = grid.Rows[row].IsNewRow;
            // The placeholder new row has no presenter record, so it is left blank.
            if (isNewRow)
            {
                return;
            }

            // Guards against the grid and the presenter being out of step, for example while rows
            // are being reloaded; such cells get no value.
            if (row < 0 || row >= Presenter.Count || col < 0 || col >= Presenter.ColumnHeaders.Count)
            {
                return;
            }

            ColumnInfo column = Presenter.ColumnHeaders[col];

            // Only editable Subtype or Text columns may need their combo list rebuilt. Subtype
            // cells tagged with the lock sentinel are skipped, while Text columns are checked
            // every time.
            if (column.IsSubtypeOrText() && column.IsEditable)
            {
                if (column.ControlType != global::IxdaVan.FieldType2.Subtype || grid[col, row].Tag != _lockObject)
                {
                    // The current item list, if the cell is already a combo cell, is passed in so
                    // the presenter can compare it and decide what to do.
                    var cell = grid[col, row] as DataGridViewComboBoxCell;
                    var dataSource = (cell != null) ? cell.DataSource : null;
                    global::IxdaVan.RowAction action;
                    IList<ComboBoxItem> comboItems = null;
                    action = Presenter.GetComboItems(col, row, dataSource as IList<ComboBoxItem>, out comboItems);

                    if (action != global::IxdaVan.RowAction.None)
                    {
                        // ChangeCellType is posted to the message queue instead of being called
                        // directly, because the grid is still busy producing the value for this
                        // cell. IsCompleted stays false while the posted call has not yet run; in
                        // that case the cell is shown empty for now, and only a Refresh action
                        // goes on to fetch the real value.
                        if (
                            BeginInvoke(new global::IxdaVan.ComboBoxFillHandler(ChangeCellType),
                                        new object[] { comboItems, col, row, action }).IsCompleted == false)
                        {
                            e.Value = string.Empty;
                            if (action != global::IxdaVan.RowAction.Refresh)
                            {
                                return;
                            }
                        }
                    }
                }
            }
            // The row's current height is passed so the presenter can size what it returns, such
            // as an image, to fit the row.
            e.Value = Presenter.GetCellValue(col, row, grid.Rows[row].Height);
            if (e.Value != null)
            {
                // The image marker is shown as an empty cell unless the cell is being edited, in
                // which case the marker text is kept as the editing value.
                if (e.Value.Equals(Resources.LImageSign))
                {
                    if (grid[col, row].IsInEditMode == false)
                    {
                        e.Value = string.Empty;
                    }
                }
            }  
           
            // An OLE date in the range 0 to under 1 lies on the OLE base date (30 December 1899)
            // and so holds only a time of day. For example, 0.5 is noon on that date and is shown
            // with the long time pattern only, while any other date clears the format so the
            // default formatting applies.
            if (e.Value is DateTime)
            {
                var d = (DateTime)e.Value;
                double oaDate = d.ToOADate();
                DataGridViewCellStyle dstyle = grid[col, row].Style;
                dstyle.Format = (0.0 <= oaDate && oaDate < 1.0) ? CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern : (grid[col, row].Style.Format = string.Empty);
            }

            // The marker can only reach this check when the cell is in edit mode, since otherwise
            // it was already replaced with an empty string. Marker and DBNull cells are aligned
            // left and the handler returns here.
            if (e.Value != null && (e.Value.Equals(Resources.LImageSign) || Convert.IsDBNull(e.Value)))
            {
                grid[col, row].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                return;
            }
            // A cell that was aligned left for an earlier marker or DBNull value goes back to its
            // inherited alignment once it holds an ordinary value.
            if (grid[col, row].Style.Alignment == DataGridViewContentAlignment.MiddleLeft)
            {
                grid[col, row].Style.Alignment = DataGridViewContentAlignment.NotSet;
            }
        }
        
        #endregion
    }
}
