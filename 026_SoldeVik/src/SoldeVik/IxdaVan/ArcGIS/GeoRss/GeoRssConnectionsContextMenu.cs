/*
 * Builds the shortcut menu for the GeoRSS connections folder. It offers the add-connection
 * command, referenced by its ProgId, and create-connections. Registration mirrors the
 * single-connection menu, covering the Gx and Mx command bar categories.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("614FC0CF-8552-4E26-97BF-6A47F27F801A")]
	[ComVisible(true)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.Menus.GeoRssConnectionsContextMenu")]
	public sealed class GeoRssConnectionsContextMenu : BaseMenu, IShortcutMenu
	{
		#region COM Registration Function(s)

		[ComRegisterFunction, System.Runtime.InteropServices.ComVisible(false)]
		static void RegisterFunction(Type registerType)
		{
			// The key wraps the class GUID in literal braces under CLSID. Unregistration builds
			// the same key so it removes exactly what was registered.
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
		public GeoRssConnectionsContextMenu()
		{
			// This item uses the ProgId declared on GeoRssAddConnectionCommand, so renaming that
			// ProgId breaks the menu entry.
			AddItem("SoldeVik.IxdaVan.ArcGIS.GeoRss.Commands.GeoRssAddConnectionCommand", 1);
			AddItem("SoldeVik.IxdaVan.CommandTag.GeoRssCreateConnectionsCommand", 1);
		}
		#endregion

		#region Overriden Class Methods

		public override string Caption
		{
			get { return "GeoRSS Server"; }
		}
		public override string Name
		{
			get { return "IxdaVan_GeoRssConnectionsContextMenu"; }
		}

		#endregion
	}
}
