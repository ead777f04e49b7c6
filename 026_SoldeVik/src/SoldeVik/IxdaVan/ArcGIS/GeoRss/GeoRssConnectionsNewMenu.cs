/*
 * Builds a New submenu with a single item, the add-connection command referenced by its ProgId. It
 * registers and unregisters under both the catalog and map command bar categories.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("D8B1CB4E-DF00-4CB8-A553-E7A73D397872")]
	[ComVisible(true)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.Menus.GeoRssConnectionsNewMenu")]
	public sealed class GeoRssConnectionsNewMenu : BaseMenu, IShortcutMenu
	{
		#region COM Registration Function(s)

		[ComRegisterFunction, System.Runtime.InteropServices.ComVisible(false)]
		static void RegisterFunction(Type registerType)
		{
			// The same CLSID key is passed to both category registrations; unregistration rebuilds
			// it identically.
			string keyName = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
			GxCommandBars.Register(keyName);
			MxCommandBars.Register(keyName);
		}

		[ComUnregisterFunction, System.Runtime.InteropServices.ComVisible(false)]
		static void UnregisterFunction(Type registerType)
		{
			string keyName = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
			GxCommandBars.Unregister(keyName);
			MxCommandBars.Unregister(keyName);
		}
		#endregion

		#region Constructor
		public GeoRssConnectionsNewMenu()
		{
			// Must match the ProgId on GeoRssAddConnectionCommand for the item to resolve.
			AddItem("SoldeVik.IxdaVan.ArcGIS.GeoRss.Commands.GeoRssAddConnectionCommand", 1);
		}
		#endregion

		#region Overriden Class Methods

		public override string Caption
		{
			get { return "New"; }
		}
		public override string Name
		{
			get { return "IxdaVan_GeoRssConnectionsNewMenu"; }
		}

		#endregion
	}
}
