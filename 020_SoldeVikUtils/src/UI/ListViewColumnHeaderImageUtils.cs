/*
 * Sets or clears the sort-arrow bits on one column of a WinForms ListView header by sending Win32
 * messages through user32 SendMessage. Every public arrow method ends in ShowWindowsArrow. Like
 * HideWindowsArrow, it checks the list view, its handle and the column index, then gets the header
 * handle. It reads the column's Format into a HeaderItem, edits the bits and sends the item back.
 * The list view's handle must already exist, so these calls belong after the control is created.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IxdaVan;

namespace SoldeVik.Utils.UI {
    public static class ListViewColumnHeaderImageUtils {
        /// <summary>
        /// These values are the Format bits written for each arrow, and Up and Down together make
        /// 1536.
        /// </summary>
        public enum WindowsArrow : int {
            Up = 1024,
            Down = 512,
        }

        /// <summary>The side of the header text the arrow stands on.</summary>
        public enum HorizontalImageAlignment {
            Left,
            Right,
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref HeaderItem lParam);

        public static void ShowWindowsArrowUp(this ListView listView, int columnIndex) {
            listView.ShowWindowsArrow(columnIndex, WindowsArrow.Up);
        }

        public static void ShowWindowsArrowDown(this ListView listView, int columnIndex) {
            listView.ShowWindowsArrow(columnIndex, WindowsArrow.Down);
        }

        public static void ShowWindowsArrowUp(this ListView listView, int columnIndex, HorizontalImageAlignment alignment) {
            listView.ShowWindowsArrow(columnIndex, WindowsArrow.Up, alignment);
        }

        public static void ShowWindowsArrowDown(this ListView listView, int columnIndex, HorizontalImageAlignment alignment) {
            listView.ShowWindowsArrow(columnIndex, WindowsArrow.Down, alignment);
        }

        /// <summary>
        /// alignment defaults to Left, which is why the two-argument ShowWindowsArrowUp and
        /// ShowWindowsArrowDown overloads place the arrow on the left.
        /// </summary>
        public static void ShowWindowsArrow(this ListView listView, int columnIndex, WindowsArrow arrow, HorizontalImageAlignment alignment = HorizontalImageAlignment.Left) {
            _ = listView ?? throw new ArgumentNullException(nameof(listView));
            if (!listView.IsHandleCreated) {
                throw new InvalidOperationException(StringLookup.blr("\r_<@\\10W4 ]{uj[@Q><P62 \bzv`R", 61574));
            }

            // Valid indexes run from 0 to Columns.Count - 1.
            if (columnIndex < 0 || columnIndex >= listView.Columns.Count) {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex,
                    StringLookup.blr("\r_<@\\10W4 ]{uj[@Q><\"+4P=F`K{>\\46R=rT>W6P=9'1d/\"\\68j", 59010));
            }

            // IsDefined rejects casts such as (WindowsArrow)0 or (WindowsArrow)1536, so exactly
            // one arrow bit is set below.
            if (!Enum.IsDefined(typeof(WindowsArrow), arrow)) {
                throw new InvalidEnumArgumentException("arrow", (int)arrow, typeof(WindowsArrow));
            }

            var hwndHeader = SendMessage(listView.Handle, 4127, 0, 0);
            var wParam = (IntPtr)columnIndex;
            var hdItemOriginal = new HeaderItem {
                Mask = 4
            };
            _ = SendMessage(hwndHeader, 4619, wParam, ref hdItemOriginal);
            // XOR with 1536 gives the other arrow's bit: Up 1024 ^ 1536 = 512 and Down 512 ^ 1536
            // = 1024. The opposite arrow is cleared before this one is set, and all other Format
            // bits stay as read.
            hdItemOriginal.Format &= ~((int)arrow ^ 1536);
            hdItemOriginal.Format |= (int)arrow;
            // Right adds bit 4096 to Format. Left adds nothing and leaves a 4096 bit that is
            // already set in place.
            if (alignment == HorizontalImageAlignment.Right) {
                hdItemOriginal.Format |= 4096;
            }
            _ = SendMessage(hwndHeader, 4620, wParam, ref hdItemOriginal);
        }

        public static void HideWindowsArrow(this ListView listView, int columnIndex) {
            _ = listView ?? throw new ArgumentNullException(nameof(listView));
            if (!listView.IsHandleCreated) {
                throw new InvalidOperationException(StringLookup.blr("\r_<@\\10W4 ]{uj[@Q><P62 \bzv`R", 61574));
            }

            if (columnIndex < 0 || columnIndex >= listView.Columns.Count) {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex,
                    StringLookup.blr("\r_<@\\10W4 ]{uj[@Q><\"+4P=F`K{>\\46R=rT>W6P=9'1d/\"\\68j", 59010));
            }

            var hwndHeader = SendMessage(listView.Handle, 4127, 0, 0);
            var wParam = (IntPtr)columnIndex;
            var hdItemOriginal = new HeaderItem {
                Mask = 4
            };
            _ = SendMessage(hwndHeader, 4619, wParam, ref hdItemOriginal);
            // -1537 equals ~1536, so both arrow bits are cleared and the rest of Format, including
            // any alignment bit, is kept.
            hdItemOriginal.Format &= -1537;
            _ = SendMessage(hwndHeader, 4620, wParam, ref hdItemOriginal);
        }

        /// <summary>
        /// Passed by ref to SendMessage, so its fields are marshalled in declaration order. Their
        /// order and types must stay as they are for Format to be read and written at the right
        /// place.
        /// </summary>
        private struct HeaderItem {
            public int Mask;

            public int Width;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string Text;

            public IntPtr Bitmap;

            public int TextMax;

            public int Format;

            public IntPtr LParam;

            public int ImageIndex;

            public int Order;

            public uint ItemType;

            public IntPtr Filter;
        }
    }
}
