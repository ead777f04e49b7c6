using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.ArcGIS.GeoRss.Extension;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.UI.Core.AL;
using SoldeVik.IxdaVan.UI.Core.GeoRss;
using SoldeVik.IxdaVan.Version;
using SoldeVik.IxdaVan.WinFormsUI;
using IxdaVan;
using BriteTra.Properties;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss {
	[ComVisible(true)]
	[Guid("C1E5B73E-B125-4A97-B786-D0A457DD80CC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.GxObjects.GeoRssFeatureClassObject")]
	public sealed class GeoRssFeatureClassObject : IGxObject, IGxObjectUI, IGxObjectEdit, IGxDataset, GxDataset
	{
		private readonly IGxDataset _gxDataset;
		private IGxObject _gxObjectParent;
		private IGxCatalog _gxCatalog;

		#region COM Register/Unregister
		[ComRegisterFunction, ComVisible(false)]
		private static void RegisterFunction(Type registerType) => GxRootObjects.Register($@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}");

		[ComUnregisterFunction, ComVisible(false)]
		private static void UnregisterFunction(Type registerType) => GxRootObjects.Unregister($@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}");
		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Creates a new instance of the <see cref="GeoRssFeatureClassObject"/> class.
		/// </summary>
		/// <param name="gxDataset">The source.</param>
		public GeoRssFeatureClassObject(IGxDataset gxDataset) {
			if (gxDataset == null) {
				throw new ArgumentNullException("gxDataset");
			}
			_gxDataset = gxDataset;
		}

		#endregion

		#region Implementation of IGxObject

		/// <summary>
		/// Gets a value indicating the base name of this object.
		/// </summary>
		/// <value>Returns the shortname of the feature data set.</value>
		public string BaseName {
			get { return ((IGxObject)_gxDataset).BaseName; }
		}

		/// <summary>
		/// Gets a value indicating the short name of this object.
		/// </summary>
		/// <value>Returns the basename of the featuredataset.</value>
		public string Name {
			get { return ((IGxObject)_gxDataset).Name; }
		}

		public string FullName {
			get { return ((IGxObject)_gxDataset).FullName; }
		}


		/// <summary>
		/// Gets a string that indicates the type of object.
		/// </summary>
		/// <value>Returns the type of object.</value>
		public string Category {
			get { return ((IGxObject)_gxDataset).Category; }
		}

		/// <summary>
		/// Gets a value indicating whether this object still exists in the underlying source.
		/// </summary>
		/// <returns><value>true</value> if it exists, <value>false</value> if it doesn't.</returns>
		public bool IsValid {
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicated the internal object name.
		/// </summary>
		public IName InternalObjectName {
			get { return ((IGxObject)_gxDataset).InternalObjectName; }
		}

		/// <summary>
		/// Gets a UUID that indicates the type of object this is.
		/// </summary>
		public UID ClassID {
			get { return new UIDClass { Value = ThisAddIn.GUIID }; }
		}

		/// <summary>
		/// Gets this Items parent.
		/// </summary>
		/// <value>Returns the the item's parent.</value>
		public IGxObject Parent {
			get { return _gxObjectParent; }
		}

		/// <summary>
		/// Associates this object with a container. Allows an object to be attached to more than one container.
		/// </summary>
		/// <param name="parent">The parent of this object.</param>
		/// <param name="catalog">The catalog.</param>
		public void Attach(IGxObject parent, IGxCatalog catalog) {
			_gxObjectParent = parent;
			_gxCatalog = catalog;
		}

		/// <summary>
		/// Disassociates this object with its container.
		/// </summary>
		public void Detach() {
			_gxObjectParent = null;
			_gxCatalog = null;
		}

		public void Refresh() {
			// do nothing
		}
		#endregion

		#region Implementation of IGxObjectUI

		public UID NewMenu {
			get {
				return null;
			}
		}

		public UID ContextMenu {
			get {
				return null;
			}
		}

		public int LargeImage {
			get { return ((IGxObjectUI)_gxDataset).LargeImage; }
		}

		public int LargeSelectedImage {
			get { return ((IGxObjectUI)_gxDataset).LargeSelectedImage; }
		}

		public int SmallImage {
			get { return ((IGxObjectUI)_gxDataset).SmallImage; }
		}

		public int SmallSelectedImage {
			get { return ((IGxObjectUI)_gxDataset).SmallSelectedImage; }
		}

		#endregion

		#region IGxDataset
		public IDataset Dataset {
			get {
				return _gxDataset.Dataset;
			}
		}

		public IDatasetName DatasetName {
			get {
				return _gxDataset.DatasetName;
			}
			set {
				_gxDataset.DatasetName = value;
			}
		}

		public esriDatasetType Type {
			get {
				return _gxDataset.Type;
			}
		}
		#endregion

		#region IGxObjectEdit Members

		public bool CanCopy() {
			return true;
		}

		public bool CanDelete() {
			return false;
		}

		public bool CanRename() {
			return false;
		}

		public void Delete() {
		}

		public void EditProperties(int hParent) {
			((IGxObjectEdit)_gxDataset).EditProperties(hParent);
		}

		public void Rename(string newShortName) {
			// cant rename
		}

		#endregion
	}
}
