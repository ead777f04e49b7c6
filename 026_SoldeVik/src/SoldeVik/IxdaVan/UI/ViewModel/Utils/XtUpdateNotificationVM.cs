/*
 * Backs an update notification dialog with the current and new versions, two user choices and two
 * commands that open the what's-new and download links. The constructor requires all four
 * arguments to be non-null, and the versions and links are set only there. The two choice
 * properties raise changing and changed notifications only when their value actually changes.
 */
using System;
using System.Windows.Input;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.Utils
{
    public sealed class XtUpdateNotificationVM : XtBaseVM
    {
        #region Fields

        private ICommand _seeWhatsNewCmd;
        private ICommand _downloadCmd;

        private bool _disbaleUpdateNotification;

        private bool _doNotNotifyAboutThisVersion;

        private readonly Uri _whatsNewUri;
        private readonly Uri _downloadUri;
        #endregion

        #region Constructor

        public XtUpdateNotificationVM(Version currentVersion,
                                      Version newVersion,
                                      Uri whatsNewUri,
                                      Uri downloadUri)
        {
            // Each null argument throws ArgumentNullException before any state is stored.
            if (currentVersion == null)
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 57840));

            if (newVersion == null)
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 63185));

            if (whatsNewUri == null)
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 57351));

            if (downloadUri == null)
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 59383));

            CurrentVersion = currentVersion;
            NewVersion = newVersion;
            _whatsNewUri = whatsNewUri;
            _downloadUri = downloadUri;
        }

        #endregion

        #region Public Properties
        public bool DisbaleUpdateNotification
        {
            get => _disbaleUpdateNotification;
            set
            {
                // Skips notifications when the same value is set again; the changing notification
                // is raised before the field is written.
                if (_disbaleUpdateNotification != value)
                {
                    OnPropertyChanging(() => DisbaleUpdateNotification);
                    _disbaleUpdateNotification = value;
                    OnPropertyChanged(() => DisbaleUpdateNotification);
                }
            }
        }

        public bool DoNotNotifyAboutThisVersion
        {
            get => _doNotNotifyAboutThisVersion;
            set
            {
                // Same guard and notification order as DisbaleUpdateNotification.
                if (_doNotNotifyAboutThisVersion != value)
                {
                    OnPropertyChanging(() => DoNotNotifyAboutThisVersion);
                    _doNotNotifyAboutThisVersion = value;
                    OnPropertyChanged(() => DoNotNotifyAboutThisVersion);
                }
            }
        }

        /// <summary>
        /// Assigned only in the constructor, so both versions are non-null for the life of the
        /// object.
        /// </summary>
        public Version CurrentVersion { get; private set; }

        public Version NewVersion { get; private set; }

        public ICommand SeeWhatsNewCommand
        {
            get
            {
                // Created lazily and cached; the Uri is turned into a string each time the command
                // runs.
                return _seeWhatsNewCmd ??= new RelayCommand(_ => OnlineResourceHelper.GoTo(_whatsNewUri.ToString()));
            }
        }

        public ICommand DownloadCommand
        {
            get
            {
                return _downloadCmd ??= new RelayCommand(_ => OnlineResourceHelper.GoTo(_downloadUri.ToString()));
            }
        }

        #endregion

    }
}
