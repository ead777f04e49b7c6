/*
 * Lets the user rename many ArcGIS datasets in one pass by building a mask from variable tokens,
 * counter settings, find and replace text and a case option, and by gathering datasets from a
 * catalog browse dialog or by drag and drop. The constructor binds the combo boxes to the option
 * arrays and stores each variable's formatted token in a control's Tag. OnLoad applies defaults,
 * inserts the default name token into the mask and only then subscribes HandleFormClosing to the
 * option controls' change events. Browsed objects go through LayerDatasetResolver into
 * AddDatasets, and the layout is loaded in the constructor and saved on close under one key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;
using BriteTra.Executors;

namespace BriteTra.UI.Dialogs
{
    internal partial class MultiRenamingForm : CommandDialogBase
    {
        public const string FormName = "MultiRenamingForm";
        private const string LayersGroupName = "ESRI Layers";
        private const string NamesGroupName = "ESRI Names";
        private const string ErrorSuffix = "_error";
        private const string InfoSuffix = "_info";
        private const string WarningSuffix = "_warning";
        /// <summary>
        /// Each pair holds a case setting and its localized label. Bound with DisplayMember "Value"
        /// and ValueMember "Key", the combo box shows the label while SelectedValue returns the
        /// enum, which CaseOption casts back.
        /// </summary>
        private readonly KeyValuePair<Executors.MaskSettings.CaseSettings, string>[] caseOptions =
            {
                new KeyValuePair<Executors.MaskSettings.CaseSettings, string>(
                    Executors.MaskSettings.CaseSettings.Unchanged, Resources.Resource.MultiRenamingForm_CaseUnchanged),
                new KeyValuePair<Executors.MaskSettings.CaseSettings, string>(
                    Executors.MaskSettings.CaseSettings.AllLowercase, Resources.Resource.MultiRenamingForm_AllLowercase),
                new KeyValuePair<Executors.MaskSettings.CaseSettings, string>(
                    Executors.MaskSettings.CaseSettings.AllUppercase, Resources.Resource.MultiRenamingForm_AllUppercase),
                new KeyValuePair<Executors.MaskSettings.CaseSettings, string>(Executors.MaskSettings.CaseSettings.FirstLetterUppercase,
                                                            Resources.Resource.MultiRenamingForm_FirstLetterUppercase)
            };
        /// <summary>
        /// Bound the same way as caseOptions. Workspace is listed first, so it is what index 0
        /// selects.
        /// </summary>
        private readonly KeyValuePair<Executors.MaskSettings.SequenceType, string>[] sequenceOptions =
            {
                new KeyValuePair<Executors.MaskSettings.SequenceType, string>(Executors.MaskSettings.SequenceType.Workspace,
                                                            Resources.Resource.MultiRenamingForm_SequenceWorkspace),
                new KeyValuePair<Executors.MaskSettings.SequenceType, string>(Executors.MaskSettings.SequenceType.All,
                                                            Resources.Resource.MultiRenamingForm_SequenceAll)
            };
        private readonly RenamingGroupCollection datasets = new RenamingGroupCollection();
        private bool hasUnsavedChanges;
        /// <summary>
        /// ArcMap application handed to the constructor. It is assigned once and never replaced.
        /// </summary>
        private readonly IApplication application;
        private IContainer components;
        private Button okButton;
        private TableLayoutPanel topLayoutPanel;
        private GroupBox topGroupBox;
        private TableLayoutPanel topButtonsPanel;
        private Button addButton;
        private Button defaultDateTimeButton;
        private Button optionsButton;
        private Button nameRangeButton;
        private Button defaultMaskButton;
        private Button counterButton;
        private Button clearButton;
        private Button browseButton;
        private TextBox maskTextBox;
        private GroupBox counterGroupBox;
        private TableLayoutPanel counterLayoutPanel;
        private Label sequenceLabel;
        private ComboBox sequenceComboBox;
        private Label startLabel;
        private Label stepLabel;
        private ComboBox stepComboBox;
        private NumericUpDown startNumeric;
        private NumericUpDown paddingNumeric;
        private Label paddingLabel;
        private GroupBox searchGroupBox;
        private TableLayoutPanel searchLayoutPanel;
        private TextBox replaceTextBox;
        private Label replaceLabel;
        private TextBox findTextBox;
        private Label findLabel;
        private GroupBox caseGroupBox;
        private ComboBox caseComboBox;
        private GroupBox datasetsGroupBox;
        private Button addDataButton;
        private ListView datasetList;
        private ColumnHeader nameColumnHeader;
        private ColumnHeader pathColumnHeader;
        private ColumnHeader typeColumnHeader;
        private ColumnHeader sizeColumnHeader;
        private Button removeButton;
        private OpenFileDialog openFileDialog;
        private ImageList iconImageList;
        private SaveFileDialog saveFileDialog;
        private ContextMenuStrip datasetsContextMenu;
        private ToolStripMenuItem layerNameMenuItem;
        private ToolStripMenuItem geometryTypeMenuItem;
        private ToolStripMenuItem spatialReferenceMenuItem;
        private ToolStripMenuItem spatialNameMenuItem;
        private ToolStripMenuItem spatialAbbreviationMenuItem;
        private ToolStripMenuItem spatialAliasMenuItem;
        private ToolStripMenuItem datumMenuItem;
        private ToolStripMenuItem datumNameMenuItem;
        private ToolStripMenuItem datumAbbreviationMenuItem;
        private ToolStripMenuItem datumAliasMenuItem;
        private ToolStripMenuItem unitMenuItem;
        private ToolStripMenuItem unitNameMenuItem;
        private ToolStripMenuItem unitAbbreviationMenuItem;
        private ToolStripMenuItem unitAliasMenuItem;
        private ToolStripMenuItem statisticsMenuItem;
        private ToolStripMenuItem statisticsCountMenuItem;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem searchMenuItem;
        private ContextMenuStrip searchMenu;
        private SearchToolStripTextBox findSearchTextBox;
        private SearchToolStripTextBox replaceSearchTextBox;
        /// <summary>
        /// Its interval is set to 500 ms in the constructor, and it is switched off in OnClosed
        /// before the base close logic runs.
        /// </summary>
        private Timer refreshTimer;
        private ContextMenuStrip addMenu;
        private ToolStripMenuItem currentDateMenuItem;
        private ToolStripMenuItem currentTimeMenuItem;
        private ToolStripMenuItem creationDateMenuItem;
        private ToolStripMenuItem creationTimeMenuItem;
        private TableLayoutPanel footerLayoutPanel;
        private Button helpButton;
        private ToolStripMenuItem geodatabaseMenuItem;

        /// <summary>
        /// InitializeComponent must run first, because the saved layout is applied to the controls
        /// it creates. The same "MultiRenamingForm_Layout" key is used again in OnClosed to save
        /// the layout.
        /// </summary>
        public MultiRenamingForm(IApplication appArcMap)
        {
            InitializeComponent();
            GuiSettingsManager.LoadSettings("MultiRenamingForm_Layout", this);

            // A failure here is only logged, so the dialog still opens, just without the flicker
            // setting.
            try
            {
                StyleHelper.DisableFlicker(datasetList);
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            datasetList.ListViewItemSorter = new ColumnSorter();
            application = appArcMap;

            // DisplayMember and ValueMember are set before DataSource, so the binding shows
            // "Value" and returns "Key" from the moment the list is attached.
            caseComboBox.DisplayMember = "Value";
            caseComboBox.ValueMember = "Key";
            caseComboBox.DataSource = caseOptions;

            sequenceComboBox.DisplayMember = "Value";
            sequenceComboBox.ValueMember = "Key";
            sequenceComboBox.DataSource = sequenceOptions;

            // Each Tag holds the formatted token for one mask variable. A handler that inserts
            // tokens can then read the text from the sender's Tag instead of mapping controls to
            // variables.
            defaultMaskButton.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.Name);
            nameRangeButton.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.NameRange);
            defaultDateTimeButton.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.DefaultDateTime);
            counterButton.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.Counter);
            layerNameMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.LayerName);
            geometryTypeMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.GeometryType);
            geodatabaseMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.GeodatabaseName);
            spatialNameMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.SpatialReferenceName);
            spatialAbbreviationMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.SpatialReferenceAbbreviation);
            spatialAliasMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.SpatialReferenceAlias);
            datumNameMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.DatumName);
            datumAbbreviationMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.DatumAbbreviation);
            datumAliasMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.DatumAlias);
            unitNameMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.UnitName);
            unitAbbreviationMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.UnitAbbreviation);
            unitAliasMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.UnitAlias);
            statisticsCountMenuItem.Tag = MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.StatisticsFieldsCount);

            // The date submenus are filled from variableNames and the time submenus from
            // alternateVariableNames, for both creation and current values.
            AddVariableMenuItems(creationDateMenuItem, MaskFormatter.MaskVariable.CreationDate, MaskFormatter.variableNames);
            AddVariableMenuItems(creationTimeMenuItem, MaskFormatter.MaskVariable.CreationTime, MaskFormatter.alternateVariableNames);
            AddVariableMenuItems(currentDateMenuItem, MaskFormatter.MaskVariable.CurrentDate, MaskFormatter.variableNames);
            AddVariableMenuItems(currentTimeMenuItem, MaskFormatter.MaskVariable.CurrentTime, MaskFormatter.alternateVariableNames);
            refreshTimer.Interval = 500;
        }

        public override int HelpId
        {
            get { return 16658; }
        }

        /// <summary>
        /// Key under which this dialog's usage is counted in AddDataClick and released in
        /// OnFormClosed.
        /// </summary>
        protected override string StatisticsName
        {
            get { return "Multi Renaming"; }
        }

        /// <summary>
        /// Plain pass-through to the text box, with no validation or trimming.
        /// </summary>
        internal string MaskText
        {
            get { return maskTextBox.Text; }
            set { maskTextBox.Text = value; }
        }

        /// <summary>
        /// Each get builds a fresh settings object from the controls, so callers receive a snapshot
        /// that later edits in the dialog don't change.
        /// </summary>
        internal Executors.MaskSettings.CounterSettings CounterOptions
        {
            get
            {
                // When the sequence combo has no selection, Sequence falls back to Workspace.
                // Convert.ToInt32 of a null SelectedItem yields 0, so Padding is 0 while the step
                // combo has nothing selected.
                var settings = new Executors.MaskSettings.CounterSettings
                    {
                        Start = Convert.ToInt32(startNumeric.Value),
                        Increment = Convert.ToInt32(paddingNumeric.Value),
                        Sequence =
                            (Executors.MaskSettings.SequenceType)
                            (sequenceComboBox.SelectedValue ?? Executors.MaskSettings.SequenceType.Workspace),
                        Padding = Convert.ToInt32(stepComboBox.SelectedItem),
                    };
                return settings;
            }
            // NumericUpDown.Value throws ArgumentOutOfRangeException when the value lies outside
            // the control's Minimum and Maximum, so out-of-range Start or Increment values fail
            // here.
            set
            {
                startNumeric.Value = value.Start;
                paddingNumeric.Value = value.Increment;
                stepComboBox.SelectedItem = value.Padding;
                sequenceComboBox.SelectedValue = value.Sequence;
            }
        }

        /// <summary>
        /// Like CounterOptions, this returns a new snapshot of both text boxes on every read.
        /// </summary>
        internal Executors.MaskSettings.SearcherSettings SearchOptions
        {
            get
            {
                return new Executors.MaskSettings.SearcherSettings {FindText = findTextBox.Text, ReplaceText = replaceTextBox.Text};
            }
            set
            {
                findTextBox.Text = value.FindText;
                replaceTextBox.Text = value.ReplaceText;
            }
        }

        /// <summary>
        /// Null SelectedValue, for example before the data source is bound, is reported as
        /// Unchanged rather than throwing on the cast.
        /// </summary>
        internal Executors.MaskSettings.CaseSettings CaseOption
        {
            get
            {
                return caseComboBox.SelectedValue != null
                           ? (Executors.MaskSettings.CaseSettings) caseComboBox.SelectedValue
                           : Executors.MaskSettings.CaseSettings.Unchanged;
            }
            set { caseComboBox.SelectedValue = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Defaults are set before the handlers below are attached, so these assignments don't
            // trigger them.
            stepComboBox.SelectedIndex = 0;
            CaseOption = Executors.MaskSettings.CaseSettings.Unchanged;
            // The default mask holds the Name token, and the caret is moved past it so that typed
            // text or inserted tokens follow it.
            InsertMaskText(defaultMaskButton.Tag.ToString());
            maskTextBox.SelectionStart = maskTextBox.TextLength;
            // Every mask, counter, find, replace and case edit is routed to the same handler.
            maskTextBox.TextChanged += HandleFormClosing;
            sequenceComboBox.SelectedIndexChanged += HandleFormClosing;
            stepComboBox.SelectedIndexChanged += HandleFormClosing;
            startNumeric.ValueChanged += HandleFormClosing;
            paddingNumeric.ValueChanged += HandleFormClosing;
            replaceTextBox.TextChanged += HandleFormClosing;
            findTextBox.TextChanged += HandleFormClosing;
            caseComboBox.SelectedIndexChanged += HandleFormClosing;
            datasetList.ItemChecked += UpdateAfterItemChecked;
            // Runs the handler once by hand, with defaultMaskButton as the sender, so the dialog
            // reflects the initial state even though no change event has fired.
            HandleFormClosing(defaultMaskButton, EventArgs.Empty);
            // Only enables the button when something is already checked. Otherwise the button
            // keeps its designer state until UpdateAfterItemChecked runs.
            if (datasetList.CheckedItems.Count > 0) addDataButton.Enabled = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stopping the timer first prevents a tick from reaching the form while it is being
            // torn down.
            refreshTimer.Enabled = false;
            base.OnClosed(e);
            GuiSettingsManager.SaveSettings("MultiRenamingForm_Layout", this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Releases the counters recorded under StatisticsName once the form has fully closed,
            // passing an empty property-type array.
            StatisticsRegistry.ReleaseProperties(StatisticsName, false, new StatisticsPropertyType[0]);
        }

        /// <summary>
        /// Adds the datasets chosen in the catalog dialog. Objects that fail are counted rather
        /// than aborting the batch, and the count decides which message appears.
        /// </summary>
        private void AddDataClick(object sender, EventArgs e)
        {
            var iObjects = new List<RenamingDataset>();
            int invalidObjectsCount = 0;

            // Multiselect lets one confirmation return several catalog objects, and all of them
            // are processed in the loop below.
            var dialog = new GxDialogProvider
            {
                ButtonText = Resources.Resource.MultiRenamingForm_AddDataButton,
                Multiselect = true,
                Title = Resources.Resource.MultiRenamingForm_AddDataTitle
            };
            // The default filters are cleared first, so the dialog offers only the dataset, layer,
            // raster, feature class, table and shapefile filters added here.
            dialog.Filters.RemoveAllFilters();
            dialog.Filters.AddFilter(new GxFilterDatasetsAndLayersClass(), false);
            dialog.Filters.AddFilter(new GxFilterDatasetsClass(), false);
            dialog.Filters.AddFilter(new GxFilterLayersClass(), false);
            dialog.Filters.AddFilter(new GxFilterRasterDatasetsClass(), false);
            dialog.Filters.AddFilter(new GxFilterPointFeatureClassesClass(), false);
            dialog.Filters.AddFilter(new GxFilterPolygonFeatureClassesClass(), false);
            dialog.Filters.AddFilter(new GxFilterPolylineFeatureClassesClass(), false);
            dialog.Filters.AddFilter(new GxFilterTablesClass(), false);
            dialog.Filters.AddFilter(new ShapefileFilter(), false);
            IEnumGxObject selection;
            IGxCatalog catalog;
            // Work proceeds only when the dialog returns true and a selection enumerator exists,
            // so a cancelled dialog changes nothing.
            bool result = dialog.ShowOpenDialog(this, out catalog, out selection);

            if (result && selection != null)
            {
                // One AddByButton is counted per confirmed dialog, not per dataset, and this
                // happens before any object is checked.
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.AddByButton, 1);

                try
                {
                    // The finally block below restores the cursor even when resolving or adding
                    // throws.
                    Cursor = Cursors.WaitCursor;

                    iObjects = new List<RenamingDataset>();

                    // An invalid object, or one whose resolution throws, is counted and skipped,
                    // and the loop moves on. A valid object may yield several datasets, or none,
                    // through the resolver.
                    foreach (IGxObject gxObject in Localization2.EnumExtensionMethods.AsEnumerable(selection))
                    {
                        try
                        {
                            if (!gxObject.IsValid)
                            {
                                invalidObjectsCount++;

                                continue;
                            }

                            iObjects.AddRange(LayerDatasetResolver.DatasetsFromGxObject(gxObject));
                        }
                        catch (Exception ex)
                        {
                            invalidObjectsCount++;
                            Logger.Error(ex, "Failed to add dataset '{0}' to Mulit Renaming catalog", gxObject.Name);
                        }
                    }

                    // Example: with three objects selected, one invalid and two resolving to
                    // datasets, AddDatasets receives the two results and the info message follows.
                    // If all three are invalid, the list stays empty, only the error box appears
                    // and nothing is added.
                    if (iObjects.Count == 0)
                    {
                        MessageBox.Show(this,
                                        Resources.Resource.MultiRenaming_AddDatasetsError,
                                        Resources.Resource.IxdaVanName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    }
                    else
                    {
                        AddDatasets(iObjects);
                        if (invalidObjectsCount > 0)
                            MessageBox.Show(this,
                                            Resources.Resource.MultiRenaming_AddSomeInvalidDatasetsInfo,
                                            Resources.Resource.IxdaVanName,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures outside the per-object handling, such as enumerating the
                    // selection or AddDatasets itself, and reports them with the same error
                    // message as an empty result.
                    Logger.Error(ex, "Failed to add datasets to Mulit Renaming catalog");
                    MessageBox.Show(this,
                                    Resources.Resource.MultiRenaming_AddDatasetsError,
                                    Resources.Resource.IxdaVanName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Accepts a drag as a copy with scrolling when either format is present. The format
        /// strings match the LayersGroupName and NamesGroupName values, and any other data is
        /// refused with None.
        /// </summary>
        private void HandleDragEnter(object sender, DragEventArgs e)
        {
            bool dataAvailable = e.Data.GetDataPresent("ESRI Layers");
            if (dataAvailable || e.Data.GetDataPresent("ESRI Names"))
            {
                e.Effect = DragDropEffects.Copy | DragDropEffects.Scroll;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
    }
}
