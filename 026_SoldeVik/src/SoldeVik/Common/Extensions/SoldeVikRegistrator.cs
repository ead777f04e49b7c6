/*
 * An ArcMap extension that docks two toolbars when a machine-wide boolean setting asks for it,
 * then clears that setting so the toolbars are shown only once. hookupDocEvents registers the
 * current map document with the event bridge and routes its selection-changed and view-replaced
 * events back into the hookup handlers, which call loadToolbar. The configuration is written back
 * after each toolbar pass and again at shutdown.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using SoldeVik.IxdaVan.Logging;


namespace SoldeVik.Common.Extensions
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("BC48A5E7-C11D-43c2-8078-1162F8F80EF3")]
	[ProgId("SoldeVik.Common.Extensions.SoldeVikRegistrator")]
	[ComVisible(true)]
	public class SoldeVikRegistrator : SoldeVikBaseExtension
	{
		private const string ShowToolbarConfigProperty = "ShowToolbar";

		private global::IxdaVan.DocumentEventBridge docEvents;

		public override string Name
		{
			get { return "SoldeVik Registrator"; }
		}

		protected override void Shutdown()
		{
			writeToConfig();
			Logger.Info("{0} unloaded", Name);
		}

		private void hookupDocEvents()
		{
			try
			{
				ESRI.ArcGIS.ArcMapUI.IMxDocument mxdoc = Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;

				if (mxdoc != null)
					docEvents.AddDocument(mxdoc);

				// Removing each handler before adding it keeps at most one subscription per event,
				// so repeated hookups do not multiply the calls.
				docEvents.SelectionChanged -= new global::IxdaVan.ItemRaiser(hookupDocEvents);
				docEvents.SelectionChanged += new global::IxdaVan.ItemRaiser(hookupDocEvents);
				docEvents.ViewReplaced -= new global::IxdaVan.ItemTrigger(hookupDocEvents);
				docEvents.ViewReplaced += new global::IxdaVan.ItemTrigger(hookupDocEvents);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, Name + " - Error sinking Document Events");
			}

			// Runs even when hooking the events failed, so the toolbars can still be docked.
			loadToolbar();

		}

		private void hookupDocEvents(object param)
		{
			loadToolbar();
		}

		private void loadToolbar()
		{
			if(showToolbars)
			{
				ESRI.ArcGIS.Framework.ICommandBar toolbar = SoldeVik.Utils.SoldeVikToolBarManager.GetSoldeVikToolbar(global::IxdaVan.ComIdentifiers.ToolGuids.AzManUtilsToolBarName);
				if (toolbar != null)
				{
					// Only a hidden toolbar is docked, which leaves a visible one where the user
					// put it.
					if (!toolbar.IsVisible())
						toolbar.Dock(ESRI.ArcGIS.Framework.esriDockFlags.esriDockShow, null);
				}

				ESRI.ArcGIS.Framework.ICommandBar toolbar2 = SoldeVik.Utils.SoldeVikToolBarManager.GetSoldeVikToolbar(global::IxdaVan.ComIdentifiers.ToolGuids.AzManGdbRestoreToolBarName);
				if (toolbar2 != null)
				{
					if (!toolbar2.IsVisible())
						toolbar2.Dock(ESRI.ArcGIS.Framework.esriDockFlags.esriDockShow, null);
				}


				// Clearing the flag makes later document events skip the docking.
				showToolbars = false;
			}

			writeToConfig();
		}

		/// <summary>
		/// Falls back to false when the setting is absent, so no toolbar is docked unless the
		/// setting is explicitly true.
		/// </summary>
		private static bool showToolbars
		{
			get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(
				 SoldeVik.Utils.AL.ConfigurationType.MachineBasedConfiguration,
				 "", ShowToolbarConfigProperty, false); }
			set
			{
				SoldeVik.Utils.AL.ConfigurationManager.SetBooleanConfigPropertyValue(
				 SoldeVik.Utils.AL.ConfigurationType.MachineBasedConfiguration,
				 "", ShowToolbarConfigProperty, value);
			}
		}
	}
}
