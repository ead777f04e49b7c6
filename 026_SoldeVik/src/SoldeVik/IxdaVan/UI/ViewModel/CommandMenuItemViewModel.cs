/*
 * Builds a menu entry from the command model found for a guid and subtype, copying its texts and
 * tags into the base item properties. When the model has a video id, the constructor starts
 * UpdateVideoUrl without awaiting it, so the watch command only becomes enabled once the localized
 * URL arrives and property change is raised. A missing model yields placeholder texts and an item
 * that reports itself disabled. Clicking runs the optional OnClickAction and then the model's
 * Execute, but only while the item is enabled.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.UI.Common;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class CommandMenuItemViewModel : ItemViewModel
    {
        private readonly CommandItemModel _commandItemModel;

        private ICommand _watchOnYoutubeCommand;

        public CommandMenuItemViewModel() { }

        public CommandMenuItemViewModel(Guid guid, int subtype = 0)
        {
            _commandItemModel = XtMenuUtilities.GetCommandItemModel(guid, subtype);
            Guid = guid;
            if (_commandItemModel != null)
            {
                Name = _commandItemModel.Name;
                Caption = _commandItemModel.Caption;
                Category = _commandItemModel.Category;
                Description = _commandItemModel.Description;
                // Null Tags stay null; otherwise blank entries are dropped, e.g. "a, ,b " becomes
                // ["a", "b"].
                Tags = _commandItemModel.Tags?.Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                VideoId = _commandItemModel.VideoId;
                var videoId = VideoId;
                if (!string.IsNullOrWhiteSpace(videoId))
                {
                    // The returned task is not awaited, so construction finishes before the URL is
                    // known.
                    var url = UpdateVideoUrl(videoId);
                }
            }
            else
            {
                Name = "Failure";
                Category = "Not Found";
                Description = "None";
            }
        }

        /// <summary>
        /// A null or empty lookup result is stored as an empty string, which keeps the watch
        /// command disabled; a random wait of 3 to 11 ms precedes the refresh notifications.
        /// </summary>
        public async Task UpdateVideoUrl(string str)
        {
            var url = await VideoUrlCache.GetLocalizedUrlAsync(str);
            _videoURL = string.IsNullOrEmpty(url) ? string.Empty : url;
            await Task.Delay(new Random((int)DateTime.Now.Ticks).Next(3, 12));
            // Makes WPF re-run CanExecute, which reads WatchOnYouTubeCommandEnabled and therefore
            // the newly stored URL.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged(() => WatchOnYouTubeCommand);
            OnPropertyChanged(() => WatchOnYouTubeCommandEnabled);
        }

        public ICommand WatchOnYouTubeCommand
        {
            get
            {
                // Created once on first read and reused; its CanExecute follows
                // WatchOnYouTubeCommandEnabled.
                return _watchOnYoutubeCommand ?? (_watchOnYoutubeCommand = new RelayCommand((_) =>
                {
                    if (!string.IsNullOrEmpty(_videoURL))
                    {
                        OnlineResourceHelper.GoTo(_videoURL);
                    }
                }, (x) => WatchOnYouTubeCommandEnabled));
            }
        }

        public bool WatchOnYouTubeCommandEnabled => !string.IsNullOrEmpty(_videoURL);

        public Action OnClickAction { get; set; }

        /// <summary>
        /// With no model found this is false, so placeholder items never execute anything.
        /// </summary>
        public override bool IsEnabled => _commandItemModel?.IsEnabled ?? false;

        public override void OnClick()
        {
            // The base click handling runs even when the item is disabled.
            base.OnClick();
            if (IsEnabled)
            {
                if (OnClickAction != null)
                {
                    OnClickAction();
                }
                _commandItemModel.Execute();
            }
        }
    }
}
