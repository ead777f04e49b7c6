/*
 * Implements the standalone-table bridge over an ArcObjects IStandaloneTable, passing each member
 * through to the ESRI object. Counts, selection, workspace and the OID flag come from casting the
 * table to optional ESRI interfaces. When such a cast fails, these members return false, 0 or null
 * instead of throwing.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
	sealed class StandaloneTableBridge : IXtStandaloneTableBridge
	{
		private readonly IStandaloneTable _instance;

		#region IXtStandaloneTable Members
		public StandaloneTableBridge(IStandaloneTable instance)
		{
			_instance = instance;
		}
		public string DisplayFieldName
		{
			get { return _instance.DisplayField; }
			set { _instance.DisplayField = value; }
		}

		public string Name
		{
			get { return _instance.Name; }
			set { _instance.Name = value; }
		}

		public IXtTableBridge Table
		{
			get { return new EsriTableBridge(_instance.Table); }
			// Stores the ESRI table behind the given bridge. Its OriginalObject must be an ITable
			// or the cast throws, and null clears the table.
			set { _instance.Table = value == null ? null : (ITable)value.OriginalObject; }
		}

		public bool Valid
		{
			get { return TableChecker.IsTableValid(_instance, true); }
		}

		public object OriginalObject
		{
			get { return _instance; }
		}

		public bool HasSelection
		{
			get
			{
				var ts = _instance as ITableSelection;
				if (ts == null) return false;

				var selectionSet = ts.SelectionSet;
				// A missing selection set becomes a null count, and null > 0 evaluates to false,
				// so no selection set means no selection.
				var count = selectionSet == null ? (int?)null : selectionSet.Count;
				return count > 0;
			}
		}

		public int RowCount
		{
			get
			{
				var dt = _instance as IDisplayTable;
				if (dt == null) return 0;

				var table = dt.DisplayTable;
				// Counts the rows of the display table with no query filter; a missing display
				// table reports 0.
				var value = table == null ? (int?)null : table.RowCount(null);
				return value == null ? 0 : (int)value;
			}
		}

		public int SelectedRowCount
		{
			get
			{
				var dt = _instance as IDisplayTable;
				if (dt == null) return 0;

				var table = dt.DisplaySelectionSet;
				var value = table == null ? (int?)null : table.Count;
				return value == null ? 0 : (int)value;
			}
		}

		public IXtWorkspaceBridge Workspace
		{
			get
			{
				var dataset = _instance as IDataset;
				// Only an IDataset can supply a workspace. The validity check runs before
				// dataset.Workspace is read, so an invalid table yields null and its workspace is
				// never touched.
				if (dataset == null) return null;

				//defensive program
				if (!TableChecker.IsTableValid(_instance, true)) return null;

				return new EsriWorkspaceBridge(dataset.Workspace);
			}
		}

		public string DataSourcePath
		{
			get { return XtGpUtilities.GetDataSourceFullPath(_instance as IDataLayer); }
		}

		public bool HasOID
		{
			get
			{
				var featCls = _instance as IClass;
				if (featCls == null) return false;

				return featCls.HasOID;
			}
		}
		#endregion
	}
}
