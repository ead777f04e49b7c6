/*
 * Adapts a standalone-table bridge to the IXtStandaloneTable and IXtTocItem contracts. Every
 * member reads or writes straight through the wrapped bridge, and table and workspace results are
 * wrapped again on each read. As a table-of-contents item it is always a leaf.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
	sealed class StandaloneTable : IXtTocItem, IXtStandaloneTable
	{
		private readonly IXtStandaloneTableBridge _instance;
		public StandaloneTable(IXtStandaloneTableBridge instance)
		{
			_instance = instance;
		}
		#region IXtStandaloneTable Members
		public string DisplayFieldName
		{
			get { return _instance.DisplayFieldName; }
			set { _instance.DisplayFieldName = value; }
		}

		public string Name
		{
			get { return _instance.Name; }
			set { _instance.Name = value; }
		}

		public IXtTable Table
		{
			// Each read builds a fresh wrapper around the bridge's current table, so two reads do
			// not return the same object.
			get { return new XtTableWrapper(_instance.Table); }
			// Unwraps the caller's table to its bridge before storing it; assigning null clears
			// the table.
			set { _instance.Table = value == null ? null : value.TableBridge; }
		}

		public bool Valid
		{
			get { return _instance.Valid; }
		}

		public object OriginalObject
		{
			get { return _instance.OriginalObject; }
		}

		public bool HasSelection
		{
			get { return _instance.HasSelection; }
		}

		public int RowCount
		{
			get { return _instance.RowCount; }
		}

		public int SelectedRowCount
		{
			get { return _instance.SelectedRowCount; }
		}

		public IXtWorkspace Workspace
		{
			get { return new BridgedWorkspace(_instance.Workspace); }
		}

		public IXtStandaloneTableBridge TableBridge
		{
			get { return _instance; }
		}
		/// <summary>
		/// Reported as a leaf: this is false and SubItems below is empty, so no child items are
		/// ever listed.
		/// </summary>
		bool IXtTocItem.HasSubItems
		{
			get { return false; }
		}

		IEnumerable<IXtTocItem> IXtTocItem.SubItems
		{
			get { return Enumerable.Empty<IXtTocItem>(); }
		}

		public string DataSourcePath
		{
			get { return _instance.DataSourcePath; }
		}

		public bool HasOID
		{
			get { return _instance.HasOID; }
		}
		#endregion
	}
}
