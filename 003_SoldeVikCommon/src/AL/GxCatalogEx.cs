/*
 * Wraps a catalog object created through COM and exposes it under the same set of catalog
 * interfaces. Nearly every member casts the inner object to the matching interface and forwards
 * the call. The wrapper adds behaviour in one place, the child enumeration: it copies the inner
 * catalog's children and appends one recent-files node, which is attached to the wrapper the first
 * time children are requested. Events, selection, file operations, factories and paste support all
 * live in the inner object, so changes made through the wrapper land there.
 */
using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.Common.AL
{
    /// <summary>
    /// Every interface listed here must also be implemented by the inner object. Each forwarding
    /// member casts to it, and a failed cast throws InvalidCastException at run time.
    /// </summary>
    public class GxCatalogEx : IGxCatalog, IGxCatalogEventsDisp_Event, IGxObject, IGxObjectUI, IGxObjectContainer, IGxObjectEdit, IGxPasteTarget, IGxFile, IComPropertySheetEvents, ESRI.ArcGIS.Display.IConnectionPointContainer, IGxObjectFactories, IGxPasteTargetHelper, IGxDataElement, IGxDataElementHelper, IGxObjectSort
    {
        #region Fields

        /// <summary>
        /// The inner catalog that receives every forwarded call; it is assigned once in the
        /// constructor and never replaced.
        /// </summary>
        readonly IGxCatalog _catalog;
        /// <summary>
        /// Extra child node listed after the inner catalog's own children; it is created here but
        /// attached only later, in Children.
        /// </summary>
        readonly GxRecentFiles _recentFiles;

        #endregion

        public GxCatalogEx()
        {
            _recentFiles = new GxRecentFiles();
            // Looks up the COM class registered for this class id. Activator.CreateInstance then
            // creates the inner object and throws if no class is registered under that id, and the
            // cast fails if the class does not implement IGxCatalog.
            Type catalogType = Type.GetTypeFromCLSID(new Guid("00000000-0000-0000-0000-000000000000"));
            _catalog = (IGxCatalog)Activator.CreateInstance(catalogType);
        }

        #region IGxObjectContainer Members

        /// <summary>
        /// Builds a new list on each call, so the caller gets a snapshot: the inner children in
        /// enumeration order, followed by the recent-files node. For example, inner children A and
        /// B give A, B, recent files.
        /// </summary>
        public IEnumGxObject Children
        {
            get
            {
                // Parent stays null until the first Attach. The node is therefore attached only
                // once, on the first enumeration, with the wrapper as both its parent and its
                // catalog.
                if (_recentFiles.Parent == null)
                {
                    _recentFiles.Attach(this, this);
                }
                IEnumGxObject children = ((IGxObjectContainer)_catalog).Children;
                GxList list = new GxList();
                // Next returns null after the last inner child, which ends the copy loop.
                IGxObject child = children.Next();
                while (child != null)
                {
                    list.Add(child);
                    child = children.Next();
                }
                list.Add(_recentFiles);
                // Reset puts the enumerator back at its start before it is handed out, so the
                // caller's first Next returns the first child.
                list.Reset();
                return list;
            }
        }

        /// <summary>
        /// Always true, because the recent-files node is always added, even when the inner catalog
        /// has no children.
        /// </summary>
        public bool HasChildren
        {
            get { return true; }
        }

        public bool AreChildrenViewable
        {
            get { return true; }
        }

        /// <summary>
        /// Goes to the inner catalog only; the recent-files node exists only in the lists that
        /// Children builds.
        /// </summary>
        public IGxObject AddChild(IGxObject child)
        {
            return ((IGxObjectContainer)_catalog).AddChild(child);
        }

        public void DeleteChild(IGxObject child)
        {
            ((IGxObjectContainer)_catalog).DeleteChild(child);
        }

        #endregion

        #region IComPropertySheetEvents Members

        public void OnApply()
        {
            ((IComPropertySheetEvents)_catalog).OnApply();
        }

        #endregion

        #region IConnectionPointContainer Members

        public void EnumConnectionPoints(out ESRI.ArcGIS.Display.IEnumConnectionPoints ppEnum)
        {
            ((ESRI.ArcGIS.Display.IConnectionPointContainer)_catalog).EnumConnectionPoints(out ppEnum);
        }

        public void FindConnectionPoint(ref Guid riid, out ESRI.ArcGIS.Display.IConnectionPoint ppCP)
        {
            ((ESRI.ArcGIS.Display.IConnectionPointContainer)_catalog).FindConnectionPoint(ref riid, out ppCP);
        }

        #endregion

        #region IGxCatalog Members

        /// <summary>
        /// IGxCatalog.Close with no arguments. The IGxFile Close(bool) further down is a separate
        /// member, and both reach the inner object through different interfaces.
        /// </summary>
        public void Close()
        {
            _catalog.Close();
        }

        public IGxFolder ConnectFolder(string folderPath)
        {
            return _catalog.ConnectFolder(folderPath);
        }

        public void DisconnectFolder(string folderPath)
        {
            _catalog.DisconnectFolder(folderPath);
        }

        public void ObjectAdded(IGxObject gxObject)
        {
            _catalog.ObjectAdded(gxObject);
        }

        public void ObjectDeleted(IGxObject gxObject)
        {
            _catalog.ObjectDeleted(gxObject);
        }

        public void ObjectChanged(IGxObject gxObject)
        {
            _catalog.ObjectChanged(gxObject);
        }

        public void ObjectRefreshed(IGxObject gxObject)
        {
            _catalog.ObjectRefreshed(gxObject);
        }

        public string ConstructFullName(IGxObject gxObject)
        {
            return _catalog.ConstructFullName(gxObject);
        }

        /// <summary>
        /// numFound is filled by the inner catalog's own lookup.
        /// </summary>
        public object GetObjectFromFullName(string fullName, out int numFound)
        {
            return _catalog.GetObjectFromFullName(fullName, out numFound);
        }

        public IGxFileFilter FileFilter
        {
            get { return _catalog.FileFilter; }
        }

        /// <summary>
        /// Write-only: the value goes straight to the inner catalog and cannot be read back through
        /// this wrapper.
        /// </summary>
        public string Location
        {
            set { _catalog.Location = value; }
        }

        /// <summary>
        /// Selection state lives in the inner catalog, so SelectedObject and Selection report what
        /// it holds.
        /// </summary>
        public IGxObject SelectedObject
        {
            get { return _catalog.SelectedObject; }
        }

        public IGxSelection Selection
        {
            get { return _catalog.Selection; }
        }

        #endregion

        #region IGxCatalogEvents Members

        /// <summary>
        /// Add and remove subscribe the handler directly on the inner catalog's event. The wrapper
        /// keeps no handler list, and the events are raised by the inner object.
        /// </summary>
        public event IGxCatalogEventsDisp_OnObjectRefreshedEventHandler OnObjectRefreshed
        {
            add { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectRefreshed += value; }
            remove { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectRefreshed -= value; }
        }

        public event IGxCatalogEventsDisp_OnObjectChangedEventHandler OnObjectChanged
        {
            add { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectChanged += value; }
            remove { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectChanged -= value; }
        }

        public event IGxCatalogEventsDisp_OnObjectDeletedEventHandler OnObjectDeleted
        {
            add { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectDeleted += value; }
            remove { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectDeleted -= value; }
        }

        public event IGxCatalogEventsDisp_OnObjectAddedEventHandler OnObjectAdded
        {
            add { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectAdded += value; }
            remove { ((IGxCatalogEventsDisp_Event)_catalog).OnObjectAdded -= value; }
        }

        public event IGxCatalogEventsDisp_OnRefreshAllEventHandler OnRefreshAll
        {
            add { ((IGxCatalogEventsDisp_Event)_catalog).OnRefreshAll += value; }
            remove { ((IGxCatalogEventsDisp_Event)_catalog).OnRefreshAll -= value; }
        }

        #endregion

        #region IGxDataElement Members

        public IDataElement GetDataElement(IDEBrowseOptions browseOptions)
        {
            return ((IGxDataElement)_catalog).GetDataElement(browseOptions);
        }

        #endregion

        #region IGxDataElementHelper Members

        public void RetrieveDEFullProperties(IDataElement dataElement)
        {
            ((IGxDataElementHelper)_catalog).RetrieveDEFullProperties(dataElement);
        }

        public void RetrieveDEBaseProperties(IDataElement dataElement)
        {
            ((IGxDataElementHelper)_catalog).RetrieveDEBaseProperties(dataElement);
        }

        #endregion

        #region IGxFile Members

        /// <summary>
        /// The IGxFile members pass straight through to the inner object's file implementation.
        /// </summary>
        public void New()
        {
            ((IGxFile)_catalog).New();
        }

        public void Open()
        {
            ((IGxFile)_catalog).Open();
        }

        public void Close(bool saveChanges)
        {
            ((IGxFile)_catalog).Close(saveChanges);
        }

        public void Edit()
        {
            ((IGxFile)_catalog).Edit();
        }

        public void Save()
        {
            ((IGxFile)_catalog).Save();
        }

        public string Path
        {
            get { return ((IGxFile)_catalog).Path; }
            set { ((IGxFile)_catalog).Path = value; }
        }

        #endregion

        #region IGxObject Members

        /// <summary>
        /// Attach and Detach change the inner object's parent, not anything held by the wrapper;
        /// Parent below reads it back from there.
        /// </summary>
        public void Attach(IGxObject parent, IGxCatalog pCatalog)
        {
            ((IGxObject)_catalog).Attach(parent, pCatalog);
        }

        public void Detach()
        {
            ((IGxObject)_catalog).Detach();
        }

        public void Refresh()
        {
            ((IGxObject)_catalog).Refresh();
        }

        public bool IsValid
        {
            get { return ((IGxObject)_catalog).IsValid; }
        }

        public IName InternalObjectName
        {
            get { return ((IGxObject)_catalog).InternalObjectName; }
        }

        public UID ClassID
        {
            get { return ((IGxObject)_catalog).ClassID; }
        }

        /// <summary>
        /// Comes from the inner catalog, so it reflects whatever was passed to Attach on this
        /// wrapper.
        /// </summary>
        public IGxObject Parent
        {
            get { return ((IGxObject)_catalog).Parent; }
        }

        public string Category
        {
            get { return ((IGxObject)_catalog).Category; }
        }

        public string BaseName
        {
            get { return ((IGxObject)_catalog).BaseName; }
        }

        public string FullName
        {
            get { return ((IGxObject)_catalog).FullName; }
        }

        public string Name
        {
            get { return ((IGxObject)_catalog).Name; }
        }

        #endregion

        #region IGxObjectEdit Members

        public bool CanRename()
        {
            return ((IGxObjectEdit)_catalog).CanRename();
        }

        public void Rename(string newShortName)
        {
            ((IGxObjectEdit)_catalog).Rename(newShortName);
        }

        public bool CanDelete()
        {
            return ((IGxObjectEdit)_catalog).CanDelete();
        }

        public void Delete()
        {
            ((IGxObjectEdit)_catalog).Delete();
        }

        public void EditProperties(int hParent)
        {
            ((IGxObjectEdit)_catalog).EditProperties(hParent);
        }

        public bool CanCopy()
        {
            return ((IGxObjectEdit)_catalog).CanCopy();
        }

        #endregion

        #region IGxObjectFactories Members

        /// <summary>
        /// Indexes refer to the inner catalog's factory list, whose size Count reports.
        /// </summary>
        public void EnableGxObjectFactory(int index, bool enabled)
        {
            ((IGxObjectFactories)_catalog).EnableGxObjectFactory(index, enabled);
        }

        public int Count
        {
            get { return ((IGxObjectFactories)_catalog).Count; }
        }

        public bool get_IsEnabled(int index)
        {
            return ((IGxObjectFactories)_catalog).get_IsEnabled(index);
        }

        public UID get_GxObjectFactoryCLSID(int index)
        {
            return ((IGxObjectFactories)_catalog).get_GxObjectFactoryCLSID(index);
        }

        public IGxObjectFactory get_GxObjectFactory(int index)
        {
            return ((IGxObjectFactories)_catalog).get_GxObjectFactory(index);
        }

        public IEnumGxObjectFactory EnabledGxObjectFactories
        {
            get { return ((IGxObjectFactories)_catalog).EnabledGxObjectFactories; }
        }

        #endregion

        #region IGxObjectSort Members

        /// <summary>
        /// Both getter and setter go to the inner catalog. The list built by Children keeps copy
        /// order, with the recent-files node last.
        /// </summary>
        public bool SortEnabled
        {
            get { return ((IGxObjectSort)_catalog).SortEnabled; }
            set { ((IGxObjectSort)_catalog).SortEnabled = value; }
        }

        #endregion

        #region IGxObjectUI Members

        /// <summary>
        /// Menu ids and image indexes are taken from the inner catalog unchanged.
        /// </summary>
        public UID NewMenu
        {
            get { return ((IGxObjectUI)_catalog).NewMenu; }
        }

        public UID ContextMenu
        {
            get { return ((IGxObjectUI)_catalog).ContextMenu; }
        }

        public int LargeSelectedImage
        {
            get { return ((IGxObjectUI)_catalog).LargeSelectedImage; }
        }

        public int LargeImage
        {
            get { return ((IGxObjectUI)_catalog).LargeImage; }
        }

        public int SmallSelectedImage
        {
            get { return ((IGxObjectUI)_catalog).SmallSelectedImage; }
        }

        public int SmallImage
        {
            get { return ((IGxObjectUI)_catalog).SmallImage; }
        }

        #endregion

        #region IGxPasteTarget Members

        /// <summary>
        /// IGxPasteTarget version; moveOperation is passed by ref so the inner catalog can change
        /// it.
        /// </summary>
        public bool CanPaste(IEnumName names, ref bool moveOperation)
        {
            return ((IGxPasteTarget)_catalog).CanPaste(names, ref moveOperation);
        }

        public bool Paste(IEnumName names, ref bool moveOperation)
        {
            return ((IGxPasteTarget)_catalog).Paste(names, ref moveOperation);
        }

        #endregion

        #region IGxPasteTargetHelper Members

        /// <summary>
        /// IGxPasteTargetHelper overload, told apart from the one above by its parameter list; here
        /// moveOperation is an out value set by the inner catalog.
        /// </summary>
        public bool CanPaste(IName name, IGxObject target, out bool moveOperation)
        {
            return ((IGxPasteTargetHelper)_catalog).CanPaste(name, target, out moveOperation);
        }

        public bool Paste(IName name, IGxObject target, ref bool moveOperation)
        {
            return ((IGxPasteTargetHelper)_catalog).Paste(name, target, ref moveOperation);
        }

        #endregion
    }
}
