/*
 * Base view model for an item listed from an ArcGIS Online portal, holding bindable text, tags and
 * thumbnail data and adding favorite and tag-search behaviour. Subclasses supply the identity
 * through GetUnuqueID and the enabled state. That ID is the key for reading, adding and removing
 * entries in ArcGISOnlineFavoritesManager, so favorite state is not stored on the view model.
 * Setters go through SetProperty or OnPropertyChanged so bindings refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SoldeVik.IxdaVan.UI.WinFormsControls.ArcGISOnline;

namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public abstract class BaseArcGISOnlineItemViewModel : XtBaseVM
    {
        private string _name;
        private string _caption;
        private string _category;
        private string _description;
        private string _summary;
        private string _thumbnailPathBase;

        /// <summary>
        /// Plain public field: changing it raises no property-change notification.
        /// </summary>
        public bool CanBeRecent;

        private IEnumerable<string> _tags;

        private bool _isItemSelected;

        public abstract string GetUnuqueID();

        public abstract bool IsEnabled { get; }

        public event EventHandler<EventArgs> ShowMessage;

        public string Name { get { return _name; } set { SetProperty(ref _name, value, nameof(Name)); } }
        public string Caption { get { return _caption; } set { SetProperty(ref _caption, value, nameof(Caption)); } }
        public string Category { get { return _category; } set { SetProperty(ref _category, value, nameof(Category)); } }
        public string Description { get { return _description; } set { SetProperty(ref _description, value, nameof(Description)); } }
        public string Summary { get { return _summary; } set { SetProperty(ref _summary, value, nameof(Summary)); } }
        /// <summary>
        /// Built from Name on each read; a null Name yields just ".png".
        /// </summary>
        public string Icon { get { return this.Name + ".png"; } }
        public string Token { get; set; }
        public int Type { get; set; }

        public string ThumbnailPathBase
        {
            get { return _thumbnailPathBase; }
            set
            {
                // ThumbnailPath is computed from this field, so both names are announced after a
                // change.
                _thumbnailPathBase = value;
                OnPropertyChanged(() => ThumbnailPath);
                OnPropertyChanged(() => ThumbnailPathBase);
            }
        }

        public string ThumbnailPath
        {
            // With base path P and token T the result is P?token=T; a null or empty token leaves
            // the base path unchanged.
            get { return (string.IsNullOrEmpty(Token)) ? _thumbnailPathBase : _thumbnailPathBase + "?token=" + Token; }
        }

        public bool IsFavorite
        {
            get { return ArcGISOnlineFavoritesManager.IsFavorite(GetUnuqueID()); }
            set
            {
                // Returns early when the value is unchanged, so setting true twice does not add
                // the same favorite again and no notification fires.
                if (IsFavorite == value)
                {
                    return;
                }
                if (value)
                {
                    // Stores a copy of the current caption, description, summary, tags and the
                    // untokenized thumbnail path, together with the current portal URL.
                    ArcGISOnlineFavoritesManager.Add(new FavoriteItem()
                    {
                        PortalUrl = global::IxdaVan.PortalItemQuery.GetCurrentPortalUrl(),
                        Caption = Caption,
                        Description = Description,
                        Summary = Summary,
                        Guid = GetUnuqueID(),
                        Tags = Tags.ToArray(),
                        ThumbnailPath = ThumbnailPathBase,
                        PortalItemType = Type
                    }
                    );
                }
                else
                {
                    ArcGISOnlineFavoritesManager.Remove(GetUnuqueID());
                }
                OnPropertyChanged(() => IsFavorite);
            }
        }

        public ICommand FavoriteCommand { get; private set; }

        public virtual void OnFavoriteClick()
        {
        }

        public IEnumerable<string> Tags
        {
            get
            {
                // Never returns null: an unset or null tag list reads as empty, so the favorite
                // copy can call ToArray without a null check.
                var val = _tags;
                if (val == null)
                {
                    val = Enumerable.Empty<string>();
                }
                return val;
            }
            set { SetProperty(ref _tags, value, nameof(Tags)); }
        }

        public System.Action<string> SearchByTagAction { get; set; }

        public ICommand TagClickCommand { get; private set; }

        public void SearchByTag(object parameter)
        {
            // The delegate is copied to a local before the null check. A non-string parameter is
            // passed on as null.
            var image = SearchByTagAction;
            if (image == null)
            {
                return;
            }
            image(parameter as string);
        }

        public ICommand ClickCommand { get; private set; }

        public virtual void OnClick()
        {
            bool isEnabled = this.IsEnabled;
        }

        public bool IsItemSelected { get { return _isItemSelected; } set { SetProperty(ref _isItemSelected, value, nameof(IsItemSelected)); } }
    }
}
