/*
 * Turns a report unit into a units-per-inch factor. For pixels, the factor is the screen's
 * horizontal DPI, read from a desktop Graphics object.
 */
using System.Drawing;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;

namespace IxdaVan
{
  internal static class DpiUtilities
  {
    public static double GetScreenDpi()
    {
      // A zero window handle gives a Graphics for the whole screen. The finally block disposes it
      // even if reading DpiX throws.
      Graphics graphics = Graphics.FromHwnd(global::System.IntPtr.Zero);
      try
      {
        return global::System.Convert.ToDouble(graphics.DpiX);
      }
      finally
      {
        if (graphics != null)
        {
          ((global::System.IDisposable) graphics).Dispose();
        }
      }
    }

    public static double GetUnitsPerInch(UnitType unitType)
    {
      switch (unitType)
      {
        // Unknown falls back to the point factor of 72 per inch.
        case UnitType.Unknown:
        case UnitType.Point:
          return 72.0;
        case UnitType.Display:
          return 75.0;
        case UnitType.Document:
          return 300.0;
        case UnitType.Inch:
          return 1.0;
        case UnitType.Millimeter:
          return 25.4;
        case UnitType.Pixel:
          // Pixel is the only unit whose factor depends on the current display.
          return GetScreenDpi();
        default:
          throw new global::System.ComponentModel.InvalidEnumArgumentException(StringLookup.Decrypt("不槳潡獥洠畭⁬牯⁭浡", 58588), (int) unitType, typeof (UnitType));
      }
    }
  }
}
