/*
 * A WPF user control that lets the user choose data sources for a view model: the catalog button
 * opens either a system open/save file dialog or a catalog browser, as the DataContext directs,
 * and passes the chosen paths back through SetSelectedDataSources. Key presses in the content
 * field are recorded in a statistics registry as keyboard changes, and the content field is
 * offered as the control's default element.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtDataSourceSelector.xaml
    /// </summary>
    public partial class XtDataSourceSelector : UserControl, IXtCustomControl
    {
        public XtDataSourceSelector()
        {
            InitializeComponent();
        }

        private void CatalogButton_Click(object sender, RoutedEventArgs e)
        {
            // Requires the DataContext to implement IDataSourceSelectorCatalog; the direct cast
            // throws for any other type.
            var dataContext = (IDataSourceSelectorCatalog)this.DataContext;
            if (dataContext.SystemFileDialog)
            {
                FileDialog dlg;
                // Open mode may allow several files; save mode uses a save dialog that asks before
                // overwriting.
                if (dataContext.IsOpenMode)
                {
                    dlg = new OpenFileDialog()
                    {
                        AddExtension = true,
                        CheckPathExists = true,
                        Filter = dataContext.SystemFileDialogFilter,
                        Multiselect = dataContext.Multiselect,
                        Title = Properties.Resources.OutputStorageControl_SaveButtonCaption
                    };
                }
                else
                {
                    dlg = new SaveFileDialog()
                    {
                        AddExtension = true,
                        CheckFileExists = false,
                        CheckPathExists = true,
                        CreatePrompt = false,
                        Filter = dataContext.SystemFileDialogFilter,
                        OverwritePrompt = true,
                        Title = Properties.Resources.OutputStorageControl_SaveButtonCaption
                    };
                }

                bool? result = dlg.ShowDialog(Window.GetWindow(this));

                // ShowDialog returns a nullable bool, so only an explicit true counts; cancelling
                // leaves the selection unchanged.
                if (result == true)
                {
                    // FileNames holds every chosen path, which is one path when multiselect is
                    // off.
                    dataContext.SetSelectedDataSources(dlg.FileNames);
                }
            }
            else
            {
                var dlg = new global::IxdaVan.CatalogBrowser
                (
                    Properties.Resources.OutputStorageControl_SaveButtonCaption,
                    Properties.Resources.OutputStorageControl_SaveButtonCaption,
                    dataContext.Filters,
                    dataContext.Multiselect,
                    true
                );
                // The catalog browser needs a native window handle, so the control must already be
                // shown inside an HwndSource.
                var hWnd = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)).Handle;
                if (dataContext.IsOpenMode)
                {
                    if (dlg.BrowseForItems(hWnd))
                    {
                        dataContext.SetSelectedDataSources(dlg.SelectedPaths);
                    }
                }
                else
                {
                    if (dlg.BrowseForSavePath(hWnd))
                    {
                        dataContext.SetSelectedDataSources(dlg.SelectedPaths);
                    }
                }
            }
        }

        private void contentField_KeyDown(object sender, KeyEventArgs e)
        {
            // The soft cast skips recording for any other DataContext type.
            var dataContext = this.DataContext as XtDataSourceSelectorVM;
            if (dataContext != null)
            {
                var changedByStatisticsProperty = dataContext.ChangedByStatisticsProperty;
                // Recording happens only when the view model names a statistics property and has a
                // tool whose name serves as the key.
                if (changedByStatisticsProperty.HasValue)
                {
                    var tool = dataContext.Tool;
                    if (tool != null)
                    {
                        global::IxdaVan.StatisticsRegistry.SetValue(tool.Name, changedByStatisticsProperty.Value, Tools.Statistics.DataSourceChangedByType.Keyboard);
                    }
                }
            }
        }

        public UIElement GetDefaultElement()
        {
            return contentField;
        }
    }
}
