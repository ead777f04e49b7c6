/*
 * Implements IXtRowBuffer by forwarding fields and value reads and writes to an
 * IXtRowBufferBridge. CursorBridge.InsertRow uses Bridge to reach the native buffer.
 */
using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class RowBufferAdapter : IXtRowBuffer {
		private readonly IXtRowBufferBridge _bridge;

		public RowBufferAdapter(IXtRowBufferBridge bridge) {
			_bridge = bridge;
		}

		public IXtRowBufferBridge Bridge {
			get {
				return _bridge;
			}
		}

		public IXtFields Fields {
			get {
				return _bridge.Fields;
			}
		}

		public object get_Value(int index) {
			return _bridge.get_Value(index);
		}

		public void set_Value(int index, object Value) {
			_bridge.set_Value(index, Value);
		}
	}
}
