/*
 * Holds the state of a dataset or document search and the dialog controls that show it, and
 * exports the grouped results of one list view to a file. The constructor builds the designer
 * controls, records the file and folder dialogs' starting values, and attaches a case-insensitive
 * sorter and a helper object to each result list. The isSearching flag and the currentSearchRun
 * object together decide which buttons are enabled, through UpdateControlStates and
 * UpdateExportState. OnLoad creates a LicenseChecker bound to the UI synchronization context, and
 * destroying the window handle stops any running search. Export writes an XSLT-transformed XML
 * file when the chosen name has the XML extension and a CSV file otherwise.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using ESRI.ArcGIS.Framework;
using Microsoft.WindowsAPI.CodePack;
using IxdaVan;
using BriteTra.Executors;
using BriteTra.Resources;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.IxdaVan.Utilities;

namespace BriteTra.UI.Dialogs
{
  internal partial class FindDatasetsAndDocumentsForm: CommandDialogBase, IGuiSettings
  {
    #region Constants

    public const string FormSettingsKey = "FindDatasetsAndDocumentsForm";

    private const string EsriLayersCategory = "ESRI Layers";
    private const string EsriNamesCategory = "ESRI Names";

    private const string InputDatasetNameColumnWidth = "InputDatasetNameColumnWidth";
    private const string InputDatasetTypeColumnWidth = "InputDatasetTypeColumnWidth";
    private const string InputDatasetPathColumnWidth = "InputDatasetPathColumnWidth";
    private const string InputFolderPathColumnWidth = "InputFolderPathColumnWidth";
    private const string InputDocumentFileNameColumnWidth = "InputDocumentFileNameColumnWidth";
    private const string OpenDocumentFileFilterIndex = "OpenDocumentFileFilterIndex";
    private const string OpenDocumentFileLastFolder = "OpenDocumentFileLastFolder";
    private const string FolderBrowserDialogLastFolder = "FolderBrowserDialogLastFolder";
    #endregion

    #region State

    /// <summary>
    /// Read through IsSearching and by both update methods; it enables or disables browsing, tab
    /// switching, OK and export.
    /// </summary>
    private bool isSearching;
    private SearchingMode currentSearchMode;

    private Thread searchThread;
    private int processedCount;
    private LicenseChecker runOptions;
    private FilePanel documentsListTag;
    private AddActionBase itemPanel;
    private DatasetsListTag datasetsListTag;
    private DatasetDocumentService currentSearchRun;
    /// <summary>
    /// These three are set once in the constructor from the designer-configured open-file and
    /// folder dialogs.
    /// </summary>
    private int filterIndex;
    private string filterText;
    private string lastFolderPath;
    /// <summary>
    /// Backing delegate for ResultsChanged; it is only replaced through the compare-and-swap loops
    /// below, so it is never locked.
    /// </summary>
    private EventHandler<ProgressEventArgs> resultsChangedHandler;
    private IApplication application;
    #endregion

    #region Designer State

    private IContainer components;
    private ListView layersListView;
    private Button browseButton;
    private FolderBrowserDialog folderBrowser;
    private ProgressBar progressBar;
    private OpenFileDialog openFileDialog;
    private Button browseFileButton;
    private TabControl searchTabs;
    private TabPage datasetsTab;
    private TabPage documentsTab;
    private Label statusLabel;
    private Button runButton;
    private ListView documentResultsView;
    private ColumnHeader documentFileColumn;
    private Button cancelButton;
    private Button clearButton;
    private SplitContainer resultsSplitter;
    private Button exportDocumentsButton;
    private ListView foldersListView;
    private Button exportDatasetsButton;
    private ColumnHeader datasetPathColumn;
    private Button openResultButton;
    private ListView datasetsListView;
    private ColumnHeader folderPathColumn;
    private ContextMenuStrip resultsContextMenu;
    private ToolStripMenuItem copyMenuItem;
    private ToolStripMenuItem addToMapMenuItem;
    private ToolStripSeparator separator1;
    private ToolStripMenuItem openMenuItem;
    private ToolStripMenuItem showInExplorerMenuItem;
    private ToolStripMenuItem removeMenuItem;
    private ToolStripMenuItem locateMenuItem;
    private ToolStripMenuItem propertiesMenuItem;
    private ToolStripSeparator separator2;
    private ToolStripMenuItem exportMenuItem;
    private ToolStripSeparator separator3;
    private ColumnHeader dateColumn;
    private ColumnHeader pathColumn;
    private ContextMenuStrip folderContextMenu;
    private ToolStripMenuItem addMenuItem;
    private ToolStripMenuItem folderCopyMenuItem;
    private ToolStripSeparator separator4;
    private ToolStripMenuItem folderRemoveMenuItem;
    private ToolStripMenuItem folderExportMenuItem;
    private ToolStripMenuItem folderMenuItem;
    private ToolTip toolTip;
    private Button exportButton;
    private SaveFileDialog saveFileDialog;
    #endregion

    #region Events

    public event EventHandler<ProgressEventArgs> ResultsChanged
    {
      add
      {
        // Lock-free subscribe: combine onto the snapshot and publish it only if no other thread
        // changed the field in the meantime. If CompareExchange returns something other than the
        // snapshot, the loop retries with that newer value, so no concurrent subscription is lost.
        EventHandler<ProgressEventArgs> current = resultsChangedHandler;
        EventHandler<ProgressEventArgs> previous;

        do
        {
          previous = current;
          EventHandler<ProgressEventArgs> combined = (EventHandler<ProgressEventArgs>) Delegate.Combine(previous, value);
          current = Interlocked.CompareExchange(ref resultsChangedHandler, combined, previous);
        }
        while(current != previous);
      }

      remove
      {
        // Same compare-and-swap retry as in add, but with Delegate.Remove; removing a handler that
        // was never added leaves the list unchanged and the loop ends after one pass.
        EventHandler<ProgressEventArgs> current = resultsChangedHandler;
        EventHandler<ProgressEventArgs> previous;

        do
        {
          previous = current;
          EventHandler<ProgressEventArgs> removed = (EventHandler<ProgressEventArgs>) Delegate.Remove(previous, value);
          current = Interlocked.CompareExchange(ref resultsChangedHandler, removed, previous);
        }
        while(current != previous);
      }
    }
    #endregion

    #region Constructor

    public FindDatasetsAndDocumentsForm()
    {
      // Must run first, because every control and dialog read below is created here.
      InitializeComponent();

      filterIndex = openFileDialog.FilterIndex;
      filterText = openFileDialog.InitialDirectory;
      lastFolderPath = folderBrowser.SelectedPath;

      StyleHelper.DisableFlicker(layersListView);
      StyleHelper.DisableFlicker(documentResultsView);
      StyleHelper.DisableFlicker(datasetsListView);
      StyleHelper.DisableFlicker(foldersListView);

      // Each result list sorts with ordinal, case-insensitive string comparison, so "b.mxd" and
      // "B.MXD" compare equal and culture does not affect the order.
      documentResultsView.ListViewItemSorter = new ListViewItemComparer { StringComparer = StringComparer.OrdinalIgnoreCase };
      datasetsListView.ListViewItemSorter = new ListViewItemComparer { StringComparer = StringComparer.OrdinalIgnoreCase };
      foldersListView.ListViewItemSorter = new ListViewItemComparer { StringComparer = StringComparer.OrdinalIgnoreCase };

      // Each list view's Tag holds its helper object, which gets a reference back to this form; a
      // field keeps each helper as well, so it can be used without casting the Tag.
      documentResultsView.Tag = documentsListTag = new FilePanel(this);
      foldersListView.Tag = datasetsListTag = new DatasetsListTag(this);
      datasetsListView.Tag = itemPanel = new AddDatasetsByButtonCommand(this);

      // With isSearching false and no run yet, this leaves browse, tabs and OK enabled and both
      // the open-result and export buttons disabled.
      UpdateControlStates();
      UpdateExportState();
    }
    #endregion

    public override int HelpId
    {
      get
      {
        // Fixed help topic identifier for this dialog.
        return 16653;
      }
    }

    protected override string StatisticsName 
    {
      get { return StatisticsNames.FindDatasetsAndDocumentsForm; }
    }

    #region Members

    public bool IsSearching { get { return isSearching; } }

    public SearchingMode SearchMode
    {
      // Derived from the selected tab. It is None when neither the documents tab nor the datasets
      // tab is selected.
      get
      {
        if(searchTabs.SelectedTab == documentsTab)
          return SearchingMode.Documents;

        if(searchTabs.SelectedTab == datasetsTab)
          return SearchingMode.Datasets;

        return SearchingMode.None;
      }

      set
      {
        // Only values outside the enum throw. None is a defined member, so it passes this check
        // but selects no tab and leaves the current one as it is.
        if(!Enum.IsDefined(typeof(SearchingMode), value))
          throw new InvalidEnumArgumentException("value", (int) value, typeof(SearchingMode));

        if(value == SearchingMode.Documents)
          searchTabs.SelectedTab = documentsTab;
        else if(value == SearchingMode.Datasets)
          searchTabs.SelectedTab = datasetsTab;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IApplication Application
    {
      get { return application; }
      set { application = value; }
    }
    #endregion

    #region Overriden Members

    protected override void OnLoad(EventArgs e)
    {
      // Captures whatever SynchronizationContext is current on the thread that loads the form, so
      // that the checker can post back to that thread.
      runOptions = new LicenseChecker(SynchronizationContext.Current);

      // The size grip appears only for the two resizable border styles; fixed styles keep their
      // default grip setting.
      if(FormBorderStyle == FormBorderStyle.SizableToolWindow || FormBorderStyle == FormBorderStyle.Sizable)
        SizeGripStyle = SizeGripStyle.Show;

      base.OnLoad(e);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);

      // Runs after base closing has finished, so the statistics for this dialog's name are
      // released last.
      StatisticsRegistry.ReleaseProperties(StatisticsName, false, new StatisticsPropertyType[0]);
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      // A handle can be destroyed and recreated while the form stays alive; stopping only on real
      // destruction keeps a running search going through such a recreation.
      if(!RecreatingHandle)
        StopSearch(false);

      base.OnHandleDestroyed(e);
    }

    public override void OkClick(CancelEventArgs args)
    {
      base.OkClick(args);

      // Cancelling keeps the dialog open after OK, so OK acts as "clear results" rather than
      // closing the form.
      args.Cancel = true;
      ClearResults();
    }
    #endregion

    #region EventHandlers

    private void ExportResults(object sender, EventArgs e)
    {
      // Export does nothing when there is no search run or the user cancels the save dialog.
      if(currentSearchRun == null || saveFileDialog.ShowDialog(this) != DialogResult.OK)
        return;

      string path = saveFileDialog.FileName;

      try
      {
        // The file's extension alone picks the format: the XML extension gives an XSLT-transformed
        // document, and any other extension gives CSV.
        bool xmlExtension = FileExtensions.Equals(Path.GetExtension(path), Resource.XmlFileExtension);

        if(xmlExtension)
        {
          var columnHeaderCollection = layersListView.Columns;

          // Intermediate XML: a root carrying the form's caption, a Columns element with one
          // Column per header, then one Group element per list group added below.
          var xmlDocument = new XDocument(
            new XDeclaration(Resource.Xml_Version, Encoding.UTF8.WebName, null),
            new XElement(Resource.DocumentResults_Element,
              new XAttribute(Resource.Text_Attribute, Text),

              new XElement(Resource.Columns_Element, columnHeaderCollection.OfType<ColumnHeader>().Select(c => new XElement(Resource.Column_Element, new XAttribute(Resource.Text_Attribute, c.Text))))
            )
          );

          XElement root = xmlDocument.Root;

          for(int i = 0; i < layersListView.Groups.Count; ++i)
          {
            ListViewGroup group = layersListView.Groups[i];

            // Each group becomes a Group element with its header as an attribute, holding one Item
            // per row and one SubItem per cell text.
            root.Add(new XElement(Resource.Group_Element, new XAttribute(Resource.Header_Attribute, group.Header),
              group.Items.Cast<ListViewItem>().Select(item =>
                new XElement(Resource.Item_Element, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(si =>
                  new XElement(Resource.SubItem_Element, si.Text))))));
          }

          XslCompiledTransform xslCompiledTransform = new XslCompiledTransform();

          // The stylesheet text is compiled from a resource string on every export, and its output
          // is what reaches the chosen file, not the intermediate XML.
          using(StringReader stringReader = new StringReader(Resource.FindDocumentsAndDatasetsResults))
          using(XmlTextReader xmlTextReader = new XmlTextReader(stringReader))
            xslCompiledTransform.Load(xmlTextReader);

          using(XmlTextWriter xmlTextWriter = new XmlTextWriter(path, Encoding.UTF8))
          {
            xslCompiledTransform.Transform(xmlDocument.CreateNavigator(), xmlTextWriter);
            xmlTextWriter.Close();
          }
        }
        else
        {
          using(StreamWriter streamWriter = new StreamWriter(path, false, Encoding.UTF8, 1024))
          {
            // One slot more than there are columns: slot 0 holds the group header and slots 1
            // onward hold the cell texts. With 3 columns the header row is [label, c1, c2, c3] and
            // each item row is [group header, s0, s1, s2].
            string[] values = new string[layersListView.Columns.Count + 1];

            // The label for the first header cell depends on the current tab; in None mode slot 0
            // stays null.
            if(SearchMode == SearchingMode.Datasets)
              values[0] = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_FileName;
            else if(SearchMode == SearchingMode.Documents)
              values[0] = Resource.FindDatasetsAndDocumentsForm_DatasetResultColumn_Path;

            for(int i = 0; i < layersListView.Columns.Count; ++i)
              values[i + 1] = layersListView.Columns[i].Text;

            streamWriter.WriteLine(ExportAttributesToCsvFileExecutor.JoinValues(values, false));

            // Rows are written group by group, in group order, and each row repeats its group's
            // header in the first field.
            for(int i = 0; i < layersListView.Groups.Count; ++i)
            {
              ListViewGroup group = layersListView.Groups[i];
              values[0] = group.Header;

              for(int j = 0; j < group.Items.Count; ++j)
              {
                ListViewItem.ListViewSubItemCollection subItems = group.Items[j].SubItems;

                for(int k = 0; k < subItems.Count; ++k)
                  values[k + 1] = subItems[k].Text;

                streamWriter.WriteLine(ExportAttributesToCsvFileExecutor.JoinValues(values, false));
              }
            }

            streamWriter.Close();
          }
        }
      }
      catch(Exception exc)
      {
        // Any failure while building or writing the file is logged with the target path and shown
        // to the user, and it is not rethrown.
        Logger.Error(exc, "Exception raised trying to export search results to file {0}", path);
        MessageBox.Show(this, exc.Message, Resource.FindDatasetsAndDocumentsForm_ErrorExportingResults_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    #endregion

    #region Private Members

    private void ShowProgress()
    {
      // Shows the in-form bar and sets the taskbar button to indeterminate, using this window's
      // handle.
      progressBar.Show();
      Windows7Taskbar.SetProgressState(this.Handle, TaskbarProgressBarState.Indeterminate);
    }

    private void HideProgress()
    {
      // Hides the bar and clears the taskbar progress, undoing ShowProgress.
      progressBar.Hide();
      Windows7Taskbar.SetProgressState(this.Handle, TaskbarProgressBarState.NoProgress);
    }

    private void UpdateControlStates()
    {
      // Every control here follows the single searching flag, so calling this after any change to
      // isSearching keeps them consistent.
      bool searching = isSearching;
      browseButton.Enabled = !searching;
      openResultButton.Enabled = searching;
      searchTabs.Enabled = !searching;
      _okButton.Enabled = !searching;
    }

    private void UpdateExportState()
    {
      // Export needs all three conditions: no search running, an existing run, and at least one
      // row in layersListView.
      exportButton.Enabled = !isSearching && currentSearchRun != null && layersListView.Items.Count > 0;
    }
    #endregion
  }
}
