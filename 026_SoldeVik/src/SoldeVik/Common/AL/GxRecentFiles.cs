/*
 * Catalog node that shows the recent-files history held by GxRecentFilesManager as children in the
 * ArcGIS catalog tree. Attach loads every stored path as an unresolved entry without searching the
 * catalog. The enumerator returned by Children resolves each entry on first visit, skips paths the
 * catalog cannot find, and attaches found objects to this node. Entries are keyed and sorted by
 * path, so a path appears once and children come in path order. The node listens to the manager's
 * OnClean event and rebuilds its list through Refresh.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Properties;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Common.AL
{
    /// <summary>
    /// COM registration attributes. ClassID returns this same Guid in braced form.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.Common.AL.GxRecentFiles")]
    [Guid("49c1df64-bfe8-46ca-926b-4921d88d399d")]
    public sealed class GxRecentFiles : IName, IGxObject, IGxObjectUI, IGxObjectContainer
    {
        #region Проеделения

        private readonly IntPtr _smallImage;
        private readonly IntPtr _largeImage;

        /// <summary>
        /// Родитель данного объекта в дереве каталога ArcGis
        /// </summary>
        private IGxObject _parent;

        /// <summary>
        /// Объект каталога ArcGis
        /// </summary>
        private IGxCatalog _catalog;

        /// <summary>
        /// Список объект истории
        /// </summary>
        private readonly SortedList<string, RecentEntry> _children;

        #endregion Проеделения

        #region Конструкторы [1]

        /// <summary>
        /// Создает новый объект и инициализирует его иконки и другие поля
        /// </summary>
        public GxRecentFiles()
        {
            _children = new SortedList<string, RecentEntry>();

            var bitmap = Resources.ImageResource19;
            var smallbitmap = Resources.ImageResource11;

            // GetHbitmap creates a new GDI object on each call, so the handles are made once here
            // and deleted once in the finalizer.
            _largeImage = bitmap.GetHbitmap();
            _smallImage = smallbitmap.GetHbitmap();

            // Subscribing to the singleton manager lets a history clean trigger Refresh on this
            // node.
            GxRecentFilesManager.Instance.OnClean += InstanceOnOnClean;
        }

        ~GxRecentFiles()
        {
            if(_smallImage != IntPtr.Zero)
                NativeMethods.DeleteObject(_smallImage);

            if(_largeImage != IntPtr.Zero)
                NativeMethods.DeleteObject(_largeImage);

            GxRecentFilesManager.Instance.OnClean -= InstanceOnOnClean;
        }

        #endregion Конструкторы [1]

        #region Методы [4/5]

        /// <summary>
        /// Binds the node to its catalog position and rebuilds the entries from the stored paths.
        /// Paths are added unresolved, so no catalog lookup happens here and missing paths are
        /// filtered out only during enumeration.
        /// </summary>
        public void Attach(IGxObject parent, IGxCatalog catalog)
        {
            _parent = parent;
            _catalog = catalog;
            _children.Clear();

            foreach (var path in GxRecentFilesManager.Instance)
            {
                AddPath(path);
            }
        }

        public void Detach()
        {
            _parent = null;
            _catalog = null;
            _children.Clear();
        }

        /// <summary>
        /// Entries are keyed by the object's catalog path. A new path adds a resolved entry, an
        /// unresolved entry for that path takes this object as its target, and an already resolved
        /// entry keeps its old target. The passed object is returned in every case.
        /// </summary>
        public IGxObject AddChild(IGxObject child)
        {
            var objPath = child.CreatePath();

            RecentEntry value;
            if (!_children.TryGetValue(objPath, out value))
            {
                _children.Add(objPath, new RecentEntry { Target = child, Path = objPath, IsResolved = true });
            }
            else if (!value.IsResolved)
            {
                value.Target = child;
                // сделаем его снова доступным
                value.IsResolved = true;
            }

            return child;
        }

        public void DeleteChild(IGxObject child)
        {
            var objPath = child.CreatePath();

            // A path that is not in the list is ignored.
            if (_children.ContainsKey(objPath))
            {
                _children.Remove(objPath);
            }
        }

        public IEnumGxObject Children
        {
            // Each access creates a new enumerator positioned before the first entry.
            get { return new RecentEnumerator(this); }
        }

        #endregion Методы [4/5]

        #region Свойства [7/10]

        public string Category
        {
            get { return Resources.TextResource18; }
        }

        public string BaseName
        {
            get { return Resources.TextResource18; }
        }

        public string Name
        {
            get { return Resources.TextResource18; }
        }

        public string FullName
        {
            get { return Resources.TextResource18; }
        }

        public IName InternalObjectName
        {
            get { return this; }
        }

        public IGxObject Parent
        {
            get { return _parent; }
        }

        public UID ClassID
        {
            get
            {
                return new UIDClass
                {
                    Value = GetType().GUID.ToString("B"),
                    SubType = 0
                };
            }
        }

        public bool IsValid
        {
            // Valid only while attached, because Detach clears the catalog reference.
            get { return _catalog != null; }
        }

        public bool HasChildren
        {
            // True regardless of the entries, while AreChildrenViewable is the check that depends
            // on the entry count.
            get { return true; }
        }

        public bool AreChildrenViewable
        {
            get { return _children.Count > 0; }
        }

        public int SmallImage
        {
            get { return _smallImage.ToInt32(); }
        }

        public int SmallSelectedImage
        {
            get { return _smallImage.ToInt32(); }
        }

        public int LargeImage
        {
            get { return _largeImage.ToInt32(); }
        }

        public int LargeSelectedImage
        {
            get { return _largeImage.ToInt32(); }
        }

        public UID ContextMenu
        {
            get { return new UIDClass(); }
        }

        public UID NewMenu
        {
            get { return new UIDClass(); }
        }

        #endregion Свойства [7/10]

        #region Методы [1/1]

        public object Open()
        {
            return null;
        }

        #endregion Методы [1/1]

        #region Обновление

        /// <summary>
        /// Unlike Attach, resolves every stored path at once through GxObjectUtils.FindChild and
        /// adds only the paths that return an object, so the rebuilt list holds only resolved
        /// entries.
        /// </summary>
        public void Refresh()
        {
            _children.Clear();

            foreach (var path in GxRecentFilesManager.Instance)
            {
                var obj = GxObjectUtils.FindChild(_catalog, path);
                if (obj != null)
                {
                    AddChild(obj);
                }
            }
        }

        public string NameString
        {
            get { return Name; }
            // The setter ignores the value, and the name always comes from the resource string.
            set { }
        }

        /// <summary>
        /// Добавляет путь из истории без поиска объекта в каталоге
        /// </summary>
        private void AddPath(string path)
        {
            // An existing entry for the path is left as it is, so duplicate history paths give one
            // child.
            if (!_children.ContainsKey(path))
            {
                _children.Add(path, new RecentEntry { Path = path, IsResolved = false });
            }
        }

        private void InstanceOnOnClean(object sender, EventArgs e)
        {
            Refresh();
        }
        #endregion

        #region Поля истории
        /// <summary>
        /// One history item. Path is the sorted-list key, Target is the catalog object once it has
        /// been looked up, and IsResolved records that a lookup was done even when it found
        /// nothing.
        /// </summary>
        private sealed class RecentEntry
        {
            private IGxObject _target;

            private string _path;

            private bool _isResolved;

            public IGxObject Target
            {
                get { return _target; }
                set { _target = value; }
            }

            public string Path
            {
                get { return _path; }
                set { _path = value; }
            }

            public bool IsResolved
            {
                get { return _isResolved; }
                set { _isResolved = value; }
            }
        }
        #endregion

        #region Перечислитель
        private sealed class RecentEnumerator : IEnumGxObject
        {
            private readonly GxRecentFiles _parent;
            /// <summary>
            /// Starts at -1 and is pre-incremented in Next, so the first call reads index 0.
            /// </summary>
            private int _position = -1;

            public RecentEnumerator(GxRecentFiles parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// Walks the parent's sorted entries from the current position. An unresolved entry is
            /// looked up in the catalog once and marked resolved. If the lookup finds nothing, the
            /// loop moves on to the next entry. Null is returned when the index passes the last
            /// entry.
            /// </summary>
            public IGxObject Next()
            {
                IGxObject obj = null;

                while (true)
                {
                    // Если дошли до кционца перечислителя, то вернем null
                    if (++_position >= _parent._children.Count)
                    {
                        break;
                    }

                    var item = _parent._children.Values[_position];
                    if (!item.IsResolved)
                    {
                        item.Target = _parent._catalog.FindChild(item.Path);
                        item.IsResolved = true;
                        // если объект не был найден в каталоге, перейдем к следующему
                        if (item.Target == null)
                        {
                            // Example: with three unresolved entries where only the second path is
                            // missing from the catalog, the first call returns entry 0, the second
                            // call looks up entry 1, finds nothing and returns entry 2, and the
                            // third call returns null.
                            continue;
                        }
                    }

                    obj = item.Target;
                    break;
                }

                // An object that is not yet valid is attached with this node as its parent. A
                // failure is logged and the object is still returned.
                if (obj != null && !obj.IsValid)
                {
                    try
                    {
                        // Присоединимся к объекту перечисления
                        obj.Attach(_parent, _parent._catalog);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "Ошибка присоединения");
                    }
                }
                return obj;
            }

            public void Reset()
            {
                // Restores the start position, while resolved entries keep their lookup results.
                _position = -1;
            }
        }
        #endregion
    }
}
