using System;
using System.Runtime.InteropServices;
using System.Drawing;
using stdole;

namespace SoldeVik.Utils
{
	/// <summary>
	/// Provides conversion methods for System Image and Icon
	/// classes to stdole.IPictureDisp.
	/// This class cannot be inherited.
	/// </summary>
	public static class PictureDispConverter
	{
		[DllImport("OleAut32.dll", EntryPoint = "OleCreatePictureIndirect", ExactSpelling = true, PreserveSig = false)]
		private static extern IPictureDisp OleCreatePictureIndirect
		(
       [MarshalAs(UnmanagedType.AsAny)] object picdesc,
		   ref Guid iid,
		   bool fOwn
		);

	  private static class PictureDispData 
	  {
	    [StructLayout(LayoutKind.Sequential)] 
	    public class IconPictureDesc 
	    {
	      internal int StructSize = Marshal.SizeOf(typeof(PictureDispData.IconPictureDesc));
	      internal int PictureType = 3;
	      internal IntPtr HIcon = IntPtr.Zero;
	      internal int Reserved1;
	      internal int Reserved2;
	      internal IconPictureDesc(Icon icon) {
		this.HIcon = icon.ToBitmap().GetHicon();
	      }
	    }
	    
	    [StructLayout(LayoutKind.Sequential)]
	    public class BitmapPictureDesc 
	    {
	      internal int StructSize = Marshal.SizeOf(typeof(PictureDispData.BitmapPictureDesc));
	      internal int PictureType = 1;
	      internal IntPtr HBitmap = IntPtr.Zero;
	      internal IntPtr Palette = IntPtr.Zero;
	      internal int Reserved;
	      internal BitmapPictureDesc(Bitmap bmp) 
	      {
		this.HBitmap = bmp.GetHbitmap();
	      }
	    }
	  }
	  private static readonly HandleCollector m_HandleCollector = new HandleCollector("GDI+", 1000);
        
	  /// <summary>
	  /// Converts Icon to an IPictureDisp object (native OCX type used by Office and VB6).
	  /// </summary>
	  /// <param name="icon">Icon to convert.</param>
	  public static IPictureDisp ToIPictureDisp(Icon icon) 
	  {
	    PictureDispConverter.PictureDispData.IconPictureDesc picdesc_icon = new PictureDispConverter.PictureDispData.IconPictureDesc(icon);
	    return PictureDispConverter.OleCreatePictureIndirect(picdesc_icon, ref PictureDispConverter.iPictureDispGuid, true);
	  }
	  /// <summary>
	  /// Converts Image to an IPictureDisp object (native OCX type used by Office and VB6).
	  /// </summary>
	  /// <param name="image">Image to convert.</param>
	  public static IPictureDisp ToIPictureDisp(Image image) 
	  {
	    PictureDispConverter.PictureDispData.BitmapPictureDesc picdesc_bmp = new PictureDispConverter.PictureDispData.BitmapPictureDesc(!(image is Bitmap) ? new Bitmap(image) : (Bitmap) image);
	    return PictureDispConverter.OleCreatePictureIndirect(picdesc_bmp, ref PictureDispConverter.iPictureDispGuid, true);
	  }
	  public static Guid iPictureDispGuid = typeof (IPictureDisp).GUID;
	}
}
