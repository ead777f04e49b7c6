/*
 * A COM-visible ArcMap command that opens the metadata editor form for the item selected in the
 * document. It is enabled only when metadata can be read from that item. On execute it checks that
 * the item is editable and wraps it in an ArcMapMetadataItem tied to the synchronize extension
 * found in OnCreate. It loads the item's XML into a manager that carries the shared
 * SecurityManager, then shows the form modally. Before a save it may ask for a history comment and
 * attach a changeset entry, and dismissing that dialog cancels the save. OnCreate also rearranges
 * the command bars so that they hold the synchronize-properties command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

using Configuration;

using static MetadataEditor.AL.Data.HistoryData;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Toolbar.Extensions;
using MetadataEditor.UI.Forms;

using SoldeVik.Common;
using SoldeVik.Common.Extensions;

namespace MetadataEditor.Toolbar.Commands
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("31174e8f-2117-4524-aec4-cf5233920d09")]
	[ProgId("MetadataEditor.Toolbar.EditMetadataCommand")]
	public sealed partial class EditMetadataCommand : SoldeVikBaseCommand
	{
		#region  EditMetadata Commands

		public const string _NAME = "SoldeVik_EditMetadataCommand";

		/// <summary>
		/// Set in OnCreate; DisableSynchronizeMenus does nothing while it is still null.
		/// </summary>
		private ArcMapCommandLocator _ec;
		private IDocumentEvents_Event _documentEvents;
		private MetadataEditor.Toolbar.ArcMap.MetadataHelper _helper;
		private MetadataSynchronizeExtension _synchronizer;

		public EditMetadataCommand()
		{
			_category = Resources.CommandCategory;
			_caption = Resources.LocalizedTextMq;
			_toolTip = Resources.LocalizedTextMs;
			_message = Resources.LocalizedTextMr;
			_bitmap = Resources.BitmapMw;
			_name = _NAME;
			_helpContextId = 987;
		}

		public override bool Enabled
		{
			get
			{
				if (Application == null) return false;
				var document = Application.Document as IMxDocument;
				if (document == null) return false;
				// Returns false without an application or an IMxDocument; otherwise it is true
				// only when metadata can be obtained for the selected item.
				return MetadataEditor.Toolbar.ArcMap.MetadataHelper.GetMetadata(document.SelectedItem) != null;
			}
		}

		protected override void OnCreate()
		{
			_helper = MetadataEditor.Toolbar.ArcMap.MetadataHelper.Instance;
			// The locator must exist before the synchronize extension is read and before the menus
			// are adjusted below.
			_ec = new ArcMapCommandLocator(Application);
			_synchronizer = _ec.GetSynchronizeExtension();
			_documentEvents = (IDocumentEvents_Event)Application.Document;
			_documentEvents_OnActiveViewChanged();
		}

		protected override void DoExecute()
		{
			if (Application == null) return;
			var document = Application.Document as IMxDocument;
			if (document == null) return;
			var selectedItem = document.SelectedItem;
			var metadata = MetadataEditor.Toolbar.ArcMap.MetadataHelper.GetMetadata(selectedItem);
			if (metadata == null) return;
			var parent = Owner;
			// A read-only item gets a warning whose title names it, and the editor is not opened.
			if (!MetadataEditChecker.CanEdit(metadata))
			{
				string edit = string.Format(Resources.LocalizedTextMv, MetadataEditor.Toolbar.ArcMap.MetadataHelper.GetName(selectedItem));
				MessageBox.Show(parent, Resources.LocalizedTextMt, edit, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			try
			{
				var customSynchronizer = MetadataEditor.Common.MetadataManagerCreator.CreateMetadataCustomSynchronizer();
				var item = new ArcMapMetadataItem(selectedItem, metadata)
				{
					SynchronizeExtension = _synchronizer,
					CustomSynchronizerInstance = customSynchronizer
				};
				var manager = MetadataEditor.Common.MetadataManagerCreator.CreateMetadataManager();
				manager.ItemName = item.Name;
				item.SynchronizeTo(manager);
				manager.MetadataSaving += item.OnMetadataSaving;
				// The security manager is assigned before SetXml, so it is already in place when
				// the item's XML is loaded.
				manager.SecurityManager = SecurityManagerHolder.SecurityManager;
				manager.SetXml(item.MetadataXml);
				using (var frm = new MetadataEditorForm())
				{
					frm.BeforeMetadataSave += _frm_BeforeMetadataSave;
					frm.Stylesheets = _helper.Stylesheets;
					frm.DefaultStylesheet = _helper.DefaultStylesheet;
					MetadataEditorCreator.InitializeSettings(frm);
					frm.Manager = manager;

					item.OverwriteSync = true;
					frm.Caption = item.Name;
					SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog("ArcCatalogMetadataEditor", frm, parent);
					// The stylesheet chosen in the dialog is kept on the shared helper and becomes
					// the default the next time the form opens.
					_helper.DefaultStylesheet = frm.DefaultStylesheet;
				}
			}
			catch (InvalidAssemblyException ex)
			{
				MessageBox.Show(parent, String.Format(Resources.ErrorMessageFormat, ex.Message), Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception)
			{
				MessageBox.Show(parent, Resources.GenericErrorMessage, Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void _frm_BeforeMetadataSave(object sender, BeforeMetadataSaveEventArgs e)
		{
			// History comments are requested only when the extension helper is enabled, auto-save
			// and metadata sync are both on, and the silent license check passes; otherwise the
			// save goes ahead unchanged.
			if (SoldeVik.Common.Extensions.IxdaVanExtensionHelper.Enabled && ToolSettings.IsAutoSaveEnabled && ToolSettings.IsMetadataSyncEnabled)
			{
				if (SoldeVik.Common.NativeMethods.CheckLicenseSilent())
				{
					using (var commentForm = new HistoryCommentForm())
					{
						// The first non-null manager in e.Managers supplies the dialog caption and
						// receives the history entry.
						var manager = e.Managers.FirstOrDefault(o => o != null);
						commentForm.Caption = manager.ItemName;
						var editorForm = (MetadataEditorForm)sender;
						IWin32Window owner = null;
						// The editor form becomes the owner only once its window handle exists;
						// otherwise the dialog is shown with no owner.
						if (editorForm.IsHandleCreated)
							owner = editorForm;
						if (SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog("AddCommentInMetadataEditorDialog", commentForm, owner) != System.Windows.Forms.DialogResult.OK)
						{
							// Any result other than OK cancels the metadata save.
							e.Cancel = true;
							return;
						}
						var entry = commentForm.Entry;
						int changeset = manager.GetNewHistoryDataChangeset();
						// The new changeset number is stored as invariant-culture text, so 12
						// becomes "12".
						entry.Changeset = changeset.ToString(CultureInfo.InvariantCulture);
						entry.ChangeType = ResourceLoader.GetCachedString(36606);
						manager.SetHistoryData(entry);
					}
				}
			}
		}

		private void _documentEvents_OnActiveViewChanged()
		{
			DisableSynchronizeMenus();
		}

		private void DisableSynchronizeMenus()
		{
			// Applies the same rearrangement to the standard, task and fallback command bars;
			// DisableSynchronizeMenu skips any bar that is null.
			if (_ec == null) return;
			ICommandBar mainMenuBar = _ec.GetStandardCommandBar();
			DisableSynchronizeMenu(mainMenuBar);
			mainMenuBar = _ec.GetTaskCommandBar();
			DisableSynchronizeMenu(mainMenuBar);
			mainMenuBar = _ec.GetFallbackCommandBar();
			DisableSynchronizeMenu(mainMenuBar);
		}

		private static void DisableSynchronizeMenu(ICommandBar menuBar)
		{
			if (menuBar == null) return;
			UID uID;
			UIDClass uIDClass = new UIDClass() { Value = "esriEditorExt.SynchronizeProperties" };
			uID = uIDClass;
			// A bar that already holds SynchronizeProperties, found by a recursive search, is left
			// as it is.
			if (menuBar.Find(uID, true) != null) return;
			int num = menuBar.Count;
			ICommandItem commandItem = null;
			// Rotates the bar once: it takes Count passes, and each pass deletes the first item
			// and re-adds it at the end with its Group flag, which restores the original order.
			// For [A, Cmd, B], where Cmd matches, the passes give [B, A, Cmd, S] after the second
			// pass and end with [A, Cmd, S, B].
			while (num-- > 0)
			{
				var item = menuBar[0];
				bool group = item.Group;
				item.Delete();
				object missing = Type.Missing;
				var newItem = menuBar.Add(item.ID, ref missing);
				newItem.Group = group;
				if (ComponentIds.ToolbarUid.Compare(item.ID) || ComponentIds.CommandUid.Compare(item.ID) || string.Equals((string)item.ID.Value, "esriMetadataUI.VerifyMetadataDocument", StringComparison.OrdinalIgnoreCase))
				{
					if (commandItem != null)
						commandItem.Delete();
					// The synchronize command is added right after each matching item, and the
					// previous insertion is deleted, so it ends up after the last match.
					commandItem = ArcMapCommandLocator.AddCommandItem(menuBar, missing, false, "esriEditorExt.SynchronizeProperties");
				}
			}
			if (commandItem == null)
				ArcMapCommandLocator.AddCommandItem(menuBar, Type.Missing, false, "esriEditorExt.SynchronizeProperties");
		}

		#endregion
	}
}
