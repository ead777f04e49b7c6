/*
 * Records change-history entries into the metadata of layers and of the saved map document. Entry
 * points check the ToolSettings switches, IxdaVanExtensionHelper.Enabled and
 * NativeMethods.CheckLicenseSilent, then prompt for a comment or for per-layer entries. The
 * results go to SaveDataHistory, which writes the entry through a metadata manager and
 * resynchronizes the metadata. While it does so, the synchronize extension's automatic
 * synchronization is turned off. Startup supplies the dialog owner window and the synchronize
 * extension that these paths use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Editor;

using SoldeVik;
using SoldeVik.Common;
using NativeMethods = SoldeVik.Common.NativeMethods;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.UI;

using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.UI.Forms;
using MetadataEditor.Toolbar.ArcMap;
using MetadataEditor.Common.AL;
using MetadataEditor.Common;

using Configuration;

namespace MetadataEditor.Toolbar.Extensions
{
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("MetadataEditor.Toolbar.Extensions.DataHistoryExtension")]
	[Guid("ae6b521f-3812-4ae4-8d5b-6d904fe2e247")]
	[ComVisible(true)]
	public sealed partial class DataHistoryExtension : SoldeVikBaseExtension, IPersistVariant, IDataHistory
	{
		#region Constants

		/// <summary>
		/// This is the same registry key name that ToolSettings reads its switches from.
		/// </summary>
		internal const string AutoSaveMxdLabel = @"Auto Save MXD";

		/// <summary>
		/// This is the value name that ToolSettings.IsAutoSaveEnabled reads.
		/// </summary>
		internal const string AutoSaveEnabledSetting = @"AutoSaveEnabled";

		#endregion

		#region Class members

	#region Events

		private IEditor _editor;

		private IEditEvents_Event _editEvents;

	#endregion

		/// <summary>
		/// Located in Startup. When it is null, SaveDataHistory synchronizes without turning off
		/// automatic synchronization.
		/// </summary>
		private MetadataSynchronizeExtension _synhronizeExtension;
		/// <summary>
		/// Owner window for every dialog the extension shows.
		/// </summary>
		private ArcMapWindow _window;

	#endregion

		#region Constructors

		public DataHistoryExtension()
			: base()
		{
		}

		#endregion

		#region IExtension Members

		public override string Name
		{
			get
			{
				return @"Data History Extension";
			}
		}

		public override void Shutdown()
		{
			// unregister all events
			UnregisterEvents();
		}

		public override void Startup()
		{
			// Without an application nothing is set up, and _window and _synhronizeExtension stay
			// null.
			if (Application == null) return;
			_window = new ArcMapWindow(Application);
			ArcMapCommandLocator loader = new ArcMapCommandLocator(Application);
			_synhronizeExtension = loader.GetSynchronizeExtension();
			RegisterEvents();
		}

		#endregion

		#region IPersistVariant Members

		public UID ID
		{
			get
			{
				UIDClass uid = new UIDClass();
				// The value is this class's GUID, formatted with a cached format string.
				uid.Value = GetType().GUID.ToString(ResourceLoader.GetCachedString(32777));

				return uid;
			}
		}

		[Obsolete(@"This method is obsolete and it is the case only inherit IPersistVariant interface.")]
		void IPersistVariant.Load(IVariantStream stream)
		{
			// Nothing is read back from the document; the stream is only released.
			Marshal.ReleaseComObject(stream);
		}

		/// <summary>
		/// ArcMap calls this while writing the document. A history prompt appears only when the
		/// autosave and save-history switches are on, the helper is enabled, Auto_Save_MXD_Ndedp is
		/// false and the license check passes.
		/// </summary>
		public void Save(IVariantStream stream)
		{
			try
			{
				//
				// When ArcMap saves the MXD file it request that all classes, which inherit
				// IPersistVariant interface, should provide persistable data.
				//
				if (ToolSettings.IsAutoSaveEnabled && ToolSettings.IsSaveHistoryEnabled)
				{
					// Execution continues only when all three conditions hold. The return still
					// runs the finally block, so the stream is released on every path.
					if (IxdaVanExtensionHelper.Enabled && !Auto_Save_MXD_Ndedp && NativeMethods.CheckLicenseSilent())
					{

					}
					else return;

					//
					// So we can save last opened document path.
					//
					string path = Application.Templates[Application.Templates.Count - 1];

					// The last Templates entry is wrapped in a GxMapClass so the document's own
					// metadata receives the entry.
					if (path != null)
					{
						IMetadata metadata = new GxMapClass()
						{
							Path = path
						}
						as IMetadata;

						// The last path segment becomes the dialog caption; for example,
						// "maps\city.mxd" gives "city.mxd". A path with no backslash is used
						// whole.
						string[] splited = path.Split('\\');

						UpdateLayerHistory(metadata, splited[splited.Length - 1]);
					}
				}
			}
			finally
			{
				// release the interface
				if (stream != null)
				{
					Marshal.ReleaseComObject(stream);
				}
			}
		}

		#endregion

		#region IDataHistory Members

		public void UpdateLayerHistory(ILayer layer)
		{
			// A null layer, a switch that is off or a failed gate skips the prompt.
			// TrySaveDataHistory then repeats the autosave, helper and license checks before
			// saving.
			if (layer != null)
			{
				if (ToolSettings.IsAutoSaveEnabled && ToolSettings.IsLayerHistoryEnabled)
				{
					if (IxdaVanExtensionHelper.Enabled && NativeMethods.CheckLicenseSilent())
					{

					}
					else return;
				}
				else return;

				IMetadata metadata = MetadataHelper.GetMetadata(layer);
				string name = MetadataHelper.GetName(layer);

				this.UpdateLayerHistory(metadata, name);
			}
		}

		public bool TrySaveDataHistory(IMetadata metadata, HistoryData.Entry entry)
		{
			// Returns false for null input or a failed gate. True only means SaveDataHistory ran,
			// because that method reports its own failures in a message box.
			if (metadata == null || entry == null)
			{
				return false;
			}

			if (ToolSettings.IsAutoSaveEnabled)
			{
				if (IxdaVanExtensionHelper.Enabled && NativeMethods.CheckLicenseSilent())
				{

				}
				else return false;
			}
			else return false;

			// save history
			this.SaveDataHistory(metadata, entry);

			return true;
		}

		#endregion

	#region Class members

		private void RegisterEvents(bool enabled)
		{
			if (!enabled)
			{
				return;
			}

		  // Prompting for every layer needs both the autosave and layer-save switches on, plus the
		  // helper and the license check.
		  if (!ToolSettings.IsAutoSaveEnabled || !ToolSettings.IsLayerSaveEnabled || (!IxdaVanExtensionHelper.Enabled || !NativeMethods.CheckLicenseSilent()))
			{
				return;
			}

			// get all layers of the current document
			List<ILayer> layers = GetSelectedLayers();

			// prompt for the history of each layer
			this.RegisterEvents(layers);
		}

		/// <summary>
		/// Despite the name, this returns every valid feature or data layer of the focus map, with
		/// group nesting flattened. It returns an empty list when there is no application,
		/// IMxDocument or focus map.
		/// </summary>
		private List<ILayer> GetSelectedLayers()
		{
			// get current document
			IApplication application = this.Application;

			if (application != null)
			{
				IMxDocument mxDoc = application.Document as IMxDocument;

				if (mxDoc != null)
				{
					IMap map = mxDoc.FocusMap;

					if (map != null)
					{
						return GetLayers(map);
					}
				}
			}

			// document is null
			return new List<ILayer>();
		}

		/// <summary>
		/// Prompts for a comment and saves a metadata to the disk with a history element.
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="name"></param>
		private void UpdateLayerHistory(IMetadata metadata, string name)
		{
			if (metadata != null)
			{
				// prompt for a comment
				using (HistoryCommentForm frmComment = new HistoryCommentForm())
				{
					frmComment.Caption = name;

					// Cancelling the dialog saves nothing. On OK, the entry gets a fixed change
					// type before TrySaveDataHistory, whose result is ignored.
					if (GuiSettingsManager.ShowDialog(ResourceLoader.GetCachedString(36717), frmComment, _window) == DialogResult.OK)
					{
						// get current history entry
						HistoryData.Entry historyEntry = frmComment.Entry;

						// set the change type
						historyEntry.ChangeType = ResourceLoader.GetCachedString(32797);

						// save history
						this.TrySaveDataHistory(metadata, historyEntry);
					}
				}
			}
		}

		/// <summary>
		/// Gets all layers the current map.
		/// </summary>
		/// <param name="map"></param>
		/// <returns></returns>
		private static List<ILayer> GetLayers(IMap map)
		{
			List<ILayer> layers = new List<ILayer>();

			for (int i = 0; i < map.LayerCount; i++)
			{
				ILayer currentLayer = map.get_Layer(i);

				// An invalid layer is skipped together with any children. Because the feature and
				// data checks come first, a layer matching them is added itself and is not
				// expanded.
				if (currentLayer.Valid)
				{
					// this can be a group layer
					if (currentLayer is IFeatureLayer || currentLayer is IDataLayer)
					{
						// add layer
						layers.Add(currentLayer);
					}
					else 
					if (currentLayer is ICompositeLayer)
					{
						// add layers
						layers.AddRange(GetLayers((ICompositeLayer)currentLayer));
					}
				}
			}

			return layers;
		}

		/// <summary>
		/// Gets all layers of a composite layer.
		/// </summary>
		/// <param name="compositeLayer"></param>
		/// <returns></returns>
		private static List<ILayer> GetLayers(ICompositeLayer compositeLayer)
		{
			List<ILayer> layers = new List<ILayer>();

			for (int i = 0; i < compositeLayer.Count; i++)
			{
				ILayer currentLayer = compositeLayer.get_Layer(i);

				// Same rules as the map-level walk, applied recursively to nested group layers.
				if (currentLayer.Valid)
				{
					// this can be a group layer
					if (currentLayer is IFeatureLayer || currentLayer is IDataLayer)
					{
						// add layer
						layers.Add(currentLayer);
					}
					else if (currentLayer is ICompositeLayer)
					{
						// add layers
						layers.AddRange(GetLayers((ICompositeLayer)currentLayer));
					}
				}
			}

			return layers;
		}

		private static bool Auto_Save_MXD_Ndedp
		{
			get
			{
				try
				{
					// Reads the LEDP value with 0 as the default. Only a value that converts to 1
					// gives true.
					int enabled = Convert.ToInt32(ConfigurationManager.LoadSettings(ConfigurationType.RegistryKey, ResourceLoader.GetCachedString(32864), @"LEDP", 0));

					if (enabled == 1)
					{
						return true;
					}
				}
				catch (Exception ex)
				{
					// A value that can't be converted is logged and treated as false.
					Logger.Error(ex);
				}

				return false;
			}
		}

		/// <summary>
		/// Prompts for the history of the given layers and saves it.
		/// </summary>
		/// <param name="layers"></param>
		private void RegisterEvents(ICollection<ILayer> layers)
		{
			// A map with no layers shows no dialog.
			if (layers.Count <= 0)
			{
				// the map doesn't have any layers
				return;
			}

			// layers don't have a unique name in ArcMap
			SortedList<string, ILayer> dict = new SortedList<string, ILayer>(layers.Count);

			string key;

			foreach (ILayer layer in layers)
			{
				string name = layer.Name;

				key = name;

				int count = 1;

				// Duplicate names get a numeric suffix; for example, three layers named "Roads"
				// become "Roads", "Roads 1" and "Roads 2". Because SortedList keeps its keys
				// sorted, the dialog lists them alphabetically.
				while (dict.ContainsKey(key))
				{
					key = name + @" " + count;

					count++;
				}

				dict.Add(key, layer);
			}

			using (DataHistoryForm form = new DataHistoryForm())
			{
				// init layers
				form.InitLayers(dict.Keys);

				if (GuiSettingsManager.ShowDialog(ResourceLoader.GetCachedString(32832), form, _window) == DialogResult.OK)
				{
					ILayer layer = null;

					foreach (KeyValuePair<string, HistoryData.Entry> selectedLayer in form.RawdataHistory)
					{
						// Only entries whose key maps back to a collected layer are saved. Any
						// other keys are skipped.
						if (dict.TryGetValue(selectedLayer.Key, out layer))
						{
							this.SaveDataHistory(MetadataHelper.GetMetadata(layer), selectedLayer.Value);
						}
					}
				}
			}
		}

		private void SaveDataHistory(IMetadata metadata, HistoryData.Entry entry)
		{
			// Null metadata or a null entry is ignored without any message.
			if (metadata == null || entry == null)
			{
				return;
			}

			// get actual XML (from cache)
			IXmlPropertySet2 xml = (IXmlPropertySet2)metadata.Metadata;

			// save metadata
			string val = xml.GetXml(string.Empty);

			// start synchronization event
			EventHandler<MetadataSavingEventArgs> onMetadataSaving =
				delegate(object sender, MetadataSavingEventArgs e)
				{
					// The handler writes the manager's XML back onto the metadata object and then
					// forces a synchronization.
					xml.SetXml(e.Metadata);

					metadata.Metadata = (IPropertySet)xml;

					if (_synhronizeExtension != null)
					{
						// synchronize without system events
						IDictionary<string, bool> disabled = _synhronizeExtension.TurnOffAutoSynchronization();

						// synchronize metadata
						metadata.Synchronize(esriMetadataSyncAction.esriMSAAlways, 0);

						// turn on system events
						_synhronizeExtension.TurnOnAutoSynchronization(disabled);
					}
					else
					{
						// synchronize metadata
						metadata.Synchronize(esriMetadataSyncAction.esriMSAAlways, 0);
					}
				};

			try
			{
				// create a new history entry
				MetadataManagerBase manager = MetadataManagerCreator.CreateMetadataManager();

				// The handler is attached before any manager call, so it is in place whenever the
				// manager raises MetadataSaving.
				manager.MetadataSaving += onMetadataSaving;

				manager.SecurityManager = SecurityManagerHolder.SecurityManager;
				manager.SetXml(val);

				// update list of changes to this layer
				int changeset = manager.GetNewHistoryDataChangeset();

				entry.Changeset = changeset.ToString(CultureInfo.InvariantCulture);

				manager.SetHistoryData(entry);

				// save metadata
				manager.Save();
			}
			catch (InvalidAssemblyException ex)
			{
				// An InvalidAssemblyException shows its own message. Any other failure shows a
				// generic error, and in both cases nothing is rethrown.
				MessageBox.Show(_window, String.Format(Resources.ErrorMessageFormat, ex.Message), Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(Exception)
			{
				MessageBox.Show(_window, Resources.GenericErrorMessage, Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion
	}
}
