/*
 * Implements IXtRow by delegating every member to an IXtRowBridge, where geometry wrapping and
 * field and table construction happen. CursorBridge.UpdateRow uses Bridge to reach the native row.
 */
using System;
using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class RowAdapter : IXtRow {
		private readonly IXtRowBridge _bridge;

		public RowAdapter(IXtRowBridge bridge) {
			_bridge = bridge;
		}

		public IXtRowBridge Bridge {
			get {
				return _bridge;
			}
		}

		public IXtFields Fields {
			get {
				return _bridge.Fields;
			}
		}

		public bool HasOID {
			get {
				return _bridge.HasOID;
			}
		}

		public int OID {
			get {
				return _bridge.OID;
			}
		}

		public IXtTable Table {
			get {
				return _bridge.Table;
			}
		}

		public void Delete() {
			_bridge.Delete();
		}

		public object get_Value(int Index) {
			return _bridge.get_Value(Index);
		}

		public void set_Value(int Index, object Value) {
			_bridge.set_Value(Index, Value);
		}

		public void Store() {
			_bridge.Store();
		}
	}
}
