/*
 * Adapts an ArcObjects IRowBuffer to IXtRowBufferBridge. Values are read and written unchanged,
 * with no geometry wrapping as in RowBridge, and Fields builds a new XtFields wrapper on every
 * read.
 */
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class RowBufferBridge : IXtRowBufferBridge {
		private readonly IRowBuffer _rowBuffer;

		public RowBufferBridge(IRowBuffer rowBuffer) {
			_rowBuffer = rowBuffer;
		}

		public object RowBuffer {
			get {
				return _rowBuffer;
			}
		}

		public IXtFields Fields {
			get {
				return XtAoFactory.Instance.ConstructXtFields(_rowBuffer.Fields);
			}
		}

		public object get_Value(int index) {
			return _rowBuffer.get_Value(index);
		}

		public void set_Value(int index, object Value) {
			_rowBuffer.set_Value(index, Value);
		}
	}
}
