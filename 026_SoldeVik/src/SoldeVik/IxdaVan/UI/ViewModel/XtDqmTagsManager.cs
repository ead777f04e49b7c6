/*
 * Keeps a shared set of tags and records which query view models each tag is attached to, dropping
 * a tag once its last query is detached. Tags enter the set through AddTag, and a
 * collection-changed handler subscribes to each added tag's NameChanged and unsubscribes on
 * removal, re-raising renames as TagNameChanged with the tag as argument. GetTag finds an existing
 * tag by trimmed, case-insensitive name or builds a new one without adding it, and AttachTag
 * ignores tags not in Tags, so callers must call AddTag in between. Dispose drops the name
 * subscriptions and the collection handler.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    /// <summary>
    /// Manager for tag collection with observable and shared tags support.
    /// </summary>
    public sealed class XtDqmTagsManager : IDisposable , IXtDqmTagsScope
    {
        /// <summary>
        /// Maps each tag to its attached queries; an entry appears only through AttachTag and is
        /// removed together with the tag when its list becomes empty.
        /// </summary>
        private readonly Dictionary<XtDqmTag, ObservableCollection<XtDqmQueryVM>> _tagsQueries
            = new Dictionary<XtDqmTag, ObservableCollection<XtDqmQueryVM>>();

        private bool _disposed;

        public event EventHandler<XtDqmTag> TagNameChanged;

        public ObservableCollection<XtDqmTag> Tags { get; } = new ObservableCollection<XtDqmTag>();


        public XtDqmTagsManager()
        {
            // CollectionChangedEventManager is the WPF weak-event manager, so the handler does not
            // make Tags hold a strong reference to this manager.
            CollectionChangedEventManager.AddHandler(Tags, this.OnTagsCollectionChanged);
        }

        private void OnTagsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change subscriptions; every other action returns without
            // touching them.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (XtDqmTag tag in e.NewItems.OfType<XtDqmTag>())
                        {
                            SubscribeToTagEvents(tag);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (XtDqmTag tag in e.OldItems.OfType<XtDqmTag>())
                        {
                            UnsubscribeFromTagEvents(tag);
                        }
                    }
                    break;
                default:
                    return;
            }
        }

        private void SubscribeToTagEvents(XtDqmTag tag)
        {
            tag.NameChanged += OnTagNameChanged;
        }

        private void UnsubscribeFromTagEvents(XtDqmTag tag)
        {
            tag.NameChanged -= OnTagNameChanged;
        }

        private void OnTagNameChanged(object sender, EventArgs e)
        {
            EventHandler<XtDqmTag> handler = TagNameChanged;
            if (handler == null) return;
            // The sender is passed on as the tag; a sender that is not an XtDqmTag reaches
            // handlers as null.
            handler(this, sender as XtDqmTag);
        }

        public XtDqmTag GetTag(string tagName)
        {
            if (string.IsNullOrWhiteSpace(tagName))
            {
                return null;
            }

            // Trimming lets " Foo " and "foo" both match a tag named "Foo".
            tagName = tagName.Trim();
            var tag = Tags.FirstOrDefault(t => string.Equals(t.Name, tagName, StringComparison.OrdinalIgnoreCase));
            if (tag == null)
            {
                // The new tag gets this manager as its scope but is not put into Tags, so another
                // call with the same name builds another instance until AddTag is called.
                tag = new XtDqmTag(tagName, this);
            }

            return tag;
        }

        public bool TagExists(string tagName)
        {
            if (string.IsNullOrWhiteSpace(tagName))
            {
                return false;
            }

            tagName = tagName.Trim();
            return Tags.Any(t => string.Equals(t.Name, tagName, StringComparison.OrdinalIgnoreCase));
        }

        public void AddTag(XtDqmTag tag)
        {
            // Contains uses the tag's equality, so an equal tag is never added twice.
            if (tag == null || Tags.Contains(tag))
            {
                return;
            }

            Tags.Add(tag);
        }

        public void DetachTag(XtDqmTag tag, XtDqmQueryVM query)
        {
            if (tag == null)
                return;

            ObservableCollection<XtDqmQueryVM> tagQueries;
            if (!_tagsQueries.TryGetValue(tag, out tagQueries))
                return;

            tagQueries.Remove(query);
            // Example: a tag attached to queries A and B stays after A is detached, and after B it
            // leaves both Tags and the map, which also unsubscribes its NameChanged.
            if (!tagQueries.Any())
            {
                Tags.Remove(tag);
                _tagsQueries.Remove(tag);
            }
        }

        public void DetachAllTags(XtDqmQueryVM query)
        {
            // Keys are copied into a list first because DetachTag may remove entries from
            // _tagsQueries, which cannot change while it is being enumerated.
            var affected = _tagsQueries
                .Where(kv => kv.Value != null && kv.Value.Contains(query))
                .Select(kv => kv.Key)
                .ToList();

            foreach (var tag in affected)
            {
                DetachTag(tag, query);
            }
        }

        public void AttachTag(XtDqmTag tag, XtDqmQueryVM query)
        {
            if (tag == null || query == null || !Tags.Contains(tag)) return;

            ObservableCollection<XtDqmQueryVM> queryCollection;
            if (!_tagsQueries.TryGetValue(tag, out queryCollection))
            {
                _tagsQueries.Add(tag, queryCollection = new ObservableCollection<XtDqmQueryVM>());
            }

            // A query is stored once per tag however often it is attached.
            if (!queryCollection.Contains(query))
            {
                queryCollection.Add(query);
            }
        }

        public ObservableCollection<XtDqmQueryVM> GetQueries(XtDqmTag tag)
        {
            ObservableCollection<XtDqmQueryVM> queryCollection;
            // Returns the live collection, or null rather than an empty one for a tag with no
            // attached queries.
            return _tagsQueries.TryGetValue(tag, out queryCollection)
                ? queryCollection : null;
        }

        /// <summary>
        /// Gets a tag by name, excluding a specific tag.
        /// </summary>
        public XtDqmTag GetTagByName(string name, XtDqmTag excludeTag)
        {
            // Unlike GetTag, the name is not trimmed here; passing a tag as excludeTag finds any
            // other tag that has the same name.
            return Tags.FirstOrDefault(t => (t != excludeTag) && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        #region IDisposable Support

        private void Dispose(bool disposing)
        {
            // Calls after the first do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    foreach (var tag in Tags)
                    {
                        UnsubscribeFromTagEvents(tag);
                    }
                    // Tags and _tagsQueries keep their contents after disposal.
                    CollectionChangedEventManager.RemoveHandler(Tags, OnTagsCollectionChanged);
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
