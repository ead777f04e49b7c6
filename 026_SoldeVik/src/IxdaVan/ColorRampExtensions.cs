/*
 * Converts CIM color ramp descriptions into ArcObjects color ramps and, when asked, into an array
 * of the colors they generate. The public ToColorRamp checks the runtime ramp type and hands it to
 * a private builder that copies the size, colors and parameters. ToColorArray then calls
 * CreateRamp and reads out the resulting color enumerator. Multipart ramps go back through the
 * type check for each part, and an unrecognized ramp type yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
  using ESRI.ArcGIS.Display;

  internal static class ColorRampExtensions
  {
    // create IColor[] from CIMColorRamp
    internal static IColor[] ToColorArray(this CIMColorRamp source, int ramp_size = 0)
    {
      // Any exception from building or generating the ramp is logged and turned into null, so
      // callers only need a null check.
      try
      {
        var colorRamp = ToColorRamp(source, ramp_size, true);
        bool created = false;
        if (colorRamp != null)
          colorRamp.CreateRamp(out created);
        // A null ramp leaves created false, so unknown ramp types and ramps that CreateRamp could
        // not build both return null.
        return created ? colorRamp.Colors.EnumerateColors().ToArray<IColor>() : null;
      }
      catch (Exception ex)
      {
        Logger.Error(ex, $"Failed on IColorRamp ramp_size={ramp_size}");
        return null;
      }
    }
    // create IColorRamp from CIMColorRamp
    internal static IColorRamp ToColorRamp(this CIMColorRamp source, int ramp_size = 0, bool createRamp = true)
    {
      IColorRamp colorRamp = null;
      // Linear and polar ramps share the from/to-color builder, and the cast selects the
      // continuous overload.
      if (source is CIMLinearContinuousColorRamp lcc)
        return ToColorRamp((CIMContinuousColorRamp)lcc, ramp_size);
      else
      if (source is CIMPolarContinuousColorRamp pcc)
        return ToColorRamp((CIMContinuousColorRamp)pcc, ramp_size);
      else
      if (source is CIMFixedColorRamp fc)
        return ToColorRamp(fc, ramp_size);
      else
      if (source is CIMRandomHSVColorRamp hc)
        return ToColorRamp(hc, ramp_size);
      else
      if (source is CIMMultipartColorRamp mc)
        return ToColorRamp(mc, ramp_size);
      return colorRamp;

    }

    #region private helpers

    private static IColorRamp ToColorRamp(this CIMContinuousColorRamp source, int sz)
    {
      var fromColor = source.FromColor;
      var toColor = source.ToColor;
      var name = source.PrimitiveName;
      var alg_color_ramp = new AlgorithmicColorRampClass
      {
        Size = sz,
        FromColor = ColorConversionExtensions.ToEsriColor(fromColor),
        ToColor = ColorConversionExtensions.ToEsriColor(toColor),
        Name = name
      };
      // Only FromColor's color space chooses the interpolation algorithm; for other color types
      // the class keeps its own default algorithm.
      if (fromColor is CIMLABColor)
        alg_color_ramp.Algorithm = esriColorRampAlgorithm.esriCIELabAlgorithm;
      else if (fromColor is CIMHSVColor)
        alg_color_ramp.Algorithm = esriColorRampAlgorithm.esriHSVAlgorithm;
      return (IColorRamp)alg_color_ramp;
    }

    private static IColorRamp ToColorRamp(this CIMFixedColorRamp source, int sz)
    {
      var preset_color_ramp = new PresetColorRampClass { Size = sz };
      var colors = source.Colors;
      var length = colors.Length;
      for (var index = 0; index < length; ++index)
      {
        var color = colors[index];
        preset_color_ramp.set_PresetColor(index, ColorConversionExtensions.ToEsriColor(color));
      }
      return preset_color_ramp;
    }

    private static IColorRamp ToColorRamp(this CIMRandomHSVColorRamp source, int sz)
    {
      return new RandomColorRampClass
      {
        Size = sz,
        StartHue = Convert.ToInt32(source.MinH),
        EndHue = Convert.ToInt32(source.MaxH),
        MinSaturation = Convert.ToInt32(source.MinS),
        MaxSaturation = Convert.ToInt32(source.MaxS),
        MinValue = Convert.ToInt32(source.MinV),
        MaxValue = Convert.ToInt32(source.MaxV),
        UseSeed = source.Seed > 0,
        Seed = source.Seed
      };
    }

    private static IColorRamp ToColorRamp(this CIMMultipartColorRamp source, int sz)
    {
      var mpcr = new MultiPartColorRampClass() { Size = sz };
      var colorRamps = source.ColorRamps;
      var length = colorRamps.Length;
      for (var index = 0; index < length; ++index)
      {
        var source1 = colorRamps[index];
        // Each part is built with size zero through the type check, so nested multipart ramps
        // recurse and an unsupported part passes null to AddRamp.
        mpcr.AddRamp(ToColorRamp(source1,0,false));
      }
      return mpcr;
    }

    // enumerate IEnumColors to IEnumerable
    private static IEnumerable<IColor> EnumerateColors(this IEnumColors source)
    {
      IColor color;
      // Reset starts enumeration at the first color. The iterator is lazy, so this runs only when
      // the caller enumerates, and it stops at the first null.
      source.Reset();
      do
      {
        color = source.Next();
        if (color != null)
          yield return color;
      }
      while (color != null);
    }

    #endregion
  }
}
