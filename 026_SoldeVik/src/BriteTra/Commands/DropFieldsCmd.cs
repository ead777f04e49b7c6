/*
 * An ArcMap command that lets the user pick deletable fields of one table or layer and drops them,
 * with a progress dialog and a result summary. Subtype 2 works on the table view the context menu
 * was opened on; any other subtype gathers the standalone tables and attribute-table layers of the
 * focus map. Enabled and DoExecute apply the same eligibility test,
 * CanDeleteFieldsAndReturnIfHasIndexes, so the command is only enabled when DoExecute would find a
 * table. A FormClosing handler checks the field selection before the selection dialog may close.
 * OnCreate must run before Enabled or DoExecute, since both rely on the ControlsInfo it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.ArcMap;
using BriteTra.Executors;
using BriteTra.Properties;
using BriteTra.Resources;

namespace BriteTra.Commands
{
	/// <summary>
	/// Multi del fields command.
	/// </summary>
	[ComVisible(true)]
	[Guid("368BE955-5FCB-4651-BCA4-EB07DB82F78B")]
	[ProgId("BriteTra.Commands.DropFieldsCmd")]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class DropFieldsCmd : FreeBaseCommand, ICommandSubType
	{
		#region Keys

		/// <summary>
		/// Converts the command name to the form that can be used with localization
		/// manager  - used when specifying command group.
		/// </summary>
		public const String _Name = "MultiDelFields";

		#endregion

		#region Fields

		/// <summary>
		/// Set through SetSubType. The value 2 selects the context-menu table-view mode, and every
		/// other value selects the map-wide mode.
		/// </summary>
		private Int32 subType;
		/// <summary>
		/// Created in OnCreate and null before it. It gives access to the application's open table
		/// windows.
		/// </summary>
		private ControlsInfo _ci;

		#endregion

		#region Constructor, properties & methods

		/// <summary>
		/// Initializes a new instance of the <see cref="DropFieldsCmd"/> class.
		/// </summary>
		public DropFieldsCmd()
		{
			_name = "IxdaVanCmd_MultiDelFields";
			_caption = Resource.DropFieldsCmd_Caption;
			_toolTip = Resource.DropFieldsCmd_ToolTip;
			_message = Resource.DropFieldsCmd_Message;
			_bitmap = Properties.Resources.DropFieldsCmdLarge;
		}

		#endregion

		#region FreeBaseCommand Members

		/// <summary>
		/// Gets a value indicating whether this <see cref="SoldeVik.Common.SoldeVikBaseCommand"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public override Boolean Enabled
		{
			// Any exception thrown while testing, including one from a null _ci, makes the command
			// disabled.
			get
			{
				IMxDocument mxDocument = MxDocument;
				if (mxDocument == null) return false;

				try
				{
					switch (subType)
					{
						case 2:
							ITableView2 tableView = ActiveTableView as ITableView2;
							if (tableView != null && CanDeleteFieldsAndReturnIfHasIndexes(tableView.Table))
								return true;

							break;
						default:
							// The map-wide mode stays disabled while any table window is open or
							// there is no focus map.
							if (_ci.HasAnyTables || mxDocument.FocusMap == null)
								return false;
							// Any() stops at the first eligible table, so the lazy sequence is not
							// fully walked on each refresh.
							if (GetAttributeTablesFromMap(mxDocument.FocusMap).Any())
								return true;

							break;
					}
				}
				catch (Exception) { }

				return false;
			}
		}

		#region ICommandSubType Members

		/// <summary>
		/// Gets the count.
		/// </summary>
		public Int32 GetCount() { return 2; }

		/// <summary>
		/// Sets the subtype.
		/// </summary>
		/// <param name="SubType">Type of the sub.</param>
		public void SetSubType(Int32 SubType) { this.subType = SubType; }

		#endregion

		/// <summary>
		/// On command creation. Called also when the command's caption or tooltip changes.
		/// </summary>
		protected override void OnCreate() { _ci = new ControlsInfo(Application); }

		/// <summary>
		/// Executes the command.
		/// </summary>
		protected override void DoExecute()
		{
			IMxDocument mxDocument = MxDocument;
			if (mxDocument == null) return;

			// Filled with only the tables that pass the delete check, so the dialog never offers
			// an ineligible table.
			List<IAttributeTable> attributeTables = new List<IAttributeTable>();
			switch (subType)
			{
				case 2:
					ITableView2 activeTableView = ActiveTableView as ITableView2;
					if (activeTableView != null)
					{
						ITable contextMenuTable = activeTableView.Table;
						if (CanDeleteFieldsAndReturnIfHasIndexes(contextMenuTable))
							attributeTables.Add(contextMenuTable.ToAttributeTable());
					}
					break;
				default:
					// The mode filters map tables with the same test that Enabled uses.
					attributeTables.AddRange(GetAttributeTablesFromMap(mxDocument.FocusMap).Where(AttributeTableIsNotNull));
					break;
			}

			IWin32Window owner = Owner;
			// The list can be empty even when Enabled was true, because the map or the table may
			// have changed since the last refresh.
			if (attributeTables.Count == 0)
			{
				MessageBox.Show(owner, Resource.DropFieldsCmd_NoProperDatasets, Resource.IxdaVanName,
				                MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			IAttributeTable attributeTable;
			IList<IField> selectedFields;
			using (SelectFieldsForm form = new SelectFieldsForm())
			{
				form.Text = Resource.DropFieldsCmd_Caption;
				form.ShowHelpButton = true;
				form.SetHelpId(13600);
				form.AttributeTables = attributeTables;
				// In map mode the document's selected item is preselected when it is an attribute
				// table; otherwise null is passed.
				if (subType != 2)
					form.SelectedAttributeTable = mxDocument.SelectedItem as IAttributeTable;
				// The dialog lists only the fields that IsDeletable accepts.
				form.FilterField = FieldExtensionMethods.IsDeletable;
				// The handler is attached only for the time the dialog is open and is removed
				// right after ShowDialog returns.
				form.FormClosing += DropField_SelectFieldsFormClosing;

				DialogResult dialogResult = form.ShowDialog(owner);
				form.FormClosing -= DropField_SelectFieldsFormClosing;
				if (dialogResult != DialogResult.OK) return;

				attributeTable = form.SelectedAttributeTable;
				selectedFields = form.SelectedFields;
			}

			// An attribute table whose underlying table is null cannot be handed to the executor.
			if (attributeTable == null || attributeTable.AttributeTable == null)
			{
				MessageBox.Show(owner, Resource.DropFieldsCmd_InvalidSelectedTable, Resource.IxdaVanName,
				                MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			if (selectedFields == null || selectedFields.Count == 0)
			{
				MessageBox.Show(owner, Resource.DropFieldsCmd_NoFields, Resource.IxdaVanName,
				                MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// No is the default button, so pressing Enter does not confirm the deletion.
			if (MessageBox.Show(owner, Resource.DropFieldsCmd_ConfirmationQuestion, Resource.IxdaVanName,
			                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) !=
			    DialogResult.Yes)
				return;

			String errorMessage = null;
			DropMultipleFieldsExecutor executor = new DropMultipleFieldsExecutor();
			// Keys and clicks do not cancel through the tracker. Cancelling goes through the
			// progress dialog, whose cancel button is enabled.
			ITrackCancel trackCancel = new CancelTrackerClass { CancelOnKeyPress = false, CancelOnClick = false };
			IProgressDialogFactory progessDialogFactory = new ProgressDialogFactoryClass();
			IProgressDialog2 progressDialog = (IProgressDialog2) progessDialogFactory.Create(trackCancel, Application.hWnd);
			progressDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
			progressDialog.CancelEnabled = true;
			progressDialog.Title = Caption;
			progressDialog.ShowDialog();

			// Only a SoldeVikAggregateException is turned into a message. Any other exception
			// propagates, but the finally block hides the progress dialog first.
			try
			{
				executor.Table = attributeTable.AttributeTable;
				// The executor receives field names, not field objects.
				executor.Fields = selectedFields.Select(FieldName).ToList();
				executor.Execute(trackCancel);
			}
			catch (SoldeVikAggregateException ex) { errorMessage = GetAggregateExceptionMessages(ex); }
			finally { progressDialog.HideDialog(); }

			// The summary compares deleted and requested counts, for example 3 of 5 when two
			// fields failed; failures from the aggregate exception are appended after a blank
			// line.
			String message = String.Format(Resource.DropFieldsCmd_DeletedFieldCount, executor.DeletedFieldCount, selectedFields.Count);
			if (String.IsNullOrEmpty(errorMessage) == false)
				message += Environment.NewLine + Environment.NewLine + errorMessage;

			MessageBox.Show(owner, message, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Handles the form closing event - only used for validation checks.
		/// </summary>
		private void DropField_SelectFieldsFormClosing(Object sender, FormClosingEventArgs e)
		{
			SelectFieldsForm form = sender as SelectFieldsForm;
			// Validation runs only when the user closes the dialog with OK; cancels and other
			// close reasons pass straight through.
			if (form == null || e == null || e.CloseReason != CloseReason.UserClosing || form.DialogResult != DialogResult.OK)
				return;

			IDataset dataset = form.SelectedAttributeTable as IDataset;
			if (dataset == null)
				return;

			// A shapefile may not lose every field. With 4 fields listed and all 4 selected, the
			// close is cancelled and the dialog stays open; with 3 of 4 selected it closes.
			if (dataset.IsShapefileDataset())
			{
				IList<IField> fields = form.Fields;
				IList<IField> selectedFields = form.SelectedFields;
				if (fields != null && selectedFields != null &&
				    fields.Count > 0 && fields.Count == selectedFields.Count)
				{
					// The form is used as message owner only once its handle exists; otherwise the
					// command's owner is used.
					IWin32Window owner = form.IsHandleCreated ? form : Owner;

					MessageBox.Show(owner, Resource.DropFieldsCmd_DeletingAllFieldsInShapefile, Resource.IxdaVanName,
					                MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}

				return;
			}

			// For datasets that IsPGDBDataset accepts, open table windows trigger a prompt. OK
			// hides all table windows before the dialog closes, and Cancel keeps the dialog open.
			if (dataset.IsPGDBDataset())
			{
				IList<IField> selectedFields = form.SelectedFields;
				if (selectedFields != null && selectedFields.Count > 0 && _ci.HasAnyTables)
				{
					IWin32Window owner = form.IsHandleCreated ? form : Owner;
					DialogResult dialogResult =
						MessageBox.Show(owner, Resource.DropFieldsCmd_DeletingFieldsFromPGDBDataset, Resource.IxdaVanName,
						                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
					if (dialogResult == DialogResult.Cancel)
					{
						e.Cancel = true;
						return;
					}
					_ci.HideAllOpenTables();
				}
			}
		}

		/// <summary>
		/// Gets the mx document.
		/// </summary>
		/// <value>The mx document.</value>
		private IMxDocument MxDocument { get { return Application is IMxApplication ? Application.Document as IMxDocument : null; } }

		/// <summary>
		/// Gets the active table view.
		/// </summary>
		private ITableView ActiveTableView
		{
			get
			{
				IMxDocument mxDocument = MxDocument;
				return mxDocument != null ? mxDocument.ContextItem as ITableView : null;
			}
		}

		#endregion

		/// <summary>
		/// Read from a HKCU registry value, defaulting to false. When true, the delete check also
		/// requires that the dataset reports it can be edited.
		/// </summary>
		private static Boolean IsAllowedToHaveVersionedClosedTables
		{
			get { return ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.HKCU, @"Software\ObriNo\SoldeVik\Pro", "AllowedVersionedClosedTables", false); }
		}

		/// <summary>
		/// A null edit info or an exception from CanEdit both count as not editable.
		/// </summary>
		private static Boolean CanEdit(IDatasetEditInfo datasetEditInfo)
		{
			try
			{
				if (datasetEditInfo != null)
					return datasetEditInfo.CanEdit;
			}
			catch (Exception) { }

			return false;
		}

		/// <summary>
		/// Returns true only for a non-null table that is also an IDataset, is not read-only, is
		/// not in an edit session, and has at least one deletable field, with the edit check added
		/// when the registry flag is set.
		/// </summary>
		private static Boolean CanDeleteFieldsAndReturnIfHasIndexes(ITable table)
		{
			IDataset dataset = table as IDataset;
			if (table == null || dataset == null)
				return false;

			if (dataset.IsReadOnly() || dataset.IsBeingEdited())
				return false;

			if (table.HasDeletableFields() == false)
				return false;

			if (IsAllowedToHaveVersionedClosedTables && CanEdit(dataset as IDatasetEditInfo) == false)
				return false;

			return true;
		}

		/// <summary>
		/// Standalone tables come first, then layers implementing IAttributeTable. Only valid
		/// entries with a non-null table are kept, and the sequence is lazy, so it is re-evaluated
		/// on each enumeration.
		/// </summary>
		private static IEnumerable<IAttributeTable> GetAttributeTablesFromMap(IMap focusMap)
		{
			IEnumerable<IAttributeTable> ets = focusMap.GetStandaloneTables(CheckIfStandaloneTableIsValid).OfType<IAttributeTable>();

			UID uid = new UIDClass();
			uid.Value = typeof(IAttributeTable).GUID.ToString("B");
			Predicate<ILayer> predicate = l => l.Valid && ((IAttributeTable) l).AttributeTable != null;
			IEnumerable<IAttributeTable> lts = focusMap.GetLayers(uid, true, predicate).OfType<IAttributeTable>();

			return ets.Concat(lts);
		}

		/// <summary>
		/// Starts with the outer message, then adds non-empty inner messages from the flattened
		/// exception, each on its own line. At most 9 are shown because count + 1 must stay below
		/// 10. For example, 12 non-empty inner messages give 9 lines followed by "...". Empty
		/// messages are skipped and not counted.
		/// </summary>
		private static String GetAggregateExceptionMessages(SoldeVikAggregateException exception)
		{
			SoldeVikAggregateException flattenException = exception.Flatten();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(exception.Message);

			const Int32 maxErrorLogTextLines = 10;
			Int32 count = 0;
			for (Int32 i = 0; i < flattenException.InnerExceptions.Count; i++)
			{
				if (String.IsNullOrEmpty(flattenException.InnerExceptions[i].Message))
					continue;

				sb.AppendLine();

				if (count + 1 < maxErrorLogTextLines)
				{
					sb.Append(flattenException.InnerExceptions[i].Message);
					count++;
					continue;
				}

				if (flattenException.InnerExceptions.Count > count)
					sb.Append("...");
				break;
			}

			return sb.ToString();
		}

		/// <summary>
		/// Applies the full delete check to the table behind the attribute table, not just a null
		/// test.
		/// </summary>
		private static Boolean AttributeTableIsNotNull(IAttributeTable attributeTable) { return CanDeleteFieldsAndReturnIfHasIndexes(attributeTable.AttributeTable); }

		private static String FieldName(IField field) { return field.Name; }

		/// <summary>
		/// Used as the filter for standalone tables when gathering map tables.
		/// </summary>
		private static Boolean CheckIfStandaloneTableIsValid(IStandaloneTable standaloneTable)
		{
			return standaloneTable.Valid && standaloneTable.Table != null;
		}

		#region Nested type: ControlsInfo

		/// <summary>
		/// Wraps the application to list, test and hide its open table windows.
		/// </summary>
		private class ControlsInfo
		{
			private readonly IApplication _application;

			public ControlsInfo(IApplication application) { _application = application; }

			public Boolean HasAnyTables
			{
				get { return TableWindows.Any(); }
			}

			public void HideAllOpenTables()
			{
				foreach (ITableWindow tableWindow in TableWindows)
				{
					tableWindow.Show(false);
				}
			}

			private IEnumerable<ITableWindow> TableWindows
			{
				get
				{
					ISet dataWindows = _application is IApplicationWindows
					                   	? ((IApplicationWindows) _application).DataWindows
					                   	: null;
					// Yields nothing when the application does not expose IApplicationWindows or
					// has no data windows, and skips data windows that are not table windows.
					return dataWindows != null && dataWindows.Count > 0 ? dataWindows.ToEnumerable().OfType<ITableWindow>() : Enumerable.Empty<ITableWindow>();
				}
			}
		}

		#endregion
	}
}
