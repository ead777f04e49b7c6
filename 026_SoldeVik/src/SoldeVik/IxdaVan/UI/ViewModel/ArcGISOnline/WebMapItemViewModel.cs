/*
 * Portal item view model for a web map, keyed by WebMapId for favorites and always enabled. A
 * click resolves the map's extent URL through the portal service and opens it, recording an
 * OpenWebMap statistic when a URL comes back.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Statistics;

namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public sealed class WebMapItemViewModel : BaseArcGISOnlineItemViewModel
    {
        private IAvailabilityChecker _availableChecker;
        private string _webMapId;
        private ImageSource _img;
        private readonly bool _isEnabled = true;

        public WebMapItemViewModel(IAvailabilityChecker checker)
        {
            _availableChecker = checker;
        }

        public WebMapItemViewModel(string token, IAvailabilityChecker checker) : this(checker)
        {
            this.Token = token;
        }

        public override string GetUnuqueID()
        {
            return WebMapId;
        }

        public override bool IsEnabled
        {
            get { return _isEnabled; }
        }

        public string WebMapId { get { return _webMapId; } set { _webMapId = value; } }

        /// <summary>
        /// Created once, on first read, from ThumbnailPath and then cached; later changes to the
        /// thumbnail path or token do not replace it.
        /// </summary>
        public ImageSource Image { get { return _img ?? (_img = new BitmapImage(new Uri(this.ThumbnailPath))); } }

        public override async void OnClick()
        {
            // When the checker reports the item unavailable, the click does nothing and no
            // statistics are released.
            if (!_availableChecker.CheckAvailability())
            {
               return;
            }
            try
            {
                try
                {
                    var uri = await global::IxdaVan.PortalService.GetExtentUrlAsync(WebMapId, this.Type);
                    if (!string.IsNullOrEmpty(uri))
                    {
                        global::IxdaVan.StatisticsRegistry.IncrementValue("OpenWebMap", StatisticsPropertyType.OpenItem, 1);
                        OnlineResourceHelper.GoTo(uri);
                    }
                }
                catch (Exception ex)
                {
                    // Failures of the lookup or of opening the URL are logged, not rethrown.
                    Logging.Logger.Error(ex);
                }
            }
            finally
            {
                // Runs whether or not a URL was found, then calls the availability check again and
                // ignores its result.
                global::IxdaVan.StatisticsRegistry.ReleaseProperties("OpenWebMap", false, new StatisticsPropertyType[0]);
                _availableChecker.CheckAvailability();
            }
        }
    }
}
