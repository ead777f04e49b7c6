/*
 * Exposes one saved GeoRSS connection file as a COM-visible catalog node that can hold
 * feature-class children and supports renaming, deletion and property queries. The COM register
 * and unregister hooks add or remove the class's CLSID key in the GxRootObjects category. Attach
 * subscribes to the shared GeoRssNotifier so that feed changes mark the node Invalid, and the
 * node's icons are picked from a static state-to-bitmap table keyed by the state stored in
 * GeoRssFeed.FeedsStates under the file's base name. Children are rebuilt lazily from the wrapped
 * IGxDataset whenever _refreshRequired is set. Refresh, Rename and URL changes rewrite the
 * connection file, the stored connection list and any ArcMap layers that point at the connection.
 */
#region + Using Statements

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;

#endregion

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
  // When this class is registered as a COM class it gets added to the GxRootObjects category
  // that ties back to this class. This is the GxObject extensions hook.

  [Guid("4EFD01F9-B798-4CFD-9EDC-71B0C0E01A4B")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.GxObjects.GeoRssConnectionObject")]
  [ComVisible(true)]
  public sealed class GeoRssConnectionObject
    : IGxObject, IGxObjectUI, IGxObjectEdit, IGxObjectContainer, IGxObjectProperties
  {
	  #region + Class static members...
	  
	  /// <summary>
	  /// Maps a connection state to four bitmap handles; the static constructor fills it for Valid,
	  /// Invalid and Unknown, and the image getters index it directly with the current State.
	  /// </summary>
	  private static readonly Dictionary<SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState, global::IxdaVan.BitmapHandles> _stateImages;
      
      /// <summary>
      /// Registers the object with ArcGIS (but not yet with ArcMap).
      /// </summary>
	  [ComRegisterFunction]
	  [ComVisible(false)]
      private static void RegisterFunction(Type registerType)
      {
        // Add the AGS Explorer Root Object association
        RegisterExplorerRootObjectCategory(registerType);
      }

      /// <summary>
      /// Removes the ArcObjects registrations for this object.
      /// </summary>
      /// <param name="registerType">Type of the register.</param>
      [ComUnregisterFunction]
	  [ComVisible(false)]
      private static void UnregisterFunction(Type registerType)
      {
        // remove the AGS Explorer Root Object's association
        UnregisterExplorerRootObjectCategory(registerType);
      }

      /// <summary>
      /// Registers the core ArcObjects GxRootObject GUID association (this creates the Root Table Object for ArcCatalog)
      /// </summary>
      /// <param name="registerType">Type of the register.</param>
      private static void RegisterExplorerRootObjectCategory(Type registerType)
      {
        // The doubled braces produce literal braces around the GUID, so a class GUID g yields the
        // key HKEY_CLASSES_ROOT\CLSID\{g}.
        GxRootObjects.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
      }
   
      /// <summary>
      /// Unregisters the core ArcObjects GxRootObject GUID association
      /// </summary>
      /// <param name="registerType">Type of the register.</param>
      private static void UnregisterExplorerRootObjectCategory(Type registerType)
      {
        // Builds the key in exactly the same format as registration, so it names the same entry.
        GxRootObjects.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
      }
		
      #endregion
	
	  #region + Object specific members...
      
      /// <summary>
      /// Cached child nodes; BuildChildren empties and refills this array, and Children returns the
      /// same object cast to an enumeration.
      /// </summary>
      private IGxObjectArray _children = new GxObjectArrayClass();
      private IGxObject _parent;
      private IGxCatalog _catalog;
      /// <summary>
      /// Depends on the parent's full name, so it stays unset until Attach runs or SetFilePath is
      /// called while attached.
      /// </summary>
      private string _fullName;
      private string _name;
      private string _baseName;
      private string _filePath;
      /// <summary>
      /// Starts true so that the first read of Children builds the list.
      /// </summary>
      private bool _refreshRequired = true;
      /// <summary>
      /// Wrapped dataset node that supplies the children, the internal name, the dataset name and
      /// the properties dialog.
      /// </summary>
      private IGxDataset _gxDataset;
      
      public GeoRssConnectionObject(string filePath, IGxDataset gxDataset)
      {
        SetFilePath(filePath);
        _gxDataset = gxDataset;
      }
      
      /// <summary>
      /// Derives both names from the path; for example, a path ending in Quakes.ext gives _baseName
      /// "Quakes" and _name "Quakes.ext". The base name is the key for the state, feed and
      /// connection lookups, while _name is used to find map layers.
      /// </summary>
      private void SetFilePath(string value)
      {
        _filePath = value;
        _baseName = Path.GetFileNameWithoutExtension(value);
        _name = Path.GetFileName(value);
        if (_parent != null) _fullName = Path.Combine(_parent.FullName, _baseName);
      }
      
      /// <summary>
      /// This gets called when GeoRss feeds are modified in order to mark this connection
      /// as out of date.
      /// </summary>
      private void FeedsChanged(SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.NotifyArgs args)
      {
        // The notifier reports changes for every connection, so this returns early unless the
        // modified list contains this node's base name. Setting State also asks the catalog to
        // redraw the node.
        if (!args.ModifiedFeeds.Contains(BaseName)) return;
        State = SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Invalid;
      }
      
      /// <summary>
      /// Build the child feature class objects from the datasets of the connection.
      /// </summary>
      private void BuildChildren()
      {
        // Returns while the cache is current; Refresh sets the flag back to true before calling
        // here.
        if (!_refreshRequired)
        {
          return;
        }
        IGxObjectArray children = _children;
        children.Empty();
        IEnumGxObject enumChildren = ((IGxObjectContainer) _gxDataset).Children;
        // A null enumeration leaves the list empty but still clears the flag, so later reads do
        // not retry until the next Refresh.
        if (enumChildren == null)
        {
          _refreshRequired = false;
          return;
        }
        enumChildren.Reset();
        IGxObject child;
        while ((child = enumChildren.Next()) != null)
        {
          // Children that are not datasets are skipped. Each dataset is wrapped in a
          // GeoRssFeatureClassObject and attached to this node, and Insert(-1) appends it to the
          // end of the list.
          if (!(child is IGxDataset))
          {
            continue;
          }
          
          GeoRssFeatureClassObject feature = new GeoRssFeatureClassObject((IGxDataset)child);
          feature.Attach(this, _catalog);
          _children.Insert(-1, feature);
        }
        _refreshRequired = false;
      }
      
      private SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState State
      {
        get
        {
          // Reads a shared static dictionary, so every node with the same base name sees the same
          // state; Unknown is returned when nothing has been stored yet.
          return SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.FeedsStates.TryGetValue(BaseName, 
            out SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState state)
            ? state
            : SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Unknown;
        }
        set
        {
          // Writes the shared state first and then calls ObjectRefreshed so the catalog re-reads
          // the icons; the call is skipped while the node is detached.
          SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.FeedsStates[BaseName] = value;
          if (_catalog != null) _catalog.ObjectRefreshed(this);
        }
      }
      
      /// <summary>
      /// Does nothing when the connections are equal. When only the name differs (same URL,
      /// ignoring case), it takes the rename path. Otherwise it resets the notifier, deletes the
      /// file and replaces the stored properties under the old base name. Only then does it switch
      /// the path, because SetFilePath changes BaseName and so the result of the GeoRssConnection
      /// lookup that Refresh uses.
      /// </summary>
      internal void UpdateConnection(SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnection connection)
      {
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnection existingConnection = GeoRssConnection;
        if (!existingConnection.Equals(connection))
        {
          if (String.Equals(existingConnection.Url, connection.Url, StringComparison.OrdinalIgnoreCase))
          {
            UpdateDatasources(connection);
            return;
          }
          SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.Instance.Reset(BaseName);
          File.Delete(_filePath);
          SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnections.Instance.ChangeConnectionProperties(BaseName, connection);
          SetFilePath(SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.GetFilePath(connection.Name));
          _gxDataset.DatasetName.Name = _name;
          Refresh();
          SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.Instance.AddConnection(connection);
        }
      }
      
      /// <summary>
      /// Renames the connection while keeping its URL. For example, renaming Quakes to Storms
      /// targets folder\Storms plus the old extension. The move is skipped when that file already
      /// exists, and the old file is deleted at the end if it is still present.
      /// </summary>
      private void UpdateDatasources(SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnection connection)
      {
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnection existingConnection = GeoRssConnection;
        if (existingConnection == null)
        {
          return;
        }
        // Captured before SetFilePath changes _name, because UpdateConnectionLayers finds the
        // existing layers by the old file name.
        string oldName = _name;
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.Instance.Reset(BaseName);
        string oldFile = _filePath;
        string newFile = Path.Combine(SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnections.GeoRssConnectionsFolderPath, connection.Name) + 
          Path.GetExtension(_filePath);
        if (!File.Exists(newFile))
        {
          File.Move(_filePath, newFile);
        }
        // Mutates the stored connection in place, so after SetFilePath sets the new base name, the
        // GeoRssConnection lookup finds this same entry under the new name.
        existingConnection.Name = connection.Name;
        SetFilePath(SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.GetFilePath(connection.Name));
        _gxDataset.DatasetName.Name = _name;
        UpdateConnectionLayers(oldName);
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.Instance.AddConnection(connection);
        if (File.Exists(oldFile))
        {
          File.Delete(oldFile);
        }
      }
      
      private SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnection GeoRssConnection
      {
        get
        {
          // Returns the first entry whose name equals the base name exactly (ordinal,
          // case-sensitive), or null if there is none.
          return SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnections.Instance.Connections.FirstOrDefault(
            prop => prop.Name == BaseName);
        }
      }
      
      private SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed GeoRssFeed
      {
        get
        {
          SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed connection = null;
          // Returns null when no active feed is registered under the base name.
          return SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ActiveFeeds.TryGetValue(BaseName, out connection) 
            ? connection 
            : null;
        }
      }
      
      /// <summary>
      /// Removes from the focus map every layer that GeoRssUtils matches to the file name _name; it
      /// does nothing when there is no ArcMap document or focus map.
      /// </summary>
      private void DeleteConnectionLayers()
      {
        IMxDocument mxDocument = ArcGisUtils.ArcMapDocument;
        if (mxDocument == null)
        {
          return;
        }
        IMap map = mxDocument.FocusMap;
        if (map == null)
        {
          return;
        }
        foreach (IFeatureLayer geoRssLayer in GeoRssUtils.GetGeoRssLayers(_name))
        {
          map.DeleteLayer(geoRssLayer);
        }
      }
      
      /// <summary>
      /// Redraws each matching layer, then updates the document contents and refreshes the current
      /// table of contents, if there is one.
      /// </summary>
      private void RefreshConnectionLayers()
      {
        IMxDocument mxDocument = ArcGisUtils.ArcMapDocument;
        if (mxDocument == null)
        {
          return;
        }
        IActiveView activeView = mxDocument.ActiveView;
        if (activeView == null)
        {
          return;
        }
        foreach (IFeatureLayer geoRssLayer in GeoRssUtils.GetGeoRssLayers(_name))
        {
          activeView.PartialRefresh(esriViewDrawPhase.esriViewAll, geoRssLayer, null);
        }
        mxDocument.UpdateContents();
        IContentsView contentsView = mxDocument.CurrentContentsView;
        if (contentsView != null)
        {
          contentsView.Refresh(null);
        }
      }
      
      /// <summary>
      /// Repoints each layer found by the old file name at the renamed dataset name by replacing
      /// its feature class name's dataset, then redraws it. Layers without an IDataLayer or
      /// IFeatureClassName are left untouched.
      /// </summary>
      private void UpdateConnectionLayers(string oldConnectionName)
      {
        IMxDocument mxDocument = ArcGisUtils.ArcMapDocument;
        if (mxDocument == null)
        {
          return;
        }
        IActiveView activeView = mxDocument.ActiveView;
        if (activeView == null)
        {
          return;
        }
        foreach (IFeatureLayer geoRssLayer in GeoRssUtils.GetGeoRssLayers(oldConnectionName))
        {
          IDataLayer datalayer = geoRssLayer as IDataLayer;
          if (datalayer != null)
          {
            IFeatureClassName fcName = datalayer.DataSourceName as IFeatureClassName;
            if (fcName != null)
            {
              fcName.FeatureDatasetName = _gxDataset.DatasetName;
              datalayer.DataSourceName = (IName) fcName;
              activeView.PartialRefresh(esriViewDrawPhase.esriViewAll, geoRssLayer, null);
            }
          }
        }
        mxDocument.UpdateContents();
        IContentsView contentsView = mxDocument.CurrentContentsView;
        if (contentsView != null)
        {
          contentsView.Refresh(null);
        }
      }
      
      #endregion
      
      #region + IGxObject Implementations...
      
      /// <summary>
      /// Parent must be non-null because its FullName is read here. Attach subscribes the
      /// feed-change handler and Detach removes it, so calling Attach again without a Detach in
      /// between adds the handler a second time.
      /// </summary>
      public void Attach(IGxObject Parent, IGxCatalog pCatalog)
      {
        _parent = Parent;
        _fullName = Path.Combine(_parent.FullName, _baseName);
        _catalog = pCatalog;
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.Instance.Notify += FeedsChanged;
      }

      public void Detach()
      {
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssNotifier.Instance.Notify -= FeedsChanged;
        _catalog = null;
        _parent = null;
      }

      public string BaseName
      {
        get { return _baseName; }
      }

      /// <summary>
      /// Returns the base name without its extension, not the file name held in _name.
      /// </summary>
      public string Name
      {
        get { return _baseName; }
      }

      public string FullName
      {
        get { return _fullName; }
      }

      public string Category
      {
        get { return global::IxdaVan.StringLookup.Decrypt(String.Empty, 57749); }
      }

      /// <summary>
      /// True exactly when the connection file exists on disk.
      /// </summary>
      public bool IsValid
      {
        get { return System.IO.File.Exists(_filePath); }
      }

      public UID ClassID
      {
        get
        {
          return new UIDClass {Value = global::IxdaVan.StringLookup.Decrypt(String.Empty, 62677)};
        }
      }

      public IName InternalObjectName
      {
        // Delegates to the wrapped dataset node.
        get { return ((IGxObject) _gxDataset).InternalObjectName; }
      }

      public IGxObject Parent
      {
        get { return _parent; }
      }

      /// <summary>
      /// Recreates the connection from its stored properties. On failure, the state becomes Unknown
      /// and the existing children are kept. On success, it forces a child rebuild, redraws the
      /// layers, invalidates the cached feed and sets the state to Valid, which also notifies the
      /// catalog.
      /// </summary>
      public void Refresh()
      {
        var result = 
          SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.CreateConnections(new [] { GeoRssConnection });
        if (!result.Ok)
        {
          State = SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Unknown;
          return;
        }
        _refreshRequired = true;
        BuildChildren();
        RefreshConnectionLayers();
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.InvalidateFeed(BaseName);
        State = SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Valid;
      }

      #endregion
      
      #region + IGxObject2 Implementations...
      
      /// <summary>
      /// Attaches the child but does not add it to _children; only BuildChildren changes that list.
      /// </summary>
      public IGxObject AddChild(IGxObject child)
      {
        child.Attach(this, _catalog);
        return child;
      }

      #endregion
      
      #region + IGxObjectContainer Implementations...
      
      public bool AreChildrenViewable
      {
        get { return true; }
      }

      public IEnumGxObject Children
      {
        get
        {
          // May rebuild the list lazily; callers receive the cached array itself.
          BuildChildren();
          return (IEnumGxObject) _children;
        }
      }

      public void DeleteChild(IGxObject child)
      {
        // Only detaches the child; the cached list is left as it is.
        child.Detach();
      }

      public bool HasChildren
      {
        // Reports true even before Children has built the list, so the tree can offer expansion of
        // an unbuilt node.
        get { return true; }
      }
      
      #endregion
      
      #region + IGxObjectUI Implementations...
      
      public UID NewMenu
      {
        get { return null; }
      }
        
      public UID ContextMenu
      {
        get { return UIDUtils.GetUid<GeoRssConnectionContextMenu>(); }
      }

      public int LargeImage
      {
        // Images follow the current State. In BitmapHandles, the first and second handles are the
        // small normal and selected images, and the third and fourth are the large ones.
        get { return _stateImages[State].ThirdHandle; }
      }

      public int LargeSelectedImage
      {
        get { return _stateImages[State].FourthHandle; }
      }
      
      public int SmallImage
      {
        get { return _stateImages[State].FirstHandle; }
      }

      public int SmallSelectedImage
      {
        get { return _stateImages[State].SecondHandle; }
      }

      #endregion
      
      #region + IGxDataset Implementations...
      
      public IDataset Dataset
      {
        get { return _gxDataset.Dataset; }
      }

      public IDatasetName DatasetName
      {
        get { return _gxDataset.DatasetName; }
        set { _gxDataset.DatasetName = value; }
      }

      public esriDatasetType Type
      {
        get { return _gxDataset.Type; }
      } 

      #endregion
      
      #region + IGxObjectEdit Implementations...
      
      public bool CanCopy()
      {
        return false;
      }

      public bool CanDelete()
      {
        return true;
      }

      public bool CanRename()
      {
        return true;
      }

      /// <summary>
      /// Removes the stored connection by base name, then has the parent detach this node, which
      /// unsubscribes it from the notifier. Finally it removes the map layers matched by _name,
      /// which Detach leaves set.
      /// </summary>
      public void Delete()
      {
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.DeleteConnection(BaseName);
        ((IGxObjectContainer) _parent).DeleteChild(this);
        DeleteConnectionLayers();
      }

      public void EditProperties(int hParent)
      {
        // opens the dataset's properties dialog:
        ((IGxObjectEdit) _gxDataset).EditProperties(hParent);
      }

      /// <summary>
      /// Reuses the current URL, so this always takes the UpdateDatasources rename path; the
      /// connection list is then saved so the new name persists.
      /// </summary>
      public void Rename(string newShortName)
      {
        var props = new SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnection {Name = newShortName, Url = GeoRssConnection.Url};
        UpdateDatasources(props);
        SoldeVik.IxdaVan.Core.GeoRss.GeoRssConnections.Instance.Save();
      }

      #endregion

      #region + IGxObjectProperties Implementations...
    
      public int PropertyCount
      {
        get
        {
          // A caller that enumerates by this count reaches indexes 0 to 2 of GetPropByIndex.
          return 3;
        }
      }

      /// <summary>
      /// Compares the requested name against four looked-up property names and returns null when
      /// none matches. The size property is the file length in bytes, or 0L when the file is
      /// missing or cannot be read.
      /// </summary>
      public object GetProperty(string Name)
      {
        if (Name == global::IxdaVan.StringLookup.Decrypt(String.Empty, 61798))
        {
          return this.Name;
        }
        if (Name == global::IxdaVan.StringLookup.Decrypt(String.Empty, 62903))
        {
          return Category;
        }
        if (Name == global::IxdaVan.StringLookup.Decrypt(String.Empty, 60142))
        {
          try
          {
            var fi = new FileInfo(_filePath);
            if (fi.Exists)
            {
              return fi.Length;
            }
          }
          catch
          {
          }
          return 0L;
        }
        if (Name == global::IxdaVan.StringLookup.Decrypt(String.Empty, 62141))
        {
          try
          {
            // Converts the last write time to whole seconds since the Unix epoch; for example, a
            // write at 00:01:40 UTC on the epoch day gives 100.
            DateTime attr = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var fi = new FileInfo(_filePath);
            if (fi.Exists)
            {
              var timespan = fi.LastWriteTimeUtc - attr;
              return (int) timespan.TotalSeconds;
            }
          }
          catch
          {
          }
          return 0;
        }
        return null;
      }

      /// <summary>
      /// Mirrors GetProperty by position; an index outside 0 to 3 sets both outputs to null.
      /// </summary>
      public void GetPropByIndex(int index, ref string name, ref object value)
      {
        switch (index)
        {
          case 0:
            name = global::IxdaVan.StringLookup.Decrypt(String.Empty, 61798);
            value = Name;
            break;
          case 1:
            name = global::IxdaVan.StringLookup.Decrypt(String.Empty, 62903);
            value = Category;
            break;
          case 2:
            name = global::IxdaVan.StringLookup.Decrypt(String.Empty, 60142);
            // Here value is assigned only when the file exists or an exception is thrown;
            // otherwise the caller's value passes through unchanged.
            try
            {
              var fi = new FileInfo(_filePath);
              if (fi.Exists)
              {
                value = fi.Length;
              }
            }
            catch
            {
              value = 0L;
            }
            break;
          case 3:
            name = global::IxdaVan.StringLookup.Decrypt(String.Empty, 62141);
            try
            {
              DateTime attr = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
              var fi = new FileInfo(_filePath);
              if (fi.Exists)
              {
                value = (int) (fi.LastWriteTimeUtc - attr).TotalSeconds;
              }
            }
            catch
            {
              value = 0;
            }
            break;
          default:
            name = null; value = null;
            break;
        }
      }

      /// <summary>
      /// Properties are read-only here; calls have no effect.
      /// </summary>
      public void SetProperty(string Name, object value)
      {
        
      }
      
      #endregion

      /// <summary>
      /// Builds the state-to-image table before any instance reads it. For each state, the normal
      /// and selected images share the same bitmap at each size.
      /// </summary>
      static GeoRssConnectionObject()
      {
        _stateImages = new Dictionary<SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState, global::IxdaVan.BitmapHandles>
        {
          {SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Valid, 
            new global::IxdaVan.BitmapHandles(BriteTra.Properties.Resources.Bitmap05, BriteTra.Properties.Resources.Bitmap05,
                       BriteTra.Properties.Resources.Bitmap08, BriteTra.Properties.Resources.Bitmap08)},
          {SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Invalid, 
            new global::IxdaVan.BitmapHandles(BriteTra.Properties.Resources.Bitmap07, BriteTra.Properties.Resources.Bitmap07,
                       BriteTra.Properties.Resources.Bitmap10, BriteTra.Properties.Resources.Bitmap10)},
          {SoldeVik.IxdaVan.Core.GeoRss.GeoRssFeed.ConnectionState.Unknown, 
            new global::IxdaVan.BitmapHandles(BriteTra.Properties.Resources.Bitmap06, BriteTra.Properties.Resources.Bitmap06,
                       BriteTra.Properties.Resources.Bitmap09, BriteTra.Properties.Resources.Bitmap09)}
        };
      }
  }
}
