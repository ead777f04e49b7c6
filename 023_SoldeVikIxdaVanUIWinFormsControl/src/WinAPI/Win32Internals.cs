/*
 * Wraps GDI calls for font and screen queries. FontHelper lists the Unicode ranges a font covers,
 * and Gdi32 declares the native functions and reads text metrics and device capabilities. The
 * remaining types are Win32 constants for window longs, tree-view messages and scroll bars. Each
 * font query selects a GDI copy of the font into a device context, reads the data, restores the
 * previous font and deletes the copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Security.Permissions;

namespace SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI
{
	public struct FontRange
	{
		public ushort Low;
		/// <summary>
		/// Inclusive upper bound of the range.
		/// </summary>
		public ushort High;
	}

	internal static class FontHelper
	{
		public static List<FontRange> GetFontUnicodeRanges(Font font)
		{
			List<FontRange> result = new List<FontRange>();

			using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
			{
				IntPtr hdc = g.GetHdc();
				IntPtr hFont = font.ToHfont();
				IntPtr old = Gdi32.SelectObject(hdc, hFont);

				// The first call, with a null buffer, returns the size in bytes needed for the
				// GLYPHSET structure.
				uint size = Gdi32.GetFontUnicodeRanges(hdc, IntPtr.Zero);
				IntPtr glyphSet = IntPtr.Zero;
				try
				{
					glyphSet = Marshal.AllocHGlobal((int)size);
					Gdi32.GetFontUnicodeRanges(hdc, glyphSet);
					// GLYPHSET holds its range count at byte 12 and its WCRANGE entries from byte
					// 16, each a 2-byte first character followed by a 2-byte glyph count.
					int count = Marshal.ReadInt32(glyphSet, 12);
					for (int i = 0; i < count; i++)
					{
						FontRange range;
						range.Low = (ushort)Marshal.ReadInt16(glyphSet, 16 + i * 4);
						// Turns the glyph count into an inclusive end: a range starting at 0x20
						// with 95 glyphs ends at 0x7E.
						range.High = (ushort)(range.Low + Marshal.ReadInt16(glyphSet, 18 + i * 4) - 1);
						result.Add(range);
					}
					Gdi32.SelectObject(hdc, old);
				}
				finally
				{
					if (glyphSet != IntPtr.Zero)
						Marshal.FreeHGlobal(glyphSet);
					// The HFONT from ToHfont is a separate GDI object the caller must delete, so
					// it is freed whether or not the read succeeds.
					Gdi32.DeleteObject(hFont);
				}

				g.ReleaseHdc(hdc);
			}

			return result;
		}
	}

	internal static class Gdi32
	{
		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

		[DllImport("gdi32.dll")]
		public static extern uint GetFontUnicodeRanges(IntPtr hdc, IntPtr lpgs);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
		public static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

		[DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
		public static extern bool DeleteObject(IntPtr hdc);

		public static TEXTMETRIC GetTextMetrics(Font font)
		{
			using (Bitmap testImage = new Bitmap(256, 256))
			{
				// A throwaway 256x256 bitmap supplies a device context when no Graphics is given.
				return GetTextMetrics(Graphics.FromImage(testImage), font);
			}
		}

		public static TEXTMETRIC GetTextMetrics(Graphics graphics, Font font)
		{
			IntPtr hdc = graphics.GetHdc();
			IntPtr hFont = font.ToHfont();
			TEXTMETRIC tm;
			try
			{
				IntPtr hOldFont = Gdi32.SelectObject(hdc, hFont);
				Gdi32.GetTextMetrics(hdc, out tm);
				// Restores the previous font so the HFONT is no longer selected when it is deleted
				// below.
				Gdi32.SelectObject(hdc, hOldFont);
			}
			finally
			{
				Gdi32.DeleteObject(hFont);
				graphics.ReleaseHdc(hdc);
			}
			return tm;
		}

		public static int GetDpiX()
		{
			// Each of these four methods passes an empty HandleRef, whose handle is IntPtr.Zero,
			// to User32.GetDC and queries one capability of that context.
			return GetDeviceCaps(User32.GetDC(new HandleRef()), DeviceCap.LOGPIXELSX);
		}

		public static int GetDpiY()
		{
			return GetDeviceCaps(User32.GetDC(new HandleRef()), DeviceCap.LOGPIXELSY);
		}

		public static int GetVerticalResolution()
		{
			return GetDeviceCaps(User32.GetDC(new HandleRef()), DeviceCap.VERTRES);
		}

		public static int GetHorizontalResolution()
		{
			return GetDeviceCaps(User32.GetDC(new HandleRef()), DeviceCap.HORZRES);
		}
	}

	internal class GWL
	{
		public const int GWL_ID = -12;
		public const int GWL_STYLE = (-16);
		public const int GWL_EXSTYLE = (-20);
	}

	internal enum Messages
	{

		TVS_TRACKSELECT = 0x0200,
		TV_FIRST = 0x1100,
		TVM_INSERTITEMA = 0x1100,
		TVM_GETITEMRECT = 0x1104,
		TVM_SELECTITEM = 0x110B,
		TVM_SETITEMA = 0x110D,
		TVM_SETITEMHEIGHT = 0x111B,
		TVM_GETITEMHEIGHT = 0x111C,
		TVM_INSERTITEMW = 0x1132,
		TVM_SETITEMW = 0x113F,
	}

	internal enum ScrollInfoMask
	{
		SIF_RANGE = 0x0001,
		SIF_PAGE = 0x0002,
		SIF_POS = 0x0004,
		SIF_DISABLENOSCROLL = 0x0008,
		SIF_TRACKPOS = 0x0010,
		SIF_ALL = (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS),
	}

	internal enum ScrollBarDirection
	{
		SB_HORZ = 0,
		SB_VERT = 1,
		SB_CTL = 2,
		SB_BOTH = 3
	} 
}
