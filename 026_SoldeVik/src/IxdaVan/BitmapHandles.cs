/*
 * Converts four GDI+ bitmaps into native GDI bitmap handles at construction and stores them as
 * integers; each handle is fixed once the constructor has set it.
 */
using System.Drawing;

namespace IxdaVan
{
	internal sealed class BitmapHandles
	{
		public BitmapHandles(Bitmap first, Bitmap second, Bitmap third, Bitmap fourth)
		{
			FirstHandle = GetHandle(first);
			SecondHandle = GetHandle(second);
			ThirdHandle = GetHandle(third);
			FourthHandle = GetHandle(fourth);
		}

		public int FirstHandle { get; private set; }

		public int SecondHandle { get; private set; }

		public int ThirdHandle { get; private set; }

		public int FourthHandle { get; private set; }

		private static int GetHandle(Bitmap bitmap)
		{
			// GetHbitmap creates a new GDI bitmap from the managed one, and its handle is returned
			// as an int.
			return bitmap.GetHbitmap().ToInt32();
		}
	}
}
