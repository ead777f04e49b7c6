/*
 * Wraps a command item model as a menu entry whose check state, enabled state and click behaviour
 * all come from that model. The Guid constructor looks the model up, copies its text fields and,
 * when a video id is present, starts resolving a localized watch URL in the background. That
 * lookup later stores the URL and raises change notifications so the watch command can become
 * enabled. Clicking runs the model's command and the optional callback, then refreshes the bound
 * check state.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Common;

    /// <summary>
    /// ViewModel for commands with True/False state and no sub-items.
    /// </summary>
    public sealed class ToggleCommandMenuItemViewModel : ItemViewModel
    {
        #region Instance objects

        private readonly Tools.Utils.CommandItemModel _commandItemModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves the model null, so IsChecked and IsEnabled read false and OnClick only raises the
        /// IsChecked notification.
        /// </summary>
        public ToggleCommandMenuItemViewModel()
        {
        }

        public ToggleCommandMenuItemViewModel(Tools.Utils.CommandItemModel itemModel)
        {
            _commandItemModel = itemModel;
            
            // Name comes from the model's Caption here, unlike the Guid constructor; a null
            // itemModel throws a NullReferenceException at this line.
            Name = _commandItemModel.Caption;
            Category = _commandItemModel.Category;
        }

        public ToggleCommandMenuItemViewModel(Guid guid)
        {
            // Call XtMenuUtilities to get the command item model
            _commandItemModel = Tools.Utils.XtMenuUtilities.GetCommandItemModel(guid);
            Guid = guid;
            if (_commandItemModel != null)
            {
                Name = _commandItemModel.Name;
                Description = _commandItemModel.Description;
                Category = _commandItemModel.Category;
                Caption = _commandItemModel.Caption;
                // Splits comma-separated tags, trims each one and drops blanks, so "a, ,b " gives
                // ["a","b"]; a null Tags value stays null.
                Tags = _commandItemModel.Tags?.Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                VideoId = _commandItemModel.VideoId;
                var str = VideoId;
                // Get YouTube watch URL if video ID is set.
                if (!string.IsNullOrWhiteSpace(str))
                {
                    // Not awaited, so the constructor returns before the URL is known and the
                    // watch command stays disabled until the lookup finishes.
                    UpdateVideoUrl(str);                    
                }
            }
            else
            {
                // No Command for GUID!
                Name = global::IxdaVan.StringLookup.Decrypt("", 57651);
                Category = global::IxdaVan.StringLookup.Decrypt("", 58840);
                Description = global::IxdaVan.StringLookup.Decrypt("", 63426);
            }
        }
        public Action OnClickAction { get; set; }
        #endregion

        #region ICommandViewModel

        public bool IsChecked { get { var check = _commandItemModel as Tools.Utils.CommandItemModel; return check == null ? false : check.IsChecked;} }

        public override bool IsEnabled { get { var check = _commandItemModel as Tools.Utils.CommandItemModel; return check == null ? false : check.IsEnabled; } }

        /// <summary>
        /// The method that needs to be called for updating
        /// the VideoURL for the current XtMenu object.
        /// </summary>
        /// <param name="str">VideoId parameter as string</param>
        public async Task UpdateVideoUrl(string str)
        {
            var videoUrl = await global::IxdaVan.VideoUrlCache.GetLocalizedUrlAsync(str);
            if (string.IsNullOrEmpty(videoUrl))
            {
                _videoURL = string.Empty;
            }
            else
            {
                _videoURL = videoUrl;
            }

            var start = DateTime.Now;
            // Waits a random 3 to 11 milliseconds, seeded from the current tick count cast to int,
            // before raising the notifications.
            await Task.Delay(new Random((int)start.Ticks).Next(3, 12));
            OnPropertyChanged(() => WatchOnYouTubeCommand);
            // Makes WPF re-query CanExecute, which reads WatchOnYouTubeCommandEnabled, so bound
            // buttons pick up the new URL.
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged(() => WatchOnYouTubeCommandEnabled);
        }

        public ICommand WatchOnYouTubeCommand
        {
            get
            {
                // Created once on first read; execution re-checks the URL, so an empty one opens
                // nothing.
                return _watchOnYoutubeCommand ??
                        (_watchOnYoutubeCommand = new Common.RelayCommand(_ =>
                        {
                            if (!string.IsNullOrEmpty((string)_videoURL))
                                Utils.Localization2.OnlineResourceHelper.GoTo(_videoURL);
                        },
                            x => WatchOnYouTubeCommandEnabled
                        ));
            }
        }

        public bool WatchOnYouTubeCommandEnabled => !string.IsNullOrEmpty(_videoURL);

        private ICommand _watchOnYoutubeCommand;

        /// <summary>
        /// IsEnabled is false whenever the model is null, so Execute is only reached when a model
        /// exists; the IsChecked notification is raised even when nothing ran.
        /// </summary>
        public override void OnClick()
        {
            // Added additional IsEnabled check for extra safety
            if (IsEnabled)
            {
                // Execute command and then tell the UI to refresh the CheckBox state
                _commandItemModel.Execute();
                OnClickAction?.Invoke();
            }
            OnPropertyChanged(() => IsChecked);
        }

        #endregion
    }
}
