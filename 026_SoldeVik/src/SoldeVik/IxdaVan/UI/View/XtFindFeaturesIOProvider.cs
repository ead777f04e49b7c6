using System.Windows;
using System.Windows.Interop;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.FindFeatures;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Implementation of IxdaVan feature find tool's IO provider for WPF interfaces.
    /// </summary>
    public sealed class XtFindFeaturesIOProvider : IXtFindFeaturesIOProvider
    {
        readonly Window _window;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtFindFeaturesIOProvider"/> class.
        /// </summary>
        /// <param name="window">The window that references the IxdaVan Feature Find UI. This 'parent' object is
        /// used for displaying confirmation dialogs at appropriate times.</param>
        public XtFindFeaturesIOProvider(Window window)
        {
            _window = window;
        }

        /// <summary>
        /// Asks the user if the inputs combination the tool parameters have changed, potentially invalidating a pre-existing
        /// Query Layer with its associated filters. The operation continues if the 'ok' option is chosen.
        /// </summary>
        public bool SuggestToRemoveQuery()
        {
            // No is the default button, so pressing Enter keeps the existing query. Only an
            // explicit Yes returns true.
            return MessageBox.Show(
                _window,
                Resources.XtFindFeatures_InputChanged_Message,
                Resources.XtFindFeatures_InputChanged_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No
                ) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Chooses a correctly-formatted output location for the Feature Find tool.
        /// </summary>
        public string SelectFeatureClassLocation()
        {
            var filters = XtFindFeaturesTool.GetFeatureClassFilters();

            var dlg = new global::IxdaVan.CatalogBrowser(Resources.OutputStorageControl_SaveButtonCaption,
                Resources.OutputStorageControl_SaveButtonCaption,
                filters, false, true);

            // The native handle of the WPF window is passed to the browser dialog as its owner.
            // The window should already be shown, because an unshown window has no handle yet.
            var h = new WindowInteropHelper(_window).Handle;

            if (dlg.BrowseForSavePath(h))
            {
                // The selected path is normalised into the tool's expected output format before it
                // is returned.
                return XtFindFeaturesTool.CorrectOutputFeatureClassPath(dlg.FirstSelectedPath);
            }
            // An empty string, not null, signals that the user cancelled the dialog, so callers
            // must test for empty rather than null.
            return string.Empty;
        }
    }
}
