/*
 * Implements IXtCursor by forwarding every call to an IXtCursorBridge. The Bridge property exposes
 * that inner bridge for code that needs the native cursor.
 */
using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class CursorAdapter : IXtCursor {
		private readonly IXtCursorBridge _bridge;

		public CursorAdapter(IXtCursorBridge bridge) {
			// A null bridge is accepted here and fails only on the first member call.
			_bridge = bridge;
		}

		public IXtCursorBridge Bridge {
			get {
				return _bridge;
			}
		}

		public IXtFields Fields {
			get {
				return _bridge.Fields;
			}
		}

		public void DeleteRow() {
			_bridge.DeleteRow();
		}

		public int FindField(string name) {
			return _bridge.FindField(name);
		}

		public void Flush() {
			_bridge.Flush();
		}

		public object InsertRow(IXtRowBuffer buffer) {
			return _bridge.InsertRow(buffer);
		}

		public IXtRow NextRow() {
			return _bridge.NextRow();
		}

		public void UpdateRow(IXtRow row) {
			_bridge.UpdateRow(row);
		}
	}
}
