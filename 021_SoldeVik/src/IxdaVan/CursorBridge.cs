/*
 * Adapts an ArcObjects ICursor to IXtCursorBridge. Fields and rows that come out are wrapped
 * through XtAoFactory.Instance. Rows and buffers that go in are unwrapped back to native IRow and
 * IRowBuffer through their Bridge objects.
 */
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class CursorBridge : IXtCursorBridge {
		private readonly ICursor _cursor;

		public CursorBridge(ICursor cursor)
			: base() {
			_cursor = cursor;
		}

		public object Cursor {
			get {
				return _cursor;
			}
		}

		public IXtFields Fields {
			get {
				return XtAoFactory.Instance.ConstructXtFields(_cursor.Fields);
			}
		}

		public void DeleteRow() {
			_cursor.DeleteRow();
		}

		public int FindField(string name) {
			return _cursor.FindField(name);
		}

		public void Flush() {
			_cursor.Flush();
		}

		public object InsertRow(IXtRowBuffer buffer) {
			// as gives null when the buffer's bridge does not hold an IRowBuffer.
			return _cursor.InsertRow(buffer.Bridge.RowBuffer as IRowBuffer);
		}

		public IXtRow NextRow() {
			return XtAoFactory.Instance.ConstructXtRow(_cursor.NextRow());
		}

		public void UpdateRow(IXtRow row) {
			_cursor.UpdateRow(row.Bridge.Row as IRow);
		}
	}
}
