/*
 * Extends ListBox with three behaviors. A message hook selects and focuses the item under the
 * pointer for message 0x204 before the base class handles it. An ItemDrag event is raised once the
 * pointer moves more than three pixels from a press. The list also scrolls at its edges while
 * something is dragged over it. The drag path runs from OnMouseDown, which records the press
 * point, through OnMouseMove to TryDoItemDrag, which fires ItemDrag and clears the point;
 * OnMouseUp clears it too, and press tracking happens only while AllowDrop is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
    public class SmartListBox : ListBox {

		/// <summary>
		/// Pointer travel, in pixels, that still counts as a click rather than a drag.
		/// </summary>
		private const int NO_DRAGGED_DISTANCE = 3;

		private uint _autoScrollPeriod;
		/// <summary>
		/// Time of the last auto-scroll step; MinValue lets the first drag-over scroll at once.
		/// </summary>
		private DateTime _updateTime;

		/// <summary>
		/// Point.Empty means no press is pending a drag.
		/// </summary>
		private Point _lastMouseDownPosition;

		public event EventHandler<ItemDragEventArgs> ItemDrag;

        [DefaultValue(100)]
		public uint AutoScrollPeriod {
			get {
				return _autoScrollPeriod;
			}
			set {
				// Values below 50 ms are raised to 50, so scrolling never repeats faster than
				// that.
				if (value < 50) {
                    value = 50;
				}
                _autoScrollPeriod = value;
			}
		}

		public SmartListBox() {
			AutoScrollPeriod = 100;
			_lastMouseDownPosition = Point.Empty;
			_updateTime = DateTime.MinValue;
		}

		public void Invalidate(int itemIndex) {
		    // Out-of-range indexes are ignored rather than passed to GetItemRectangle.
		    if (itemIndex < 0 || itemIndex >= Items.Count) {
		        return;
		    }

		    base.Invalidate(GetItemRectangle(itemIndex));
		}

        protected virtual void OnItemDrag(ItemDragEventArgs e) {
            ItemDrag?.Invoke(this, e);
        }

        protected override void WndProc(ref Message m) {
            if (m.Msg == 0x204)
            {
                int param = m.LParam.ToInt32();
                // The casts to short sign-extend each 16-bit half, so a low word of 0xFFFF becomes
                // x = -1 rather than 65535.
                int x = unchecked((short)(param & 0xFFFF));
                int y = unchecked((short)((param >> 16) & 0xFFFF));
                int index = IndexFromPoint(x, y);
                // IndexFromPoint can return an index outside the list when no item is under the
                // point, so only a valid, different index changes the selection.
                if (SelectedIndex != index && index >= 0 && index < Items.Count)
                {
                    SelectedIndex = index;
                }
                if (!Focused)
                {
                    Focus();
                }
            }
            base.WndProc(ref m);
        }

		protected override void OnMouseUp(MouseEventArgs e) {
			if (AllowDrop) {
				_lastMouseDownPosition = Point.Empty;
			}

			base.OnMouseUp(e);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			if (AllowDrop) {
				_lastMouseDownPosition = e.Location;
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			if (AllowDrop && _lastMouseDownPosition != Point.Empty) {
				TryDoItemDrag(e);
			}

			base.OnMouseMove(e);
		}

		protected override void OnDragOver(DragEventArgs drgevent) {
			UpdateScroll(PointToClient(new Point(drgevent.X, drgevent.Y)));
			base.OnDragOver(drgevent);
		}

        private void TryDoItemDrag(MouseEventArgs e) {
			// Compares the Euclidean distance from the press point: a move of (3, 3) gives about
			// 4.24 and starts a drag, while (2, 2) gives about 2.83 and does not.
			var distance = Math.Pow(_lastMouseDownPosition.X - e.Location.X, 2.0) + Math.Pow(_lastMouseDownPosition.Y - e.Location.Y, 2.0);
            if (Math.Sqrt(distance) <= NO_DRAGGED_DISTANCE) {
                return;
            }

            var indexOfDraggedItem = IndexFromPoint(_lastMouseDownPosition);
            if (indexOfDraggedItem >= 0 && indexOfDraggedItem < Items.Count) {
                var item = new DragedListBoxItem(indexOfDraggedItem, Items[indexOfDraggedItem]);
                OnItemDrag(new ItemDragEventArgs(e.Button, item));
            }

            // Cleared whether or not an item was hit, so one press raises at most one ItemDrag.
            _lastMouseDownPosition = Point.Empty;
        }

        private void UpdateScroll(Point mousePosition) {
            const int GWL_STYLE = -16;
            const int WS_HSCROLL = 0x00100000;
            const int WS_VSCROLL = 0x00200000;
            const int WM_HSCROLL = 0x0114;
            const int WM_VSCROLL = 0x0115;

            // Throttles to one scroll step per AutoScrollPeriod; drag-over events in between are
            // dropped.
            if ((DateTime.UtcNow - _updateTime).TotalMilliseconds <= AutoScrollPeriod) {
                return;
            }
            _updateTime = DateTime.UtcNow;

            var style = User32.GetWindowLong(Handle, GWL_STYLE);
            if ((style & WS_HSCROLL) != 0) {
                // Within 12 pixels of the right or left edge a horizontal scroll message is sent,
                // with wParam 1 at the right and 0 at the left; for example, width 200 and X 190
                // gives 10 < 12.
                if (ClientRectangle.Width - mousePosition.X < 12) {
                    User32.SendMessage(Handle, WM_HSCROLL, 1, IntPtr.Zero);
                }
                else if (mousePosition.X < 12) {
                    User32.SendMessage(Handle, WM_HSCROLL, 0, IntPtr.Zero);
                }
            }

            // The same rule applies vertically, and each axis is tried only when the window style
            // shows its scroll bar.
            if ((style & WS_VSCROLL) != 0) {
                if (ClientRectangle.Height - mousePosition.Y < 12) {
                    User32.SendMessage(Handle, WM_VSCROLL, 1, IntPtr.Zero);
                }
                else if (mousePosition.Y < 12) {
                    User32.SendMessage(Handle, WM_VSCROLL, 0, IntPtr.Zero);
                }
            }
        }

        [Serializable]
		public class DragedListBoxItem {
			private readonly object _item;
	        private readonly int _index;

			public object Item {
				get {
					return _item;
				}
			}

			public int Index {
				get {
					return _index;
				}
			}

			public DragedListBoxItem(int index, object item) {
				_item = item;
				_index = index;
			}
		}
	}
}
