/*
 * Synchronizes the metadata of the item selected in the ArcMap table of contents through
 * MetadataSynchronizeExtension and reports the outcome in a message box. InitializeCommandBars
 * locates that extension and places the command on the standard, task and fallback command bars.
 * Until the extension has been located, executing the command does nothing.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;

using System.Windows.Forms;
using SoldeVik;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using MetadataEditor.Toolbar.ArcMap;
using SoldeVik.Utils.Logging;
using IxdaVan.Security.Cryptography;
using System.Data;
using MetadataEditor.Common.AL;
using MetadataEditor.Toolbar.Extensions;

using Configuration;

namespace MetadataEditor.Toolbar.Commands
{
	[ProgId("MetadataEditor.Toolbar.MetadataSynchronizerCommand")]
	[Guid("816029f8-f5fb-4464-a1ab-5954d1e053fd")]
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[ComVisible(true)]
	public sealed partial class MetadataSynchronizerCommand : SoldeVikBaseCommand
	{
		#region Constants

		public const string _NAME = "SoldeVik_SyncMetadataCommand";

		#endregion

		#region Class members
		
		private IDocumentEvents_Event _docEvents;

		private MetadataSynchronizeExtension _synhronizeExtension;

		#endregion

		#region Constructors

		/// <summary>
		/// Sets the resource texts, and picks BitmapNm when the Windows major version is below 6,
		/// otherwise BitmapNl.
		/// </summary>
		public MetadataSynchronizerCommand()
		{
			_category = Resources.CommandCategory;
			_caption = Resources.LocalizedTextNi;
			_toolTip = Resources.LocalizedTextNk;
			_message = Resources.LocalizedTextNj;
			_name = @"SoldeVik_SyncMetadataCommand";

			// Bitmaps
			_bitmap = System.Environment.OSVersion.Version.Major < 6 ? Resources.BitmapNm : Resources.BitmapNl;

			_helpContextId = 989;
		}

		#endregion

		#region BaseTool Overriden Members

		/// <summary>
		/// ArcMap polls this often, so each check returns early. The command is enabled only when
		/// the selected item yields metadata from MetadataHelper.GetMetadata.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (Application == null) return false;

				// get current document
				IMxDocument mx = Application.Document as IMxDocument;

				if (mx == null) return false;

				// check for a selected layer
				return MetadataHelper.GetMetadata(mx.SelectedItem) != null;
			}
		}

		protected override void OnCreate()
		{
			// This is a direct cast, so a document without IDocumentEvents_Event throws here
			// rather than leaving the field null.
			_docEvents = (IDocumentEvents_Event)Application.Document;
			RegisterEvents();
		}

		protected override void DoExecute()
		{
			// A missing extension, document or selection ends the command silently, with no
			// dialog.
			if (_synhronizeExtension == null)
			{
				return;
			}

			// get current document
			IMxDocument mx = Application.Document as IMxDocument;

			if (mx == null) return;

			// check for a selected layer
			object item = mx.SelectedItem;

			if (item == null) return;

			//
			// Synchronize the layer's metadata.
			//
			string name = String.Format(ResourceLoader.GetCachedString(32915), MetadataHelper.GetName(item));

			// Owner is read once, so the success dialog and every error dialog share one parent
			// window.
			IWin32Window owner = Owner;

			// The specific catches must stay ahead of the general one. A read-only failure or a
			// wrong password shows a warning with its own text, and anything else shows an error.
			// Each failure is logged first, and every dialog uses the formatted item name as its
			// caption.
			try
			{
				// synchronize metadata
				_synhronizeExtension.UpdateLayersMetadata(item);

				// show information dialog
				MessageBox.Show(owner, Resources.LocalizedTextMy, String.Format(Resources.LocalizedTextMx, name), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (ReadOnlyException ex)
			{
				// log error
				Logger.Error(ex);

				// display error
				MessageBox.Show(owner, Resources.LocalizedTextNb, String.Format(Resources.LocalizedTextMx, name), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (PasswordIncorrectException ex)
			{
				// log error
				Logger.Error(ex);

				// display error
				MessageBox.Show(owner, Resources.LocalizedTextMz, String.Format(Resources.LocalizedTextMx, name), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Exception ex)
			{
				// log error
				Logger.Error(ex);

				// display error
				MessageBox.Show(owner, Resources.LocalizedTextNa, String.Format(Resources.LocalizedTextMx, name), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void InitializeCommandBars()
		{
			ArcMapCommandLocator locator = new ArcMapCommandLocator(Application);
			_synhronizeExtension = locator.GetSynchronizeExtension();

			AddToCommandBar(locator.GetStandardCommandBar());
			AddToCommandBar(locator.GetTaskCommandBar());
			AddToCommandBar(locator.GetFallbackCommandBar());
		}

		/// <summary>
		/// If the command is already on the bar, nothing changes. Otherwise it goes after the last
		/// anchor item found, or at the end.
		/// </summary>
		private static void AddToCommandBar(ICommandBar commandBar)
		{
			if (commandBar == null)
			{
				return;
			}

			UIDClass uid = new UIDClass();
			uid.Value = ResourceLoader.GetCachedString(32917);

			// the command is already there
			if (commandBar.Find(uid, true) != null)
			{
				return;
			}

			ICommandItem inserted = null;
			object missing;

			int count = commandBar.Count;

			// Each pass moves the front item to the end, so the original order comes back after
			// count passes. Example: [A,B,C] with B as anchor becomes [B,C,A], then [C,A,B] plus X
			// gives [C,A,B,X], then [A,B,X,C]. Because count is taken before the loop, X is never
			// rotated.
			while (count-- > 0)
			{
				// move the first item to the end
				ICommandItem item = commandBar[0];
				// Group is saved before Delete so the re-added item keeps its group separator.
				bool group = item.Group;

				item.Delete();

				missing = Type.Missing;
				commandBar.Add(item.ID, ref missing).Group = group;

				if (((IUID)ComponentIds.ToolbarUid).Compare(item.ID)
					|| ((IUID)ComponentIds.CommandUid).Compare(item.ID)
					|| string.Equals((string)item.ID.Value, ResourceLoader.GetCachedString(35948), StringComparison.OrdinalIgnoreCase)
					|| string.Equals((string)item.ID.Value, ResourceLoader.GetCachedString(36674), StringComparison.OrdinalIgnoreCase))
				{
					// place the command after this item
					if (inserted != null)
					{
						inserted.Delete();
					}

					inserted = ArcMapCommandLocator.AddCommandItem(commandBar, missing, false, ResourceLoader.GetCachedString(32917));
				}
			}

			if (inserted == null)
			{
				ArcMapCommandLocator.AddCommandItem(commandBar, Type.Missing, false, ResourceLoader.GetCachedString(32917));
			}
		}

		#endregion
	}

}
