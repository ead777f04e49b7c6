/*
 * A ListBox that selects and focuses the item under the cursor on a right-button press. When
 * AllowDrop is set, it raises ItemDrag once the mouse moves more than 3 pixels from where a button
 * went down. During a drag over it, the list scrolls one line at a time when the cursor is within
 * 12 pixels of an edge that has a scroll bar. The mouse handlers share the stored press position,
 * which Point.Empty marks as no pending press.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ObriNo.UI.Controls.WinAPI;
using SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI;

namespace ObriNo.UI.Controls {
    public class SmartListBox : ListBox {
        /// <summary>
        /// Distance in pixels that the mouse must exceed from the press point before a drag starts.
        /// </summary>
        private const int NO_DRAGGED_DISTANCE = 3;
        /// <summary>
        /// Minimum interval in milliseconds between auto-scroll steps, and the time of the last
        /// step.
        /// </summary>
        private uint _autoScrollPeriod;
        private DateTime _updateTime;
        private Point _lastMouseDownPosition;

        [DefaultValue(100)]
        public uint AutoScrollPeriod {
            get { return _autoScrollPeriod; }
            set {
                if (value < 50)
                    value = 50;
                _autoScrollPeriod = value;
            }
        }

        /// <summary>
        /// Holds the item and its index as they were when the drag started; it is the payload of
        /// the ItemDrag event.
        /// </summary>
        [Serializable]
        public class DragedListBoxItem {
            private readonly object       _item;
            private readonly int          _index;
            
            public object Item
            {
                get {return _item;}
            }

            public int Index
            {
                get {return _index;}
            }

            public DragedListBoxItem(int index, object item) {
                _item = item;
                _index = index;
            }
        }

        public event EventHandler<ItemDragEventArgs> ItemDrag;

        public SmartListBox() {
            AutoScrollPeriod = 100;
            _lastMouseDownPosition = Point.Empty;
            _updateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Redraws one item; an index outside the item list is ignored.
        /// </summary>
        public void Invalidate(int itemIndex) {
            if (itemIndex >= 0 && itemIndex < Items.Count)
                Invalidate(GetItemRectangle(itemIndex));
        }

        protected virtual void OnItemDrag(ItemDragEventArgs e) {
            EventHandler<ItemDragEventArgs> handler = ItemDrag;
            if (handler != null)
                handler(this, e);
        }

        protected override void WndProc(ref Message m) {
            // lParam carries client x in its low word and y in its high word. Both are cast
            // through Int16 so that negative coordinates keep their sign. The selection changes
            // before base processing so any menu opened from the press sees the clicked item.
            if (m.Msg == NoesisMessage.WM_RBUTTONDOWN) {
                int l_param = m.LParam.ToInt32();
                int x = (Int16)(l_param & 0xffff);
                int y = (Int16)((l_param >> 16) & 0xffff);
                int index = IndexFromPoint(x, y);
                // A press below the last item gives an index outside the list, so the selection is
                // left unchanged.
                if (SelectedIndex != index && index >= 0 && index < Items.Count)
                    SelectedIndex = index;
                if (!Focused)
                    Focus();
            }
            base.WndProc(ref m);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            // Clearing the press point on release means moving the mouse without a button held
            // cannot start a drag.
            if (AllowDrop)
                _lastMouseDownPosition = Point.Empty;
            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // A press at exactly (0,0) equals Point.Empty, so no drag is tracked for it.
            if (AllowDrop)
                _lastMouseDownPosition = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (AllowDrop && _lastMouseDownPosition != Point.Empty)
                TryDoItemDrag(e);
            base.OnMouseMove(e);
        }

        protected override void OnDragOver(DragEventArgs drgevent) {
            // Drag coordinates arrive in screen space and are converted to client space for the
            // edge tests.
            Point mousePosition = PointToClient(new Point(drgevent.X, drgevent.Y));
            UpdateScroll(mousePosition);
            base.OnDragOver(drgevent);
        }

        private void TryDoItemDrag(MouseEventArgs e) {
            // Straight-line distance from the press point. Example: a press at (10,10) and a move
            // to (12,13) give sqrt(4+9)≈3.6, which exceeds 3, so the drag starts.
            double delta = Math.Sqrt(Math.Pow(_lastMouseDownPosition.X - e.Location.X, 2) + Math.Pow(_lastMouseDownPosition.Y - e.Location.Y, 2));
            if (delta > NO_DRAGGED_DISTANCE) {
                // The item is taken from the press point, not the current point, so the event
                // reports the item the user grabbed.
                int index = IndexFromPoint(_lastMouseDownPosition);
                if (index >= 0 && index < Items.Count) {
                    DragedListBoxItem draggedItem = new DragedListBoxItem(index, Items[index]);
                    ItemDragEventArgs args = new ItemDragEventArgs(e.Button, draggedItem);
                    OnItemDrag(args);
                }
                // Cleared whether or not an item was hit, so one press raises at most one
                // ItemDrag.
                _lastMouseDownPosition = Point.Empty;
            }
        }

        private void UpdateScroll(Point mousePosition) {
            // Throttles scrolling to at most one step per AutoScrollPeriod; the MinValue start
            // time makes the first call step at once.
            if ((DateTime.UtcNow -_updateTime).TotalMilliseconds > AutoScrollPeriod) {
                _updateTime = DateTime.UtcNow;
                // The window style tells whether a horizontal or vertical scroll bar is present;
                // an axis without one is not scrolled.
                long border = User32.GetWindowLong(Handle, WinAPIConstants.GWL_STYLE);
                if ((border & WinAPIConstants.WS_HSCROLL) != 0) {
                    Rectangle clientRect = ClientRectangle;
                    // Within 12 pixels of the right or left edge, the list scrolls one column
                    // toward that edge; the right edge is tested first.
                    if (clientRect.Width - mousePosition.X < 12)
                        User32.SendMessage(Handle, WinAPIConstants.WM_HSCROLL, WinAPIConstants.SB_LINERIGHT, IntPtr.Zero);
                    else if (mousePosition.X < 12)
                        User32.SendMessage(Handle, WinAPIConstants.WM_HSCROLL, WinAPIConstants.SB_LINELEFT, IntPtr.Zero);
                }
                if ((border & WinAPIConstants.WS_VSCROLL) != 0) {
                    // Example: a client height of 200 and Y=195 give 5, which is under 12, so the
                    // list scrolls one line down; Y below 12 scrolls up.
                    if (ClientRectangle.Height - mousePosition.Y < 12)
                        User32.SendMessage(Handle, WinAPIConstants.WM_VSCROLL, WinAPIConstants.SB_LINEDOWN, IntPtr.Zero);
                    else if (mousePosition.Y < 12)
                        User32.SendMessage(Handle, WinAPIConstants.WM_VSCROLL, WinAPIConstants.SB_LINEUP, IntPtr.Zero);
                }
            }
        }
    }
}
