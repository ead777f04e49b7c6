/*
 * Adds a GeoRSS connection from the catalog. The command is enabled only when its hook is a
 * catalog application. On click it records usage and checks a time-limited license. It then
 * requires that the selected catalog object is a GeoRssConnectionsFolder. Only then does it open a
 * dialog that runs three steps: it creates the connection from the feed, registers it in the
 * shared GeoRssConnections instance and tells the folder, and finally refreshes the folder.
 * Open-time tracking starts once a folder is found, the feed format is stored when the dialog
 * returns true, and the finally block releases the statistics properties.
 */
using System;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Statistics;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss.Commands
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("AD10EC23-B8FA-4A06-BC40-A9B2E048EB85")]
	[ComVisible(true)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.Commands.GeoRssAddConnectionCommand")]
	public sealed class GeoRssAddConnectionCommand : BaseCommand
	{
		#region Class_members

		// Constant used for command name
		public const string CommandName = "AddGeoRssConnection";

		/// <summary>
		/// Set in OnCreate; OnClick casts it to IGxApplication and relies on the command being
		/// enabled only when the hook is one.
		/// </summary>
		IApplication m_hookApp;

		#endregion

		#region Constructor

		public GeoRssAddConnectionCommand()
		{
			m_category = "IxdaVan";
			m_caption = BriteTra.Resources.Resource.GeoRssAddConnectionCommand_Caption;
			m_message = BriteTra.Resources.Resource.GeoRssAddConnectionCommand_Message;
			m_toolTip = BriteTra.Resources.Resource.GeoRssAddConnectionCommand_Tooltip;
			m_name = "AddGeoRssConnection";

			m_bitmap = BriteTra.Properties.Resources.Bitmap01;
		}

		#endregion

		#region Overridden Class Methods

		// Sets Enabled state of command
		public override void OnCreate(object hook)
		{
			// With a null hook, m_hookApp stays null and m_enabled keeps its prior value.
			if (hook == null)
				return;

			m_hookApp = hook as IApplication;

			// Requires catalog
			m_enabled = hook is IGxApplication;
			
		}
		[ComRegisterFunction(), ComVisible(false)]
		private static void RegisterFunction(Type registerType)
		{
			// The key takes the form HKEY_CLASSES_ROOT\CLSID\{guid}, and GxCommands registers the
			// class under the catalog command category.
			GxCommands.Register(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
		}

		[ComUnregisterFunction(), ComVisible(false)]
		private static void UnregisterFunction(Type registerType)
		{
			GxCommands.Unregister(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
		}

		public override void OnClick()
		{
			// Both counters run before the license check, so every click is counted, even one that
			// ends early.
			global::IxdaVan.UsageCounter.TryRecord(Name);
			global::IxdaVan.StatisticsRegistry.IncrementValue(CommandTags.GeoRssAddConnectionCommand, StatisticsPropertyType.AddGeoRssConnectionClick, 1);


			try
			{
				// Returning here still runs the finally block, so properties are released on every
				// exit path.
				if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false))
					return;

				IGxCatalog catalog = ((IGxApplication)m_hookApp).Catalog;

				// If anything other than the GeoRSS connections folder is selected, the click does
				// nothing more.
				GeoRssConnectionsFolder georssFolder = catalog.SelectedObject as GeoRssConnectionsFolder;
				if (georssFolder == null)
					return;
				global::IxdaVan.StatisticsRegistry.StartTracking(CommandTags.GeoRssAddConnectionCommand, StatisticsPropertyType.OpenTime);

				GeoRssConnectionPropertiesViewModel model = new GeoRssConnectionPropertiesViewModel(null);
				// The first two steps pair a main action with a rollback that undoes it by
				// connection name. The last step refreshes the folder, has no rollback and is
				// marked uncancelable.
				ConnectionPropertiesDialog.ExecutionStep[] steps = new ConnectionPropertiesDialog.ExecutionStep[]
					{
					           new ConnectionPropertiesDialog.ExecutionStep()
					           	{
									 Name = BriteTra.Resources.Resource.GeoRss_LoadingData,
									 MainAction = (c) => GeoRssFeed.CreateConnections( new[] { c } ),
									 RollbackAction = (c) => GeoRssFeed.DeleteConnection( c.Name ),
					           	},
					           new ConnectionPropertiesDialog.ExecutionStep()
					           	{
									 Name = BriteTra.Resources.Resource.GeoRss_CreatingConnection,
									 MainAction = (c) =>
					           	                  	{
					           	                  		GeoRssConnections.Instance.AddConnection(c);
					           	                  		georssFolder.ConnectionAdded(c.Name);
					           	                  	},
									 RollbackAction = (c) =>
					           	                  	{
					           	                  		GeoRssConnections.Instance.DeleteConnection(c.Name);
					           	                  		georssFolder.ConnectionDeleted(c.Name);
					           	                  	}
					           	}
						,
					           new ConnectionPropertiesDialog.ExecutionStep()
					           	{
									 MainAction = (c) => catalog.ObjectRefreshed(georssFolder),
									 IsUncancelable = true,
					           	}
					};

				ConnectionPropertiesDialog dialog = new ConnectionPropertiesDialog(steps) { DataContext = model };
				// Sets the ArcGIS main window as owner, so the WPF dialog is parented to the
				// native application window.
				new WindowInteropHelper(dialog).Owner = new IntPtr(m_hookApp.hWnd);

				if (dialog.ShowDialog() == true)
				{
					// Feed may be null, so the format is null-propagated and recorded only when it
					// is known.
					GeoRssFeedFormat? feedFormat = model.Feed?.Format;
					if (feedFormat != null)
						global::IxdaVan.StatisticsRegistry.SetValue(CommandTags.GeoRssAddConnectionCommand, StatisticsPropertyType.GeoRssFeedFormat, (object)feedFormat);
				}
			}
			finally
			{
				global::IxdaVan.StatisticsRegistry.ReleaseProperties(CommandTags.GeoRssAddConnectionCommand, false, new StatisticsPropertyType[0]);
			}

		}

		#endregion
	}
}
