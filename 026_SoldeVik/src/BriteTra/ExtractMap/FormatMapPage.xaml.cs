/*
 * Lets the user pick the output document format and save location for a map extraction wizard,
 * reading and writing an ExtractMapModel that serves as the page's DataContext. Finish and Next
 * both resolve the export path for the chosen format, derive sibling output paths from it and, for
 * map packages, force some options and insist on description comments. Finish then computes the
 * extraction geometry and raises WizardReturn. Next navigates to a further page and relays that
 * page's WizardReturn upward. The browse commands show save dialogs and remember the last folder
 * in shared ArcGisExtensions properties.
 */
using System.Windows;
using Microsoft.Win32;
using System.Windows.Navigation;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.Configurator.Configs;
using BriteTra.Resources;
using IxdaVan;
using BriteTra.Common;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Represents Map Format wizard page
    /// </summary>
    public partial class FormatMapPage : PageFunction<VisibilityMode>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormatMapPage"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="wizardData"></param>
        public FormatMapPage(IApplication app, ExtractMapModel wizardData)
        {
            // Kept for later calls that need the ArcMap document path and its focus map.
            _app = app;
            // The command properties raise no change notification, so they are assigned before
            // InitializeComponent loads the XAML that may bind to them.
            this.FinishCommand = new RelayCommand(FinishCommandExecute);
            this.NextCommand = new RelayCommand(NextCommandExecute);
            this.CancelCommand = new RelayCommand(CancelCommandExecute);
            this.DocInfoCommand = new RelayCommand(DocInfoCommandExecute);
            this.BrowseGroupLayerCommand = new RelayCommand(BrowseGroupLayerCommandExecute);
            this.BrowseMXDCommand = new RelayCommand(BrowseMXDCommandExecute);
            this.BrowseMPKCommand = new RelayCommand(BrowseMPKCommandExecute);
            // Set to true here and assigned nowhere else in this class.
            this.IsArcGIS10 = true;

            // DataContext
            this.DataContext = wizardData;

            InitializeComponent();
        }

        IApplication _app;

        /// <summary>
        /// Occurs when [wizard return].
        /// </summary>
        public event ItemEventHandler WizardReturn;

        /// <summary>
        /// Gets the finish command.
        /// </summary>
        /// <value>
        /// The finish command.
        /// </value>
        public System.Windows.Input.ICommand FinishCommand { get; private set; }

        /// <summary>
        /// Gets the next command.
        /// </summary>
        /// <value>
        /// The next command.
        /// </value>
        public System.Windows.Input.ICommand NextCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public System.Windows.Input.ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets the browse group layer command.
        /// </summary>
        /// <value>
        /// The browse group layer command.
        /// </value>
        public System.Windows.Input.ICommand BrowseGroupLayerCommand { get; private set; }

        /// <summary>
        /// Gets the browse MXD command.
        /// </summary>
        /// <value>
        /// The browse MXD command.
        /// </value>
        public System.Windows.Input.ICommand BrowseMXDCommand { get; private set; }

        /// <summary>
        /// Gets the browse MPK command.
        /// </summary>
        /// <value>
        /// The browse MPK command.
        /// </value>
        public System.Windows.Input.ICommand BrowseMPKCommand { get; private set; }

        /// <summary>
        /// Gets the doc info command.
        /// </summary>
        /// <value>
        /// The doc info command.
        /// </value>
        public System.Windows.Input.ICommand DocInfoCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is ArcGIS10.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is ArcGIS10; otherwise, <c>false</c>.
        /// </value>
        public bool IsArcGIS10 { get; private set; }

        /// <summary>
        /// Validates the export path, fills in the derived paths, and for map packages requires
        /// non-empty comments before it computes the boundary geometry and ends the wizard with
        /// Finish.
        /// </summary>
        private void FinishCommandExecute(object arg)
        {
            var data = (ExtractMapModel)this.DataContext;

            // An empty or null path for the selected format stops here with the location error.
            var Path = GetExportPath(data);
            if (!string.IsNullOrEmpty(Path))
            {
                // Derived paths are written before the map package checks, so they stay on the
                // model even if the user then abandons the comments dialog.
                SetPaths(Path);

                // A map package turns off project output data and opening a new session, and
                // resets the spatial index option to its default.
                if (data.DocumentFormat == GxDocumentType.GxMPKDocumentType)
                {
                    data.IsProjectOutputData = false;
                    data.CreateSpatialIndex = CreateSpatialIndexType.Default;
                    data.OpenNewSession = false;

                    // Empty comments first show a warning, then the document info dialog so the
                    // user can enter them.
                    if (string.IsNullOrEmpty(data.DocInfo.Comments))
                    {
                        MessageBox.Show(Window.GetWindow(this), Resource.MapPackageDescription, Resource.IxdaVanName,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        var result = new ChangeDocInfoPropertiesDlg(ArcGisExtensions.GetApplicationDocumentPath(_app), data) { Owner = Window.GetWindow(this) }.ShowDialog();

                        // Only an accepted dialog continues; a false or null result returns and
                        // leaves the page open. Accepting it while the comments are still empty
                        // also returns without finishing.
                        if (result != null && result == true)
                        {
                            if (string.IsNullOrEmpty(data.DocInfo.Comments))
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }


                // When the application document is not an IMxDocument, a null map is passed on to
                // GetExtractionGeometry.
                var ArcMap = _app.Document as IMxDocument;
                IMap BasePoint = ArcMap == null ? null : ArcMap.FocusMap;
                data.BoundaryGeometry = ArcGisExtensions.GetExtractionGeometry(BasePoint, data);

                // The model itself is the payload handed to the WizardReturn listeners.
                OnWizardReturn(new WizardReturnEventArgs(VisibilityMode.Finish, DataContext));
            }
            else
            {
                MessageBox.Show(Window.GetWindow(this), Resource.OutputMapLocationError, Resource.IxdaVanName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Runs the same path and comments checks as Finish, but moves forward in the wizard
        /// instead of ending it.
        /// </summary>
        private void NextCommandExecute(object arg)
        {
            var data = (ExtractMapModel)this.DataContext;

            var Path = GetExportPath(data);
            if (!string.IsNullOrEmpty(Path))
            {
                SetPaths(Path);

                if (data.DocumentFormat == GxDocumentType.GxMPKDocumentType)
                {
                    data.IsProjectOutputData = false;
                    data.CreateSpatialIndex = CreateSpatialIndexType.Default;
                    data.OpenNewSession = false;

                    if (string.IsNullOrEmpty(data.DocInfo.Comments))
                    {
                        MessageBox.Show(Window.GetWindow(this), Resource.MapPackageDescription, Resource.IxdaVanName,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        var result = new ChangeDocInfoPropertiesDlg(ArcGisExtensions.GetApplicationDocumentPath(_app), data) { Owner = Window.GetWindow(this) }.ShowDialog();

                        if (result != null && result == true)
                        {
                            if (string.IsNullOrEmpty(data.DocInfo.Comments))
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Map packages skip the data storage page and go straight to the summary.
                    var page = new SummaryPage(_app, (ExtractMapModel)this.DataContext);
                    // Subscribing here lets the result of later pages bubble up through this
                    // page's own WizardReturn event.
                    page.WizardReturn += Wizard_Return;
                    this.NavigationService.Navigate(page);
                }
                else
                {
                    // Other formats still need storage settings, so they go to the data storage
                    // page first.
                    var storagePage = new DataStoragePage(_app, (ExtractMapModel)this.DataContext);
                    storagePage.WizardReturn += Wizard_Return;
                    this.NavigationService.Navigate(storagePage);
                }
            }
            else
            {
                MessageBox.Show(Window.GetWindow(this), Resource.OutputMapLocationError, Resource.IxdaVanName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }


        private void CancelCommandExecute(object arg)
        {
            // Cancelling reports Quit with no model attached.
            OnWizardReturn(new WizardReturnEventArgs(VisibilityMode.Quit, null));
        }

        private void DocInfoCommandExecute(object arg)
        {
            // The dialog result is ignored here; it is only opened for viewing or editing the
            // document info.
            new ChangeDocInfoPropertiesDlg(ArcGisExtensions.GetApplicationDocumentPath(_app), (ExtractMapModel)this.DataContext) { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        /// <summary>
        /// Wizards the return.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="IxdaVan.WizardReturnEventArgs"/> instance containing the event data.</param>
        public void Wizard_Return(object sender, WizardReturnEventArgs e)
        {
            // Relays a child page's result unchanged, so the listener sees this page as the sender
            // rather than the child.
            OnWizardReturn(e);
        }

        private void BrowseMXDCommandExecute(object arg)
        {
            var sfd = new SaveFileDialog();
            // The filter is built by formatting the BrowseMXD template with the MXD suffix.
            sfd.Filter = string.Format(BrowseMXD, ArcGSuffix.MXD);
            // Starts in the remembered folder after ResolveUsableFolder has processed it.
            sfd.InitialDirectory = ArcGisExtensions.ResolveUsableFolder(ArcGisExtensions.ArcGisInstallDirectoryByNumber);
            sfd.RestoreDirectory = true;

            // Show save file dialog box
            var result = sfd.ShowDialog(Window.GetWindow(this));
            if (result == true)
            {
                ((ExtractMapModel)this.DataContext).MxdFileName = sfd.FileName;
                // Remembers the chosen folder for the next MXD or map package browse, since both
                // use ArcGisInstallDirectoryByNumber.
                ArcGisExtensions.ArcGisInstallDirectoryByNumber = System.IO.Path.GetDirectoryName(sfd.FileName);
            }
        }

        private void BrowseMPKCommandExecute(object arg)
        {
            var sfd = new SaveFileDialog();
            // Reuses the same filter template, this time with the map package suffix.
            sfd.Filter = string.Format(BrowseMXD, ArcGSuffix.MapPackage);
            sfd.InitialDirectory = ArcGisExtensions.ResolveUsableFolder(ArcGisExtensions.ArcGisInstallDirectoryByNumber);
            sfd.RestoreDirectory = true;

            // Show save file dialog box
            var result = sfd.ShowDialog(Window.GetWindow(this));
            if (result == true)
            {
                ((ExtractMapModel)this.DataContext).MapPackageFileName = sfd.FileName;
                ArcGisExtensions.ArcGisInstallDirectoryByNumber = System.IO.Path.GetDirectoryName(sfd.FileName);
            }
        }

        private void BrowseGroupLayerCommandExecute(object arg)
        {
            var sfd = new SaveFileDialog();
            sfd.Filter = string.Format(BrowseMXD, ArcGSuffix.GroupLayer);
            // Group layer browsing keeps its own remembered folder in ArcGisInstallDirectory,
            // apart from the MXD and map package one.
            sfd.InitialDirectory = ArcGisExtensions.ResolveUsableFolder(ArcGisExtensions.ArcGisInstallDirectory);
            sfd.RestoreDirectory = true;

            // Show save file dialog box
            var result = sfd.ShowDialog(Window.GetWindow(this));
            if (result == true)
            {
                ((ExtractMapModel)this.DataContext).GLFileName = sfd.FileName;
                ArcGisExtensions.ArcGisInstallDirectory = System.IO.Path.GetDirectoryName(sfd.FileName);
            }
        }

        #region helper-methods

        protected virtual void OnWizardReturn(WizardReturnEventArgs e)
        {
            // Copying the delegate first means a handler removed during the check cannot cause a
            // null call.
            var handler = this.WizardReturn;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Derives the companion output paths from the export path. For example, C:\out\map with a
        /// package extension gives a geodatabase path C:\out\map with the GDB suffix and a folder
        /// name C:\out\ with its trailing separator. For map packages it also gives an MXD path
        /// with the MXD suffix.
        /// </summary>
        private void SetPaths(string Path)
        {
            string FolderPath, FileName;

            ExtractMapModel data = (ExtractMapModel)this.DataContext;

            // A bare file name with no folder yields an empty FolderPath, so the derived paths
            // become bare file names as well.
            FolderPath = System.IO.Path.GetDirectoryName(Path);
            FileName = System.IO.Path.GetFileName(Path);

            if (data.DocumentFormat == GxDocumentType.GxMPKDocumentType)
            {
                // For map packages the MXD name is derived from the package path, so any MXD name
                // set earlier is overwritten.
                data.MxdFileName = System.IO.Path.Combine(FolderPath,
                 System.IO.Path.ChangeExtension(FileName, ArcGSuffix.MXD));
            }

            // ChangeExtension replaces whatever extension the chosen file had, and it adds a
            // leading dot if the suffix lacks one.
            data.GeodataBaseFileName = System.IO.Path.Combine(FolderPath,
                System.IO.Path.ChangeExtension(FileName, ArcGSuffix.GDB));

            // A separator is added only when the folder is non-empty and does not already end with
            // one.
            if (!string.IsNullOrEmpty(FolderPath) && FolderPath[FolderPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                FolderPath = FolderPath + System.IO.Path.DirectorySeparatorChar;
            }

            data.FeatureClassFolderName = FolderPath;
        }

        /// <summary>
        /// The layer format uses GLFileName and the MXD format uses MxdFileName. Every other
        /// format, the map package included, falls through to MapPackageFileName.
        /// </summary>
        private static string GetExportPath(ExtractMapModel wizardData)
        {
            switch (wizardData.DocumentFormat)
            {
                case GxDocumentType.GxLYRDocumentType:
                    return wizardData.GLFileName;

                case GxDocumentType.GxMXDDocumentType:
                    return wizardData.MxdFileName;

                default:
                    return wizardData.MapPackageFileName;
            }
        }

        #endregion
    }
}
