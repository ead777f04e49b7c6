/*
 * Builds the shortcut menu for a single GeoRSS connection in the catalog. Its items are refresh,
 * delete and create-connections, then a separator and properties. The menu is registered in both
 * the catalog and map command bar categories.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("72314B82-16F7-46CC-B2E4-6CA61ACAFDDD")]
	[ComVisible(true)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.Menus.GeoRssConnectionContextMenu")]
	public sealed class GeoRssConnectionContextMenu : BaseMenu, IShortcutMenu
	{
		#region COM Registration Function(s)

		[ComRegisterFunction, System.Runtime.InteropServices.ComVisible(false)]
		static void RegisterFunction(Type registerType)
		{
			// The triple braces produce literal braces around the GUID, giving for example
			// HKEY_CLASSES_ROOT\CLSID\{72314b82-16f7-46cc-b2e4-6ca61acafddd}.
			string keyName = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
			GxCommandBars.Register(keyName);
			// Registering in both Gx and Mx categories makes the menu available to catalog and map
			// applications alike.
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
		public GeoRssConnectionContextMenu()
		{
			// Items are resolved by the command name strings shown; the second argument is the
			// same subtype for each.
			AddItem("SoldeVik.IxdaVan.CommandTag.GeoRssRefreshLocalCopyCommand", 1);
			AddItem("SoldeVik.IxdaVan.CommandTag.GeoRssDeleteConnectionCommand", 1);
			AddItem("SoldeVik.IxdaVan.CommandTag.GeoRssCreateConnectionsCommand", 1);
			// Starts a new group, so a separator appears between create-connections and
			// properties.
			BeginGroup(); //Separator
			AddItem("SoldeVik.IxdaVan.CommandTag.GeoRssConnectionPropertiesCommand", 1);
		}
		#endregion

		#region Overriden Class Methods

		public override string Caption
		{
			get { return "GeoRSS Connection"; }
		}
		public override string Name
		{
			get { return "IxdaVan_GeoRssConnectionContextMenu"; }
		}

		#endregion
	}
}
