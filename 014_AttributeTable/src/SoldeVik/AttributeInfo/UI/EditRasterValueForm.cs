/*
 * Shows a borderless popup with a rendered preview of a raster value's dataset, plus toolbar
 * buttons and matching context-menu items to open a preview window for the row, pick a replacement
 * dataset, raise Applied, save a copy and show the dataset's property sheet. The form closes
 * itself on any key press, when it loses activation, or when the picture is clicked with no
 * dataset to show. While it shows its own modal dialogs, a BusyGuard stops the deactivation from
 * closing it. Setting RasterValue re-renders the preview, and setting RasterValue or AllowEdit
 * re-evaluates which actions are enabled. Picking a dataset does not change rasterValue here; it
 * only raises DatasetChanged so the subscriber applies it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AttributeTable;
using SoldeVik.AttributeInfo.Properties;

namespace SoldeVik.AttributeInfo.UI
{
	internal class EditRasterValueForm : Form
	{
		#region Private Fields

		/// <summary>
		/// Stays busy while a modal dialog or message box of this form is open, because that dialog
		/// takes activation and OnDeactivate would otherwise close the popup underneath it.
		/// BeginBusy throws if the guard is already busy, so guarded blocks must not nest.
		/// </summary>
		private readonly BusyGuard cancelDeactivate = new BusyGuard();

		#endregion Private Fields

		#region Public Constructors

		public EditRasterValueForm()
		{
			InitializeComponent();

			// Puts the picture box directly under the tool strip and sizes it to the rest of the
			// client area; LoadPreview renders at this client rectangle's size.
			pictureBox.Location = new System.Drawing.Point(0, toolStrip.Height);
			pictureBox.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - toolStrip.Height);

			// Captured only after InitializeComponent, so resizes during initialization see an
			// empty lastSize and are kept, while later resizes are reverted by OnSizeChanged.
			lastSize = Size;
		}

		#endregion Public Constructors

		#region Public Events

		/// <summary>
		/// Raised with a RasterCompressionArgs, which the call in OnDatasetChanged requires to be
		/// assignable to this handler's event-args parameter.
		/// </summary>
		public event RowChangedEventHandler DatasetChanged;

		public event EventHandler Applied;

		#endregion Public Events

		#region Private Properties

		/// <summary>
		/// Prefers the dataset's ISaveAs and falls back to the raster's, returning null when there
		/// is no raster value or neither supports saving; its null-ness enables the Save As pair.
		/// </summary>
		private ESRI.ArcGIS.Geodatabase.ISaveAs SaveAs
		{
			get
			{
				var rasterValue = this.rasterValue;
				if (rasterValue == null)
					return null;
				var saveAs = rasterValue.RasterDataset as ESRI.ArcGIS.Geodatabase.ISaveAs;
				if (saveAs == null)
					saveAs = rasterValue.Raster as ESRI.ArcGIS.Geodatabase.ISaveAs;
				return saveAs;
			}
		}

		#endregion Private Properties

		#region Public Properties

		[DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ESRI.ArcGIS.Geodatabase.IRow Row { get; set; }

		[DefaultValue(-1), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowIndex { get; set; }

		[DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ESRI.ArcGIS.Framework.IApplication Application { get; set; }

		/// <summary>
		/// Only a real change refreshes the buttons. It enables Load, and together with a raster
		/// value it also enables the Applied pair.
		/// </summary>
		[DefaultValue(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowEdit
		{
			get
			{
				return canEditRasterDataset;
			}
			set
			{
				if (canEditRasterDataset != value)
				{
					canEditRasterDataset = value;
					UpdateToolStripButtons();
				}
			}
		}

		/// <summary>
		/// Compared by reference, so assigning the same object again neither re-renders the preview
		/// nor refreshes the buttons.
		/// </summary>
		[DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ESRI.ArcGIS.Geodatabase.IRasterValue RasterValue
		{
			get
			{
				return rasterValue;
			}
			set
			{
				if (rasterValue != value)
				{
					rasterValue = value;
					LoadPreview();
					UpdateToolStripButtons();
				}
			}
		}

		/// <summary>
		/// When set and managed, loading goes through ManagedRasterLoadForm; otherwise it goes
		/// through GxDatasetPicker.
		/// </summary>
		[DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ESRI.ArcGIS.Geodatabase.IRasterDef RasterDefinition { get; set; } = null;

		#endregion Public Properties

		#region Protected Methods

		/// <summary>
		/// Renders and refreshes again at load, so the preview and button states are correct even
		/// if RasterValue was never assigned or was assigned before the form was shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			LoadPreview();
			UpdateToolStripButtons();
			base.OnLoad(e);
		}

		/// <summary>
		/// KeyPreview is on, so this sees every key before the child controls; the key is swallowed
		/// and any key closes the popup.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			e.SuppressKeyPress = true;
			e.Handled = true;
			base.OnKeyDown(e);
			Close();
		}

		/// <summary>
		/// Snaps every size change back to the size captured in the constructor, which pins the
		/// popup's size.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (!lastSize.IsEmpty)
				Size = lastSize;
		}

		/// <summary>
		/// Dismisses the popup when it loses activation, unless a guarded dialog of this form is
		/// open.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (!cancelDeactivate.IsBusy)
				Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Renders the dataset to an image the size of the picture box's client area. If there is
		/// no dataset, the render returns null or it throws, it draws a placeholder instead: a
		/// window-coloured bitmap with bold, centred and ellipsis-trimmed text that follows the
		/// form's right-to-left setting.
		/// </summary>
		private void LoadPreview()
		{
			var preview = null as System.Drawing.Image;
			var previewClientRectangle = pictureBox.ClientRectangle;

			try
			{
				var sourceRasterDataset = rasterValue?.RasterDataset;
				if (sourceRasterDataset != null)
					preview = SoldeVik.Utils.AL.Rasters.ToImage(sourceRasterDataset, previewClientRectangle, null);
			}
			catch (Exception ex)
			{
				// A render failure is only logged; preview stays null, so the placeholder is drawn
				// below.
				SoldeVik.Utils.Logging.Logger.Error(ex, ResourceLoader.LookupString(11497));
			}

			if (preview == null)
			{
				preview = new System.Drawing.Bitmap(previewClientRectangle.Width, previewClientRectangle.Height);

				using (var g = System.Drawing.Graphics.FromImage(preview))
				{
					g.Clear(System.Drawing.SystemColors.Window);

					using (var sf = new System.Drawing.StringFormat())
					{
						sf.Alignment = System.Drawing.StringAlignment.Center;
						sf.LineAlignment = System.Drawing.StringAlignment.Center;
						sf.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;

						if (RightToLeft == RightToLeft.Yes)
							sf.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;

						using (var f = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold))

							g.DrawString(Resources.StringResource48, f, System.Drawing.SystemBrushes.WindowText, previewClientRectangle, sf);
					}
				}
			}

			pictureBox.Image = preview;
		}

		/// <summary>
		/// Each toolbar button shares its Enabled state with its context-menu twin. Preview and
		/// property sheet need a raster value, Load needs AllowEdit, the Applied pair needs both,
		/// and Save As needs a non-null SaveAs.
		/// </summary>
		private void UpdateToolStripButtons()
		{
			toolStripButtonPreview.Enabled = open_rasterValue_RasterDataset.Enabled = rasterValue != null;
			toolStripButtonLoad.Enabled = load_rasterValue_RasterDataset.Enabled = canEditRasterDataset;
			toolStripButtonSaveAsClipboard.Enabled = saveAsRasterValue_rasterDatasetToolStripMenuItem.Enabled = canEditRasterDataset && rasterValue != null;
			toolStripButtonSaveAs.Enabled = saveAs_rasterValue_RasterDataset.Enabled = SaveAs != null;
			toolStripButtonPropertySheet.Enabled = showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem.Enabled = rasterValue != null;
		}

		/// <summary>
		/// Proposes the default save name. It starts from a base name and, for non-geodatabase
		/// formats, adds the filter's extension. While the target location already has a child with
		/// that name it tries base+1, base+2 and so on. For example, with a base of "raster" and a
		/// ".tif" filter, if "raster.tif" exists the next try is "raster1.tif". Without a final
		/// location the bare base name is used.
		/// </summary>
		private static void SetSaveAsDialogName(ESRI.ArcGIS.CatalogUI.IGxDialog gxDialog)
		{
			if (gxDialog != null)
			{
				var tableName = ResourceLoader.LookupString(3942);

				var finalLocation = gxDialog.FinalLocation;
				if (finalLocation != null)
				{
					var gxObjectFilter = gxDialog.ObjectFilter;
					var gdbRasterFormat = SoldeVik.Utils.AL.Rasters.IsGdbRasterFormat(gxObjectFilter.Name);
					var gxObjectFilterExtension = ((ESRI.ArcGIS.Catalog.IRasterFormatFilter)gxObjectFilter).Extension;
					var newName = (gdbRasterFormat ? tableName : SaveAsDialogNameConform(tableName, gxObjectFilterExtension));

					// The counter restarts from the base each time, so suffixes replace rather
					// than accumulate; the loop runs until ContainsChild reports no match.
					for (var c = 1; SoldeVik.Utils.AL.GxObjectUtils.ContainsChild(finalLocation, newName); c++)
					{
						newName = tableName + c.ToString();
						if (!gdbRasterFormat)
							newName = SaveAsDialogNameConform(newName, gxObjectFilterExtension);
					}

					tableName = newName;
				}

				gxDialog.Name = tableName;
			}
		}

		/// <summary>
		/// Returns the name unchanged when the extension is null or empty, or when the name already
		/// ends in that extension, compared ignoring case. A name with no extension gets it through
		/// Path.ChangeExtension, e.g. "scan" with ".tif" gives "scan.tif". A name with a different
		/// extension keeps it and gets the new one appended, with exactly one separator between
		/// them.
		/// </summary>
		private static string SaveAsDialogNameConform(string name, string extensionFormatted)
		{
			if (!string.IsNullOrEmpty(extensionFormatted))
			{
				var nameHasExtension = System.IO.Path.HasExtension(name);

				if (!nameHasExtension)
				{
					name = System.IO.Path.ChangeExtension(name, extensionFormatted);
				}
				else if (!string.Equals(System.IO.Path.GetExtension(name), extensionFormatted, StringComparison.OrdinalIgnoreCase))
				{
					var nameEndsWithSeparator = name.EndsWith(ResourceLoader.LookupString(11305), StringComparison.OrdinalIgnoreCase);
					var extensionStartsWithSeparator = extensionFormatted.StartsWith(ResourceLoader.LookupString(11305), StringComparison.OrdinalIgnoreCase);

					if (extensionStartsWithSeparator)
						name += (nameEndsWithSeparator ? extensionFormatted.Substring(1, extensionFormatted.Length - 1) : extensionFormatted);
					else
						name = name + (nameEndsWithSeparator ? string.Empty : ResourceLoader.LookupString(11305)) + extensionFormatted;
				}
			}

			return name;
		}

		/// <summary>
		/// Copies the delegate to a local first, so a handler unsubscribing between the null check
		/// and the call cannot cause a null invocation.
		/// </summary>
		private void OnDatasetChanged(RasterCompressionArgs e)
		{
			var eventHandler = DatasetChanged;
			if (eventHandler != null)
				eventHandler(this, e);
		}

		private void OnApplied(EventArgs e)
		{
			var eventHandler = Applied;
			if (eventHandler != null)
				eventHandler(this, e);
		}

		/// <summary>
		/// Opens a modeless preview window for Row and RowIndex, not for rasterValue. It is owned
		/// by the ArcMap window when Application is set and has no owner otherwise.
		/// </summary>
		private void PreviewRasterDataset()
		{
			var previewForm = new PreviewRasterDatasetForm();

			previewForm.Application = Application;

			previewForm.SetRow(Row, RowIndex);

			previewForm.Show((Application != null) ? new SoldeVik.Common.UI.ArcMapWindow(Application) : null);
		}

		/// <summary>
		/// Lets the user choose a replacement dataset, then reports it through DatasetChanged;
		/// cancelling either dialog returns without raising anything. The guard covers only the
		/// dialog, so handlers run after it is released and may show their own guarded UI.
		/// </summary>
		private void LoadRasterDatasetEvent()
		{
			var rasterCompressionArgs = null as RasterCompressionArgs;

			if (RasterDefinition != null && RasterDefinition.IsManaged)
			{
				using (cancelDeactivate.BeginBusy())
				using (var managedRasterLoadForm = new ManagedRasterLoadForm())
				{
					if (managedRasterLoadForm.ShowDialog(this) != DialogResult.OK)
						return;

					// Quality is passed only when the compression type's integer value lies in 0
					// through 4; otherwise it is null.
					rasterCompressionArgs = new RasterCompressionArgs(
						managedRasterLoadForm.SelectedDataset,
						managedRasterLoadForm.Compression,
						(int)managedRasterLoadForm.Compression >= 0 && (int)managedRasterLoadForm.Compression <= 4 ? managedRasterLoadForm.Quality : (int?)null);
				}
			}
			else
			{
				using (cancelDeactivate.BeginBusy())
				{
					if (!GxDatasetPicker.PickDataset(Handle.ToInt32(), out var gxDataset))
						return;

					// The generic picker offers no compression choice, so it reports unknown
					// compression and no quality.
					rasterCompressionArgs = new RasterCompressionArgs(
						(ESRI.ArcGIS.Geodatabase.IRasterDataset)gxDataset.Dataset,
						ESRI.ArcGIS.Geodatabase.esriRasterCompressionType.esriRasterCompressionUnknown,
						null);
				}
			}

			try
			{
				OnDatasetChanged(rasterCompressionArgs);
			}
			catch (Exception ex)
			{
				// Handler exceptions are logged rather than propagated into the click event.
				SoldeVik.Utils.Logging.Logger.Error(ex, ResourceLoader.LookupString(11287));
			}
		}

		private void RaiseApplied()
		{
			try
			{
				OnApplied(EventArgs.Empty);
			}
			catch (Exception ex)
			{
				SoldeVik.Utils.Logging.Logger.Error(ex, ResourceLoader.LookupString(11366));
			}
		}

		/// <summary>
		/// Saves a copy of the dataset through a catalog save dialog. It needs both a RasterDataset
		/// and a non-null SaveAs; otherwise it does nothing.
		/// </summary>
		private void OnSaveAsRasterValueRasterDataset()
		{
			var rasterValue = this.rasterValue;

			if (rasterValue == null || rasterValue.RasterDataset == null)
				return;

			var saveAs = SaveAs;

			if (saveAs == null)
				return;

			var objectFilter = null as ESRI.ArcGIS.Catalog.IGxObjectFilter;
			var gxLocation = null as ESRI.ArcGIS.Catalog.IGxObject;
			var name = null as string;
			var replacingObjects = false;

			using (var gxDialogue = new SoldeVik.Common.UI.SmartGxDialog())
			{
				gxDialogue.AllowActions = false;
				gxDialogue.AllowAllFilter = false;
				gxDialogue.AllowMultiSelect = false;
				gxDialogue.RememberLocation = true;
				gxDialogue.ButtonCaption = Resources.StringResource50;

				var rasterDatasetName = string.Empty;

				try
				{
					var rasterDataset = (ESRI.ArcGIS.Geodatabase.IDataset)rasterValue.RasterDataset;

					// Falls back to Name when BrowseName is null. If reading either throws, the
					// title uses an empty name.
					rasterDatasetName = rasterDataset.BrowseName ?? rasterDataset.Name;
				}
				catch (Exception ex)
				{
					SoldeVik.Utils.Logging.Logger.Error(ex);
				}

				gxDialogue.Title = string.Format(Resources.StringResource51, rasterDatasetName);

				// Adds every raster filter and marks as default the one whose name matches the
				// lookup string, ignoring case.
				foreach (ESRI.ArcGIS.Catalog.IGxObjectFilter gxObjectFilter in SoldeVik.Utils.AL.Rasters.GxFilters)
					gxDialogue.AddFilter(gxObjectFilter, string.Equals(gxObjectFilter.Name, ResourceLoader.LookupString(11352), StringComparison.InvariantCultureIgnoreCase));

				try
				{
					SoldeVik.Utils.UI.GuiSettingsManager.LoadSettings(ResourceLoader.LookupString(11333), gxDialogue);
				}
				catch (Exception ex)
				{
					SoldeVik.Utils.Logging.Logger.Error(ex, ResourceLoader.LookupString(14865));
				}

				// Proposes the default name at once if the dialog's window already exists;
				// otherwise it defers this to the dialog's Load event.
				if (gxDialogue.IsHandleCreated)
					SetSaveAsDialogName(gxDialogue);
				else
					gxDialogue.Load += new EventHandler((sender, e2) => SetSaveAsDialogName((ESRI.ArcGIS.CatalogUI.IGxDialog)sender));

				bool gxDialogResult;

				using (cancelDeactivate.BeginBusy())
					gxDialogResult = gxDialogue.DoModalSave(this.Handle.ToInt32());

				try
				{
					// Dialog settings are saved before the result is checked, so a remembered
					// location persists even when the user cancels.
					SoldeVik.Utils.UI.GuiSettingsManager.SaveSettings(ResourceLoader.LookupString(11333), gxDialogue);
				}
				catch (Exception ex)
				{
					SoldeVik.Utils.Logging.Logger.Error(ex, ResourceLoader.LookupString(14950));
				}

				if (!gxDialogResult)
					return;

				// Copies the choices out while the dialog is still alive, because it is disposed
				// at the end of the using block.
				objectFilter = gxDialogue.ObjectFilter;
				gxLocation = gxDialogue.FinalLocation;
				name = gxDialogue.Name;
				replacingObjects = gxDialogue.ReplacingObject;
			}

			var gxLocationWorkspace = null as ESRI.ArcGIS.Geodatabase.IWorkspace;
			var rasterFormat = objectFilter.Name;
			var hasErrors = false;

			try
			{
				// A database location gives its workspace directly, and geodatabase formats are
				// replaced by a lookup format string. A file or remote-database-folder location is
				// opened as a workspace from its path; any other location type leaves the path
				// null.
				if (gxLocation is ESRI.ArcGIS.Catalog.IGxDatabase)
				{
					var gxDatabase = (ESRI.ArcGIS.Catalog.IGxDatabase)gxLocation;

					gxLocationWorkspace = gxDatabase.Workspace;

					if (SoldeVik.Utils.AL.Rasters.IsGdbRasterFormat(rasterFormat))
						rasterFormat = ResourceLoader.LookupString(11696);
				}
				else
				{
					string gxLocationPath = null;

					if (gxLocation is ESRI.ArcGIS.Catalog.IGxFile)
						gxLocationPath = ((ESRI.ArcGIS.Catalog.IGxFile)gxLocation).Path;
					else if (gxLocation is ESRI.ArcGIS.Catalog.IGxRemoteDatabaseFolder)
						gxLocationPath = ((ESRI.ArcGIS.Catalog.IGxRemoteDatabaseFolder)gxLocation).Path;

					gxLocationWorkspace = (ESRI.ArcGIS.Geodatabase.IWorkspace)SoldeVik.Utils.AL.Rasters.OpenFileWorkspace(gxLocationPath);
				}

				// Only file-system workspaces need the filter's extension on the name. Any
				// exception while resolving the workspace sets hasErrors, which skips the save.
				if (gxLocationWorkspace.Type == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriFileSystemWorkspace)
					name = SaveAsDialogNameConform(name, ((ESRI.ArcGIS.Catalog.IRasterFormatFilter)objectFilter).Extension);
			}
			catch (Exception ex)
			{
				SoldeVik.Utils.Logging.Logger.Error(ex);
				hasErrors = true;
			}

			if (!hasErrors)
			{
				var savedDataset = null as ESRI.ArcGIS.Geodatabase.IDataset;

				try
				{
					// Only COMException is caught here. The finally releases the returned
					// dataset's COM reference, since the form makes no further use of it.
					savedDataset = SoldeVik.Utils.AL.Rasters.Save(saveAs, name, gxLocationWorkspace, rasterFormat, replacingObjects);
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					SoldeVik.Utils.Logging.Logger.Error(ex);
					hasErrors = true;
				}
				finally
				{
					if (savedDataset != null)
						System.Runtime.InteropServices.Marshal.ReleaseComObject(savedDataset);
				}
			}

			// Workspace and save failures show the same error box, guarded so that dismissing it
			// does not close the popup.
			if (hasErrors)
			{
				using (cancelDeactivate.BeginBusy())
				{
					MessageBox.Show(this,
						Resources.StringResource47,
						Resources.StringResource168,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Opens the modal ArcGIS property sheet for the dataset, limited to the category whose UID
		/// comes from the lookup string. It does nothing when there is no dataset.
		/// </summary>
		private void ShowRasterValuePropertySheet()
		{
			var rasterDataset = rasterValue?.RasterDataset;

			if (rasterDataset == null)
				return;

			var comPropertySheetClass = new ESRI.ArcGIS.Framework.ComPropertySheetClass();

			var ra = new ESRI.ArcGIS.esriSystem.UIDClass();
			ra.Value = ResourceLoader.LookupString(2877);
			comPropertySheetClass.AddCategoryID(ra);

			comPropertySheetClass.Title = Resources.StringResource49;

			var propertySet = new ESRI.ArcGIS.esriSystem.SetClass();

			propertySet.Add(rasterDataset);

			using (cancelDeactivate.BeginBusy())

				comPropertySheetClass.EditProperties(propertySet, Handle.ToInt32());
		}

		#region Nested Handlers

		private void toolStripButtonPreview_Click(object sender, EventArgs e)
		{
			PreviewRasterDataset();
		}

		private void open_rasterValue_RasterDataset_Click(object sender, EventArgs e)
		{
			PreviewRasterDataset();
		}

		private void toolStripButtonLoad_Click(object sender, EventArgs e)
		{
			LoadRasterDatasetEvent();
		}

		private void load_rasterValue_RasterDataset_Click(object sender, EventArgs e)
		{
			LoadRasterDatasetEvent();
		}

		private void saveAsRasterValue_rasterDatasetToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RaiseApplied();
		}

		private void toolStripButtonSaveAs_Click(object sender, EventArgs e)
		{
			OnSaveAsRasterValueRasterDataset();
		}

		private void toolStripButtonPropertySheet_Click(object sender, EventArgs e)
		{
			ShowRasterValuePropertySheet();
		}

		private void toolStripButtonSaveAsClipboard_Click(object sender, EventArgs e)
		{
			RaiseApplied();
		}

		private void saveAs_rasterValue_RasterDataset_Click(object sender, EventArgs e)
		{
			OnSaveAsRasterValueRasterDataset();
		}

		private void showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowRasterValuePropertySheet();
		}

		/// <summary>
		/// Clicking an empty preview closes the popup; otherwise it opens the preview window.
		/// </summary>
		private void pictureBox_MouseClick(object sender, MouseEventArgs e)
		{
			if (rasterValue == null || rasterValue.RasterDataset == null)
				Close();
			else
				PreviewRasterDataset();
		}

		#endregion Nested Handlers

		/// <summary>
		/// Builds the borderless popup: no control box, taskbar entry or size grip, and KeyPreview
		/// on for OnKeyDown. Control names and resource keys come from ResourceLoader, and each
		/// toolbar button shares a click target with its context-menu twin.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new ComponentResourceManager(typeof(EditRasterValueForm));
			pictureBox = new PictureBox();
			contextMenuStrip = new ContextMenuStrip(components);
			open_rasterValue_RasterDataset = new ToolStripMenuItem();
			load_rasterValue_RasterDataset = new ToolStripMenuItem();
			saveAsRasterValue_rasterDatasetToolStripMenuItem = new ToolStripMenuItem();
			saveAs_rasterValue_RasterDataset = new ToolStripMenuItem();
			contextMenuSeparator = new ToolStripSeparator();
			showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem = new ToolStripMenuItem();
			toolStrip = new ToolStrip();
			toolStripButtonPreview = new ToolStripButton();
			toolStripButtonLoad = new ToolStripButton();
			toolStripButtonSaveAsClipboard = new ToolStripButton();
			toolStripButtonSaveAs = new ToolStripButton();
			toolStripSeparator = new ToolStripSeparator();
			toolStripButtonPropertySheet = new ToolStripButton();
			((ISupportInitialize)pictureBox).BeginInit();
			contextMenuStrip.SuspendLayout();
			toolStrip.SuspendLayout();
			SuspendLayout();

			pictureBox.BorderStyle = BorderStyle.Fixed3D;
			pictureBox.ContextMenuStrip = contextMenuStrip;
			resources.ApplyResources(pictureBox, ResourceLoader.LookupString(11708));
			pictureBox.Name = ResourceLoader.LookupString(11708);
			pictureBox.TabStop = false;
			pictureBox.MouseClick += new MouseEventHandler(pictureBox_MouseClick);

			contextMenuStrip.Items.AddRange(new ToolStripItem[]
			{
				open_rasterValue_RasterDataset,
				load_rasterValue_RasterDataset,
				saveAsRasterValue_rasterDatasetToolStripMenuItem,
				saveAs_rasterValue_RasterDataset,
				contextMenuSeparator,
				showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem
			});
			contextMenuStrip.Name = ResourceLoader.LookupString(11668);
			resources.ApplyResources(contextMenuStrip, ResourceLoader.LookupString(11668));

			open_rasterValue_RasterDataset.Name = ResourceLoader.LookupString(11650);
			resources.ApplyResources(open_rasterValue_RasterDataset, ResourceLoader.LookupString(11650));
			open_rasterValue_RasterDataset.Click += new EventHandler(open_rasterValue_RasterDataset_Click);

			load_rasterValue_RasterDataset.Name = ResourceLoader.LookupString(11773);
			resources.ApplyResources(load_rasterValue_RasterDataset, ResourceLoader.LookupString(11773));
			load_rasterValue_RasterDataset.Click += new EventHandler(load_rasterValue_RasterDataset_Click);

			saveAsRasterValue_rasterDatasetToolStripMenuItem.Name = ResourceLoader.LookupString(11732);
			resources.ApplyResources(saveAsRasterValue_rasterDatasetToolStripMenuItem, ResourceLoader.LookupString(11732));
			saveAsRasterValue_rasterDatasetToolStripMenuItem.Click += new EventHandler(saveAsRasterValue_rasterDatasetToolStripMenuItem_Click);

			saveAs_rasterValue_RasterDataset.Name = ResourceLoader.LookupString(11724);
			resources.ApplyResources(saveAs_rasterValue_RasterDataset, ResourceLoader.LookupString(11724));
			saveAs_rasterValue_RasterDataset.Click += new EventHandler(saveAs_rasterValue_RasterDataset_Click);

			contextMenuSeparator.Name = ResourceLoader.LookupString(8948);
			resources.ApplyResources(contextMenuSeparator, ResourceLoader.LookupString(8948));

			showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem.Name = ResourceLoader.LookupString(11557);
			resources.ApplyResources(showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem, ResourceLoader.LookupString(11557));
			showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem.Click += new EventHandler(showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem_Click);

			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Items.AddRange(new ToolStripItem[]
			{
				toolStripButtonPreview,
				toolStripButtonLoad,
				toolStripButtonSaveAsClipboard,
				toolStripButtonSaveAs,
				toolStripSeparator,
				toolStripButtonPropertySheet
			});
			resources.ApplyResources(toolStrip, ResourceLoader.LookupString(11526));
			toolStrip.Name = ResourceLoader.LookupString(11526);

			toolStripButtonPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(toolStripButtonPreview, ResourceLoader.LookupString(11533));
			toolStripButtonPreview.Name = ResourceLoader.LookupString(11533);
			toolStripButtonPreview.Click += new EventHandler(toolStripButtonPreview_Click);

			toolStripButtonLoad.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(toolStripButtonLoad, ResourceLoader.LookupString(11622));
			toolStripButtonLoad.Name = ResourceLoader.LookupString(11622);
			toolStripButtonLoad.Click += new EventHandler(toolStripButtonLoad_Click);

			toolStripButtonSaveAsClipboard.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(toolStripButtonSaveAsClipboard, ResourceLoader.LookupString(11603));
			toolStripButtonSaveAsClipboard.Name = ResourceLoader.LookupString(11603);
			toolStripButtonSaveAsClipboard.Click += new EventHandler(toolStripButtonSaveAsClipboard_Click);

			toolStripButtonSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(toolStripButtonSaveAs, ResourceLoader.LookupString(11597));
			toolStripButtonSaveAs.Name = ResourceLoader.LookupString(11597);
			toolStripButtonSaveAs.Click += new EventHandler(toolStripButtonSaveAs_Click);

			toolStripSeparator.Name = ResourceLoader.LookupString(2786);
			resources.ApplyResources(toolStripSeparator, ResourceLoader.LookupString(2786));

			toolStripButtonPropertySheet.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(toolStripButtonPropertySheet, ResourceLoader.LookupString(2782));
			toolStripButtonPropertySheet.Name = ResourceLoader.LookupString(2782);
			toolStripButtonPropertySheet.Click += new EventHandler(toolStripButtonPropertySheet_Click);

			AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this, ResourceLoader.LookupString(3451));
			ControlBox = false;
			Controls.Add(toolStrip);
			Controls.Add(pictureBox);
			FormBorderStyle = FormBorderStyle.None;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = ResourceLoader.LookupString(10916);
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			((ISupportInitialize)pictureBox).EndInit();
			contextMenuStrip.ResumeLayout(false);
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion Private Methods

		#region Private Fields

		private ESRI.ArcGIS.Geodatabase.IRasterValue rasterValue;

		private bool canEditRasterDataset;

		/// <summary>
		/// Remains empty until the constructor assigns it, which lets OnSizeChanged skip the
		/// resizes made during initialization.
		/// </summary>
		private readonly System.Drawing.Size lastSize;

		private IContainer components;

		private PictureBox pictureBox;

		private ToolStrip toolStrip;

		private ToolStripButton toolStripButtonPreview;

		private ToolStripButton toolStripButtonLoad;

		private ToolStripButton toolStripButtonSaveAsClipboard;

		private ToolStripButton toolStripButtonSaveAs;

		private ToolStripSeparator toolStripSeparator;

		private ToolStripButton toolStripButtonPropertySheet;

		private ContextMenuStrip contextMenuStrip;

		private ToolStripMenuItem open_rasterValue_RasterDataset;

		private ToolStripMenuItem load_rasterValue_RasterDataset;

		private ToolStripMenuItem saveAsRasterValue_rasterDatasetToolStripMenuItem;

		private ToolStripMenuItem saveAs_rasterValue_RasterDataset;

		private ToolStripSeparator contextMenuSeparator;

		private ToolStripMenuItem showPropertySheet_rasterValue_RasterDatasetToolStripMenuItem;

		#endregion Private Fields

		#region Nested Types

		/// <summary>
		/// Non-reentrant busy flag. BeginBusy sets it and hands out the one shared ReleaseHandle,
		/// and disposing that handle clears the flag.
		/// </summary>
		private class BusyGuard
		{
			private readonly ReleaseHandle releaseHandle;

			public BusyGuard()
			{
				releaseHandle = new ReleaseHandle(this);
			}

			public bool IsBusy { get; private set; }

			public IDisposable BeginBusy()
			{
				if (IsBusy)
					throw new InvalidOperationException();

				IsBusy = true;
				return releaseHandle;
			}

			internal class ReleaseHandle : IDisposable
			{
				private readonly BusyGuard owner;

				internal ReleaseHandle(BusyGuard owner)
				{
					this.owner = owner;
				}

				/// <summary>
				/// Only clears the flag, so disposing the handle more than once is harmless.
				/// </summary>
				public void Dispose()
				{
					owner.IsBusy = false;
				}
			}
		}

		#endregion Nested Types
	}
}
