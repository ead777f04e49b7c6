/*
 * View model for a dialog that creates or edits a GeoRSS connection. The constructor takes the
 * name and address from an existing connection, if there is one, and marks that name as
 * user-provided. Setting Address trims it, then on a background task derives a name if the user
 * has none and validates the feed by pinging and reading it. Setting Name trims it, records
 * whether a name is present, and checks it against the other connections' names and the characters
 * a file name may not contain. Errors go to Messages per property, and Complete fills in an empty
 * name before the dialog closes.
 */
using ESRI.ArcGIS.ArcMapUI;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using System.Windows.Forms;
using SoldeVik.IxdaVan.Statistics;

using System.Runtime.CompilerServices;
using IxdaVan;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class GeoRssConnectionPropertiesViewModel : XtBaseVM
    {
        #region Fields

        private string _address;
        private string _name;
        /// <summary>
        /// The Name setter sets this whenever the new name is non-empty, including a derived one
        /// from SetAutoName, so only the first derived name follows address changes until Name is
        /// cleared.
        /// </summary>
        private bool _isNameProvidedByUser;
        private bool _isNameGetting;

        #endregion Fields

        #region Constructors and finalizers

        public GeoRssConnectionPropertiesViewModel(GeoRssConnection existingConnection)
        {
            ExistingConnection = existingConnection;
            if (ExistingConnection != null)
            {
                _name = ExistingConnection.Name;
                _address = ExistingConnection.Url;
                _isNameProvidedByUser = true;
            }
            // The lookup runs on a worker thread, so Name and IsNameGetting raise their change
            // notifications off the UI thread.
            GetNameCommand = new RelayCommand(async _ =>
            {
                await Task.Run(() =>
                {
                    StatisticsRegistry.IncrementValue("GetGeoRssConectionName", StatisticsPropertyType.GetGeoRssConectionName, 1);
                    SetAutoName();
                });
            });
            HelpCommand = new RelayCommand(_ => OpenHelp());
        }

        #endregion Constructors and finalizers

        #region Properties

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                var newValue = (value ?? string.Empty).Trim();
                if (newValue == _address)
                    return;

                OnPropertyChanging(PropertyNames.Address);
                _address = newValue;
                OnPropertyChanged(PropertyNames.Address);

                // This runs on a worker thread because validation pings and reads the feed over
                // the network; nothing awaits this task.
                Task.Run(() =>
                {
                    if (!_isNameProvidedByUser && !string.IsNullOrEmpty(_address))
                        SetAutoName();
                    ValidateAddress();
                });
            }
        }

        public GeoRssConnection ExistingConnection { get; }

        public GeoRssFeed Feed { get; private set; }

        public System.Windows.Input.ICommand GetNameCommand { get; }

        public ICommand HelpCommand { get; }

        public bool IsNameGetting
        {
            get
            {
                return _isNameGetting;
            }
            private set
            {
                if (value == _isNameGetting)
                    return;
                OnPropertyChanging(PropertyNames.IsNameGetting);
                _isNameGetting = value;
                OnPropertyChanged(PropertyNames.IsNameGetting);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                var newValue = (value ?? string.Empty).Trim();
                if (newValue == _name)
                    return;

                OnPropertyChanging(PropertyNames.Name);
                _name = newValue;
                OnPropertyChanged(PropertyNames.Name);
                // Clearing the name turns automatic naming back on for the next address change.
                _isNameProvidedByUser = !string.IsNullOrEmpty(_name);
                // Any assignment ends the busy state, even one made while GetAutoName is still
                // running.
                IsNameGetting = false;
                ValidateName();
            }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// The field is assigned directly, so no change notification or name validation runs for
        /// the derived name.
        /// </summary>
        public async Task Complete()
        {
            if (string.IsNullOrEmpty(_name))
                _name = await Task.Run(() => GetAutoName(_address));
        }

        public void ValidateAddress()
        {
            Logger.Info("Validating address...");
            var error = string.Empty;
            if (!string.IsNullOrEmpty(_address))
            {
                // The feed is read only if the ping result is non-null and Ok; on a failed ping
                // Feed keeps its previous value.
                var pingResult = GeoRssFeed.Ping(_address);
                if (pingResult == null || !pingResult.Ok)
                {
                    error = Resources.GeoRssConnectionProperties_Error_Address_Invalid;
                }
                else
                {
                    Feed = GeoRssFeed.Read(_address);

                    if (!GeoRssFeed.IsGeoRss(_address) || Feed == null)
                        error = Resources.GeoRssConnectionProperties_Error_Address_NotGeoRss;
                }
            }

            Messages.SetErrors(PropertyNames.Address, new string[] { error });
        }

        public void ValidateName()
        {
            var error = string.Empty;
            if (!string.IsNullOrEmpty(_name))
            {
                var invalidChars = System.IO.Path.GetInvalidFileNameChars();
                // When editing, names equal to the existing connection's own name are skipped so
                // it can keep its name; for a new connection ExistingConnection is null, so every
                // stored name counts.
                if (SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnections.Instance.Connections.Any(a => a.Name != ExistingConnection?.Name && a.Name == _name))
                {
                    error = Resources.GeoRssConnectionProperties_Error_Name_Exists;
                }
                else if (_name.Any((a) => invalidChars.Contains(a)))
                    error = Resources.GeoRssConnectionProperties_Error_Name_InvalidChars;
            }
            // The array holds an empty string when every check passed or the name is empty.
            Messages.SetErrors(PropertyNames.Name, new string[] { error });
        }

        #endregion Public methods

        /// <summary>
        /// Returns false and leaves Name unchanged when no name could be derived.
        /// </summary>
        public bool SetAutoName()
        {
            var name = GetAutoName(_address);
            if (string.IsNullOrEmpty(name))
                return false;
            Name = name;
            return true;
        }

        #region Private Methods
        private void OpenHelp()
        {
            HelpService.Instance.ShowHelpTopicById(null, ErrorCodeMap2.GetErrorCode("cfg_georss_con"));
            StatisticsRegistry.IncrementValue("HelpClick", StatisticsPropertyType.HelpGeneral, 1);
        }

        /// <summary>
        /// A number is appended until the name is free, e.g. base "Quakes" with "Quakes" and
        /// "Quakes 1" taken gives "Quakes 2"; the loop also stops at the existing connection's own
        /// name.
        /// </summary>
        private string GetAutoName(string address)
        {
            IsNameGetting = true;
            var baseName = GeoRssFeed.GetName(address);
            var connectionNames = from c in SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnections.Instance.Connections
                                  select c.Name;
            var name = baseName;
            var counter = 0;
            while (connectionNames.Contains(name) && name != ExistingConnection?.Name)
                name = baseName + " " + ++counter;

            IsNameGetting = false;
            return name;
        }

        #endregion
    }
}
