/*
 * Abstract base view model for one selectable item: it holds display text and tags and raises a
 * change notification through XtBaseVM on every set. Favorite state is not kept in a field. It is
 * read from and written to FavoritesToolsManager, keyed by the item's Guid. Tag clicks pass the
 * tag string to a caller-supplied SearchByTagAction. Subclasses supply IsEnabled and may override
 * the click hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SoldeVik.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public abstract class ItemViewModel : XtBaseVM
    {
        public event EventHandler<EventArgs> ShowMessage;

        bool _isItemSelected;

        public abstract bool IsEnabled { get; }

        public Guid Guid { get; protected set; }

        string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(() => Name);
            }
        }

        string _caption;
        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                OnPropertyChanged(() => Caption);
            }
        }

        string _category;
        public string Category
        {
            get => _category;
            set
            {
                _category = value;
                OnPropertyChanged(() => Category);
            }
        }

        string _description;
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Derived from Name on each read, e.g. Name "Export" gives "Export.png". Name's setter
        /// raises no change for Icon.
        /// </summary>
        public string Icon => Name + ".png";

        public bool IsFavorite
        {
            // The "B" format gives the braced Guid string. Lookup, Add and Remove all use this
            // same form, so the keys match.
            get => FavoritesToolsManager.IsFavorite(Guid.ToString("B"));
            set
            {
                // Assigning the value already stored makes no manager call and raises no
                // notification.
                if (!(IsFavorite == value))
                {
                    if (value)
                        FavoritesToolsManager.Add(Name, Guid.ToString("B"));
                    else
                        FavoritesToolsManager.Remove(Guid.ToString("B"));

                    OnPropertyChanged(() => IsFavorite);
                }
            }
        }

        public ICommand FavoriteCommand { get; }

        public virtual void OnFavoriteClick() { }

        IEnumerable<string> _tags;
        public IEnumerable<string> Tags
        {
            // A null or unset value reads as an empty sequence, so callers can enumerate without a
            // null check.
            get => _tags ?? Enumerable.Empty<string>();
            set
            {
                _tags = value;
                OnPropertyChanged(nameof(Tags));
            }
        }

        public string _videoURL;
        public string VideoId { get; protected set; }
        public Action<string> SearchByTagAction { get; set; }
        public ICommand TagClickCommand { get; }

        List<string> _tempTags;
        /// <summary>
        /// A parameter that is not a string reaches the action as null. When no action is set,
        /// nothing happens.
        /// </summary>
        public void SearchByTag(object parameter)
        {
            if (SearchByTagAction != null)
                SearchByTagAction(parameter as string);
        }

        public bool CanBeRecent;

        public ICommand ClickCommand { get; }

        public virtual void OnClick()
        {
            if (IsEnabled)
            {
            }
        }

        public bool IsItemSelected
        {
            get => _isItemSelected;
            set
            {
                _isItemSelected = value;
                OnPropertyChanged(() => IsItemSelected);
            }
        }

        /// <summary>
        /// Command-style adapters: the object parameter is dropped, except in the tag case, where
        /// it carries the tag.
        /// </summary>
        void ExecuteClick(object parameter)
        {
            OnClick();
        }

        void ExecuteFavoriteClick(object parameter)
        {
            OnFavoriteClick();
        }

        void ExecuteTagClick(object parameter)
        {
            SearchByTag(parameter);
        }
    }
}
