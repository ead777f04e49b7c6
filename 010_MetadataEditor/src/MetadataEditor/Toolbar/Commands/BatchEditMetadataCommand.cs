/*
 * Implements an ArcMap command that edits the metadata of several map items in one editor session.
 * DoExecute collects every map, data layer and standalone table in the open document that has
 * metadata, and lets the user choose which ones to edit and an optional template. It then builds
 * one metadata manager from the template, or from a generic document, plus a cloned manager for
 * each other selected item, and hosts them all in a single MetadataEditorForm. OnCreate must run
 * first, because it supplies the helper and the synchronize extension used to build the items.
 * Before a save, a handler may ask for a history comment and stamp it into every manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using Configuration;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Toolbar.ArcMap;
using MetadataEditor.Toolbar.Extensions;
using MetadataEditor.UI.Forms;
using SoldeVik.Common;
using NativeMethods = SoldeVik.Common.NativeMethods;
using SoldeVik.Common.Extensions;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;

namespace MetadataEditor.Toolbar.Commands
{
	[ComVisible(true)]
	[Guid(ComponentIds.BatchEditCommandGuid)]
	[ProgId("MetadataEditor.Toolbar.BatchEditMetadataCommand")]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class BatchEditMetadataCommand : SoldeVikBaseCommand
	{
		#region Private Members

		public const string _NAME = "SoldeVik_BatchEditMetadataCommand";

		private MetadataHelper _mh;
		private MetadataSynchronizeExtension _metadataSynchronizer;
		/// <summary>
		/// Used only in OnCreate, to get the synchronize extension.
		/// </summary>
		private ArcMapCommandLocator _soldeVikActivator;

		#endregion

		#region Constructor

		public BatchEditMetadataCommand()
		{
			// Load resource strings into Base class fields.
			_category = Resources.CommandCategory;
			_caption = Resources.LocalizedTextMm;
			_toolTip = Resources.LocalizedTextMo;
			_message = Resources.LocalizedTextMn;
			_bitmap = Resources.BitmapMu;
			_name = ResourceLoader.GetCachedString(36779);
			_helpContextId = 987;
		}
		#endregion

		#region Overridden Class Methods

		/// <summary>
		/// Occurs when this command is created
		/// </summary>
		protected override void OnCreate()
		{
			// DoExecute and EnumerateAllItems read the fields set here; until OnCreate runs, they
			// are null.
			_soldeVikActivator = new ArcMapCommandLocator(Application);
			_mh = MetadataHelper.Instance;
			_metadataSynchronizer = _soldeVikActivator.GetSynchronizeExtension();
		}

		public override bool Enabled
		{
			// Requires an ArcMap document with at least one map, so the command always has maps to
			// walk, although they may have no metadata.
			get { return Application != null && ((null != (Application.Document as IMxDocument)) && (((IMxDocument)Application.Document).Maps.Count > 0)); }
		}

		protected override void DoExecute()
		{
			var owner = Owner;
			try
			{
				// One custom synchronizer instance is shared by every item built in this run.
				var customSynchronizer = MetadataManagerCreator.CreateMetadataCustomSynchronizer();
				// ToArray runs the lazy enumeration once, so each item is created a single time.
				// When nothing has metadata, the array is empty and the command ends without
				// showing any form.
				var allItems = EnumerateAllItems(customSynchronizer).ToArray();
				if (allItems == null || allItems.Length == 0)
					return;

				ArcMapMetadataItem templateMetadataItem = null;
				using (var form = new SelectItemsToEditMetadataForm())
				{
					form.Items.AddRange(allItems);
					var result = GuiSettingsManager.ShowDialog(ResourceLoader.GetCachedString(36747), form, owner);
					// The template and the selection are read even after a cancel; in that case
					// the return below discards them.
					templateMetadataItem = (ArcMapMetadataItem) form.TemplateMetadataItem;
					allItems = form.SelectedItems.OfType<ArcMapMetadataItem>().ToArray();
					if (result != DialogResult.OK || allItems == null || allItems.Length == 0)
						return;
				}

				using (var form = new MetadataEditorForm())
				{
					form.BeforeMetadataSave += EditorForm_BeforeMetadataSave;
					form.Stylesheets = _mh.Stylesheets;
					form.DefaultStylesheet = _mh.DefaultStylesheet;
					
					MetadataEditorCreator.InitializeSettings(form);

					var manager = MetadataManagerCreator.CreateMetadataManager();
					manager.SecurityManager = SecurityManagerHolder.SecurityManager;
					// The first manager shows the template's XML. It is wired to sync and save
					// back to the template only when the template is also among the selected
					// items; otherwise it only serves as a starting point.
					if (templateMetadataItem != null)
					{
						manager.ItemName = templateMetadataItem.Name;
						if (Array.Exists(allItems, m => Equals(m, templateMetadataItem)))
						{
							templateMetadataItem.SynchronizeTo(manager);
							manager.MetadataSaving += templateMetadataItem.OnMetadataSaving;
						}
						manager.SetXml(templateMetadataItem.MetadataXml);
					}
					else
					{
						// With no template, the first manager starts from a generic XML property
						// set built from resource strings.
						IXmlPropertySet2 p = new XmlPropertySetClass();
						p.InitGeneric(ResourceLoader.GetCachedString(35891));
						manager.SetXml(p.GetXml(ResourceLoader.GetCachedString(35898)));
					}
					form.Manager = manager;

					// Each selected item other than the template gets a clone of the previous
					// manager, set up with its own name, sync wiring, security manager and XML,
					// and added to the form as an extra manager. For example, selecting a map and
					// two layers, with one layer as the template, gives the main manager for that
					// layer plus two clones.
					foreach (var item in allItems)
					{
						if (!Equals(item, templateMetadataItem))
						{
							manager = manager.MakeFunctionalClone();
							manager.ItemName = item.Name;
							item.SynchronizeTo(manager);
							manager.MetadataSaving += item.OnMetadataSaving;
							manager.SecurityManager = SecurityManagerHolder.SecurityManager;
							manager.SetXml(item.MetadataXml);
							form.AddExtraManager(manager);
						}
						// This is set on every selected item, the template included.
						item.OverwriteSync = true;
					}

					form.Caption = Caption;
					GuiSettingsManager.ShowDialog(ResourceLoader.GetCachedString(36632), form, owner);
					// The stylesheet the user last chose becomes the helper's default for later
					// sessions.
					_mh.DefaultStylesheet = form.DefaultStylesheet;
				}
			}
			catch (InvalidAssemblyException ex)
			{
				// An InvalidAssemblyException shows its own message in the error format, and any
				// other exception shows a generic message, so no exception leaves the command.
				MessageBox.Show(owner,
				                string.Format(Resources.ErrorMessageFormat, ex.Message), Resources.ErrorTitle,
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception)
			{
				MessageBox.Show(owner,
				                Resources.GenericErrorMessage,
				                Resources.ErrorTitle,
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Asks for a history comment only when the extension is enabled, auto-save and metadata
		/// sync are both on, and the silent license check passes. Cancelling that dialog sets
		/// e.Cancel, which stops the save.
		/// </summary>
		private void EditorForm_BeforeMetadataSave(object sender, BeforeMetadataSaveEventArgs e)
		{
			if (IxdaVanExtensionHelper.Enabled && (ToolSettings.IsAutoSaveEnabled && ToolSettings.IsMetadataSyncEnabled))
			{
				if (NativeMethods.CheckLicenseSilent())
				{
					using (var form = new HistoryCommentForm())
					{
						form.Caption = Caption;
						var ed = (MetadataEditorForm) sender;
						IWin32Window owner = null;
						// The editor becomes the dialog's owner only once its window handle
						// exists; until then the dialog has no owner.
						if (ed.IsHandleCreated)
							owner = ed;
						var result = GuiSettingsManager.ShowDialog(ResourceLoader.GetCachedString(36717), form, owner);
						if (result != DialogResult.OK)
						{
							e.Cancel = true;
							return;
						}

						var entry = form.Entry;
						// The same entry object is reused for every manager, with Changeset
						// overwritten before each SetHistoryData call. The changeset is formatted
						// with the invariant culture, so the text does not depend on the user's
						// locale.
						foreach (var manager in e.Managers)
						{
							var changeset = manager.GetNewHistoryDataChangeset();
							entry.Changeset = changeset.ToString(System.Globalization.CultureInfo.InvariantCulture);
							entry.ChangeType = ResourceLoader.GetCachedString(36606);
							manager.SetHistoryData(entry);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lazily yields items in document order: for each map, the map itself, then its data
		/// layers, then its standalone tables, skipping any whose metadata is null. Each item is
		/// tagged with a localized type text and shares the synchronize extension and the given
		/// custom synchronizer.
		/// </summary>
		private IEnumerable<ArcMapMetadataItem> EnumerateAllItems(CustomSynchronizer customSynchronizer)
		{
			IApplication app = this.Application;
			if (app == null)
				yield break;
			var doc = app.Document as IMxDocument;
			if (doc == null)
				yield break;
			for (int i = 0; i < doc.Maps.Count; i++)
			{
				var map = doc.Maps[i];
				var metadata = MetadataHelper.GetMetadata(map);
				if (metadata != null)
				{
					yield return new ArcMapMetadataItem(map, metadata)
					             {Type = Resources.LocalizedTextMk, SynchronizeExtension = _metadataSynchronizer, CustomSynchronizerInstance = customSynchronizer};
				}
				foreach (IDataLayer layer in map.GetDataLayers())
				{
					metadata = MetadataHelper.GetMetadata(layer);
					if (metadata != null)
					{
						yield return new ArcMapMetadataItem(layer, metadata)
						             {Type = Resources.LocalizedTextMj, SynchronizeExtension = _metadataSynchronizer, CustomSynchronizerInstance = customSynchronizer};
					}
				}
				// Standalone tables are reached only when the map implements
				// IStandaloneTableCollection.
				var tc = map as IStandaloneTableCollection;
				if (tc != null)
				{
					for (int j = 0; j < tc.StandaloneTableCount; j++)
					{
						var table = tc.get_StandaloneTable(j);
						metadata = MetadataHelper.GetMetadata(table);
						if (metadata != null)
						{
							yield return new ArcMapMetadataItem(table, metadata)
							             {Type = Resources.LocalizedTextMl, SynchronizeExtension = _metadataSynchronizer, CustomSynchronizerInstance = customSynchronizer};
						}
					}
				}
			}
		}

		#endregion
	}
}
