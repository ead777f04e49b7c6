/*
 * Presents the GeoRSS connections directory on disk as an ArcGIS Catalog container whose children
 * are GeoRSS connection items plus an "add new connection" item. Children come from a wrapped
 * GxFolderClass pointed at that directory: only feature datasets whose file name matches a
 * registered connection and that pass the GeoRSS check are wrapped as connection objects. The
 * _refreshingChildren flag lets ReadContents run once, until Refresh or ConnectionAdded clears it.
 * Attach must come before the children are read, because it supplies the catalog used for
 * notifications and attaches the inner folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Version;
using IxdaVan;
using BriteTra.Properties;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss {
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("E1D33298-6543-49E2-AE4C-FC5E09AAF441")]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.GxObjects.GeoRssConnectionsFolder")]
	[ComVisible(true)]
	public sealed class GeoRssConnectionsFolder : IGxObject, IGxObjectUI, IGxObjectContainer {
		#region COM Register/Unregister

		[ComRegisterFunction, ComVisible(false)]
		static void RegisterFunction(Type registerType) {
			// Builds the CLSID registry key from the type's GUID; the doubled braces in the format
			// string produce literal braces around the GUID.
			GxRootObjects.Register(String.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
		}

		[ComUnregisterFunction, ComVisible(false)]
		static void UnregisterFunction(Type registerType) {
			GxRootObjects.Unregister(String.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
		}

		#endregion

		#region Members

		/// <summary>
		/// Children are kept in insertion order, and Insert(-1, ...) appends, so position reflects
		/// the order of reading.
		/// </summary>
		private readonly IGxObjectArray _gxObjects = new GxObjectArrayClass();
		private IGxObject _parent;
		private IGxCatalog _catalog;
		private readonly AddNewGeoRssConnection _addNewGeoRssConnection = new AddNewGeoRssConnection();
		private readonly BitmapHandles _icons = new BitmapHandles(Resources.Bitmap11, Resources.Bitmap12, Resources.Bitmap13, Resources.Bitmap13);
		/// <summary>
		/// True once ReadContents has run (or found no folder children), which makes later calls
		/// return at once.
		/// </summary>
		private bool _refreshingChildren;
		private readonly string _folderPath;
		private readonly GxFolderClass _gxFolder;
		private bool _connectionsRead;

		#endregion

		#region Constructor

		public GeoRssConnectionsFolder() {
			// Replaces the array created by the field initializer with a new, empty one.
			_gxObjects = new GxObjectArrayClass();
			_refreshingChildren = false;

			// Creating the directory when it is missing gives the inner folder object a real path
			// to enumerate.
			if (!Directory.Exists(GeoRssConnections.GeoRssConnectionsFolderPath)) {
				Directory.CreateDirectory(GeoRssConnections.GeoRssConnectionsFolderPath);
			}

			_folderPath = GeoRssConnections.GeoRssConnectionsFolderPath;
			_gxFolder = new GxFolderClass {
				Path = _folderPath
			};
		}

		#endregion

		#region Private Methods

		private void ReadConnections() {
			// When there is no connections instance or list, nothing is created.
			var connections = GeoRssConnections.Instance != null ? GeoRssConnections.Instance.Connections : null;
			if (connections != null) {
				GeoRssFeed.CreateConnections(connections);
			}
		}

		private void RemoveConnections() {
			if (_gxObjects == null)
				return;

			for (int i = 0; i < _gxObjects.Count; i++) {
				var gxObject = _gxObjects.Item[i];
				if (gxObject != null)
					gxObject.Detach();
			}
			_gxObjects.Empty();
		}

		/// <summary>
		/// A null or empty name means a full rebuild that first detaches and clears every child; a
		/// given name only appends the matching dataset and tells the catalog about it.
		/// </summary>
		private void ReadContents(string name = null) {
		    if (_refreshingChildren)
                return;

			if (string.IsNullOrEmpty(name))
				RemoveConnections();

			var children = _gxFolder.Children;
			// With no folder children the flag is still set, so nothing is retried until the flag
			// is cleared.
			if (children == null) {
				_refreshingChildren = true;
				return;
			}

			children.Reset();
			IGxObject child;

			while ((child = children.Next()) != null) {
				if (child is IGxDataset && ((IGxDataset)child).Type == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureDataset) {
					var shortName = Path.GetFileNameWithoutExtension(child.Name);

                    // The file-name filter is case-sensitive, while the connection-list lookup on
                    // the next line ignores case.
                    if (string.IsNullOrEmpty(name) || shortName == name) {
						if (GeoRssConnections.Instance.Connections.Any(c => string.Compare(c.Name, shortName, StringComparison.InvariantCultureIgnoreCase) == 0)) {
							if (GeoRssFeed.IsGeoRss(Path.Combine(GeoRssConnections.GeoRssConnectionsFolderPath,child.Name))) {
								var connObject = new GeoRssConnectionObject(Path.Combine(GeoRssConnections.GeoRssConnectionsFolderPath, child.Name), (IGxDataset)child);
								connObject.Attach(this, _catalog);
								_gxObjects.Insert(-1, connObject);
								if (!string.IsNullOrEmpty(name)) { // if we just add a new GeoRSS connection
									_catalog.ObjectAdded(connObject);
								}
							}
						}
					}
				}
			}

			// keep add connection in the last position
			if (_addNewGeoRssConnection.Parent == null) {
				_addNewGeoRssConnection.Attach(this, _catalog);
				_gxObjects.Insert(-1, _addNewGeoRssConnection);
			}

			_refreshingChildren = true;
		}

		public void ConnectionAdded(string connectionName) {
			// The folder refresh makes the new file visible, and clearing the flag lets
			// ReadContents run again for just this name.
			_gxFolder.Refresh();
			_refreshingChildren = false;
			this.ReadContents(connectionName);
		}

		public void ConnectionDeleted(string connectionName) {
			if (_gxObjects == null)
				return;

			for (int i = 0; i < _gxObjects.Count; i++) {
				var gxObject = _gxObjects.Item[i];
				if (gxObject != null) {
					// Matches names ignoring case, removes only the first match and sends no
					// catalog notification.
					if (string.Compare(gxObject.Name, connectionName, true) == 0) {
						_gxObjects.Remove(i);
						gxObject.Detach();
						return;
					}
				}
			}
		}
		
		#endregion

		#region IGxObject Members

		public string BaseName {
			get { return ""; }
		}

		public string Name {
			get { return ""; }
		}

		public string FullName {
			get { return ""; }
		}

		public string Category {
			get { return "SoldeVik ProCatalog IxdaVan tools GeoRssFolder Root"; }
		}

		public bool IsValid {
			get { return true; }
		}

		public void Attach(IGxObject parent, IGxCatalog pCatalog) {
			_parent = parent;
			_catalog = pCatalog;
			_gxFolder.Attach(parent, pCatalog); // Make sure its the actual folder is attached, we use folder.refresh() to look for new geoRSS connections
		}

		public void Detach() {
			try
			{
				// The connections are saved before the children are released, and any exception is
				// swallowed so Detach never throws.
				GeoRssConnections.Instance.Save();
				RemoveConnections();
			}
			catch
			{
				// ignored
			}
		}

		public void Refresh() {
			// The order matters: reload connections, rescan the folder, clear the flag, rebuild
			// the children, refresh each child, then notify the catalog.
			this.ReadConnections();
			_gxFolder.Refresh();
			_refreshingChildren = false;
			this.ReadContents();

			if (_gxObjects != null) {
                for (int i = 0; i < _gxObjects.Count; i++)
                {
                    var gxObject = _gxObjects.Item[i];
					if (gxObject != null) {
						gxObject.Refresh();
					}
				}
			}

			_catalog.ObjectRefreshed(this);
		}

		public ESRI.ArcGIS.esriSystem.UID ClassID {
			get { return new UIDClass { Value = ThisAddIn.GUIID }; }
		}

		public IName InternalObjectName {
			get { return null; }
		}

		public IGxObject Parent {
			get { return _parent; }
		}

		#endregion

		#region IGxObjectContainer Members

		public IGxObject AddChild(IGxObject child) {
			child.Attach(this, _catalog);
		    _gxObjects.Insert(-1, child);
			_catalog.ObjectAdded(child);
			
			return child;
		}

		public bool AreChildrenViewable {
			get { return true; }
		}

		public IEnumGxObject Children {
			get {
				// Connections are loaded only on the first access; later accesses reuse the
				// children unless a refresh has cleared the flag.
				if (!_connectionsRead) {
					this.ReadConnections();
					_connectionsRead = true;
				}

				this.ReadContents();
				return (IEnumGxObject)_gxObjects;
			}
		}

		public void DeleteChild(IGxObject child) {
			if (child == null || _gxObjects == null)
				return;

            for (int i = 0; i < _gxObjects.Count; i++)
            {
                var item = _gxObjects.Item[i];
				// Children are matched with object.Equals, and only the first match is removed and
				// reported as deleted.
				if (!object.Equals(child, item))
					continue;
                _gxObjects.Remove(i);
				child.Detach();
				_catalog.ObjectDeleted(child);
				return;
			}
		}

		public bool HasChildren {
			get { return true; }
		}

		#endregion

		#region IGxObjectUI Members

		public int SmallImage {
			get { return _icons.FirstHandle; }
		}

		public int SmallSelectedImage {
			get { return _icons.SecondHandle; }
		}

		public int LargeImage {
			get { return _icons.ThirdHandle; }
		}

		public int LargeSelectedImage {
			get { return _icons.FourthHandle; }
		}

		public ESRI.ArcGIS.esriSystem.UID NewMenu {
			get { return UIDUtils.GetUid<GeoRssConnectionsNewMenu>(); }
		}

		public ESRI.ArcGIS.esriSystem.UID ContextMenu {
			get { return UIDUtils.GetUid<GeoRssConnectionsContextMenu>(); }
		}

		#endregion

	}
}
