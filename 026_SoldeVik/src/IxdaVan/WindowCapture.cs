/*
 * Builds an off-screen bitmap that matches the target window, hands callers a device context to
 * draw into, and saves the result as an image file. CreateBitmapContext must run before SaveImage,
 * because SaveImage uses the graphics object and bitmap it creates. Dispose or the finalizer
 * releases whatever is still held.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
	// 负责将窗口内容导出为图像文件
	internal class WindowCapture : IDisposable
	{
		private bool disposed;

		private readonly KmlImgFormat imageFormat;
		private readonly IntPtr windowHandle;

		private Bitmap bitmap;
		private Graphics graphics;
		private IntPtr hdc;


		[DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
		private static extern bool CloseHandle(IntPtr hObject);

		// biz: 窗口句柄、图像格式
		internal WindowCapture(WindowDpiReader bizContext, KmlImgFormat imgFormat)
		{
			// Only the window handle is kept from the reader.
			if (bizContext == null)
			{
				throw new ArgumentNullException(StringLookup.Decrypt("", 62576));
			}
			this.imageFormat = imgFormat;
			this.windowHandle = bizContext.WindowHandle;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Managed objects are disposed only when disposing is true, while the device context field
		/// is handled on both paths.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.disposed)
			{
				return;
			}
			if (disposing)
			{
				if (this.bitmap != null)
				{
					this.bitmap.Dispose();
				}
				if (this.graphics != null)
				{
					this.graphics.Dispose();
				}
			}
			if (this.hdc != IntPtr.Zero)
			{
				CloseHandle(this.hdc);
				this.hdc = IntPtr.Zero;
			}
			this.disposed = true;
		}

		~WindowCapture()
		{
			this.Dispose(false);
		}

		internal int CreateBitmapContext(int a, int b)
		{
			// Repeated calls replace the previous bitmap, graphics and context rather than reusing
			// them.
			if (this.bitmap != null)
			{
				this.bitmap.Dispose();
			}
			if (this.graphics != null)
			{
				this.graphics.Dispose();
			}
			if (this.hdc != IntPtr.Zero)
			{
				CloseHandle(this.hdc);
			}
			// The bitmap takes its resolution from the window's graphics, which is disposed right
			// after.
			using (Graphics windowGraphics = Graphics.FromHwnd(this.windowHandle))
			{
				this.bitmap = new Bitmap(a, b, windowGraphics);
			}
			this.graphics = Graphics.FromImage(this.bitmap);
			this.graphics.Clear(ImageFormatHelper.GetBackgroundColor(this.imageFormat));
			this.hdc = this.graphics.GetHdc();
			return this.hdc.ToInt32();
		}

		// biz: 保存为图片文件
		internal void SaveImage(string path)
		{
			ImageFormat format = ImageFormatHelper.GetImageFormat(this.imageFormat);
			string extension = ImageFormatHelper.GetFileExtension(this.imageFormat);
			// For example, "out.txt" becomes "out.png" if the format's extension is ".png".
			if (!string.Equals(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase))
			{
				path = Path.ChangeExtension(path, extension);
			}
			// GDI+ can flush and save drawing done through the context only after the context is
			// released.
			this.graphics.ReleaseHdc();
			this.hdc = IntPtr.Zero;
			this.graphics.Flush(FlushIntention.Flush);
			this.bitmap.Save(path, format);
		}
	}
}
