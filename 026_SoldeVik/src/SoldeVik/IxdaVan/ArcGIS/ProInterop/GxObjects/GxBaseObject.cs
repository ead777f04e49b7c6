/*
 * Base for catalog items that stand for one file on disk. Name, FullName and BaseName are all
 * derived from _path, and Rename and Delete act on that file. Attach stores the parent and
 * catalog, and Detach clears them. Each image getter returns the same index for the selected and
 * unselected states. Subclasses supply the category, internal name, context menu and property
 * editing.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGIS.ProInterop;
using System.IO;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects
{
    public abstract class GxBaseObject : IGxObject, IGxObjectUI, IGxObjectEdit
    {
        protected string _path;
        private readonly int _smallImageIndex;
        private readonly int _largeImageIndex;
        private IGxObject _parent;
        private IGxCatalog _gxCatalog;

        public abstract string Category { get; }
        public abstract IName InternalObjectName { get; }
        public abstract UID ContextMenu { get; }

        public abstract void EditProperties(int hParent);

        public string Name
        {
            // The name includes the extension, so "C:\data\roads.lyrx" gives "roads.lyrx", while
            // BaseName gives "roads".
            get { return Path.GetFileName(_path); }
        }

        public string FullName
        {
            get { return _path; }
        }

        public string BaseName
        {
            get { return Path.GetFileNameWithoutExtension(_path); }
        }

        public IGxObject Parent
        {
            get { return _parent; }
        }

        public UID ClassID
        {
            // The GUID comes from the runtime type in braced "B" format, so each subclass reports
            // the Guid attribute of its own COM class rather than one shared id.
            get { return new UIDClass { Value = GetType().GUID.ToString("B"), SubType = 0 }; }
        }

        public bool IsValid
        {
            get { return true; }
        }

        public void Attach(IGxObject parent, IGxCatalog catalog)
        {
            // Delete calls _parent.Refresh, so Attach must have run with a parent before Delete is
            // used.
            _parent = parent;
            _gxCatalog = catalog;
        }

        public void Detach()
        {
            _parent = null;
            _gxCatalog = null;
        }

        public virtual void Refresh()
        {
        }

        public int SmallImage
        {
            get { return _smallImageIndex; }
        }

        public int SmallSelectedImage
        {
            get { return _smallImageIndex; }
        }

        public int LargeImage
        {
            get { return _largeImageIndex; }
        }

        public int LargeSelectedImage
        {
            get { return _largeImageIndex; }
        }

        public UID NewMenu
        {
            get { return null; }
        }
        public bool CanCopy()
        {
            return true;
        }

        public bool CanRename()
        {
            return true;
        }

        public void Rename(string newShortName)
        {
            // The file stays in its current directory, and newShortName is used as the whole file
            // name, extension included, because Name also includes it.
            string newPath = Path.Combine(Path.GetDirectoryName(_path), newShortName);

            try
            {
                File.Move(_path, newPath);
                // _path changes only after File.Move succeeds; on any failure the error is logged,
                // _path keeps the old value and nothing is rethrown.
                _path = newPath;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "Rename failed: " + _path + " -> " + newPath);
            }
        }

        public bool CanDelete()
        {
            return true;
        }

        public void Delete()
        {
            try
            {
                // The order is: remove the file, let the parent refresh its children, then clear
                // the links. An exception at any step is logged and swallowed, which skips the
                // steps after it, so the object can stay attached.
                File.Delete(_path);
                _parent.Refresh();
                Detach();
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "Delete failed: " + _path);
            }
        }
    }
}
