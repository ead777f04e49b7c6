/*
 * Wraps one dimension-axis code in a mutable, serializable object and maps each code to a fixed
 * English description. Description is recomputed from the stored code on every read, so setting
 * Code changes it too.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  [Serializable]
  public class MD_DimensionNameTypeCode
  {
    /// <summary>
    /// Chains to the code constructor with row, which is also the enum's zero value.
    /// </summary>
    public MD_DimensionNameTypeCode()
      : this(Codes.row)
    { }

    public MD_DimensionNameTypeCode(Codes code)
    {
      _code = code;
    }

    private Codes _code;
    public Codes Code
    {
      get { return _code; }
      set { _code = value; }
    }

    public string Description
    {
      get { return GetDescription(_code); }
    }

    public static string GetDescription()
    {
      return "Description of allowed values of MD_DimensionNameTypeCode";
    }

    /// <summary>
    /// Any value outside the eight named members, such as (Codes)8 cast from an int, falls to
    /// default and yields an empty string rather than an error.
    /// </summary>
    public static string GetDescription(Codes code)
    {
      switch (code)
      {
        case Codes.row: return "Correspond to a typical row of data"; 
        case Codes.column: return "Correspond to a typical column of data"; 
        case Codes.vertical: return "Correspond to a reference to altitude in the vertical direction"; 
        case Codes.track: return "Correspond to a scan direction"; 
        case Codes.crossTrack: return "Correspond to a perpendicular to the scan direction"; 
        case Codes.line: return "Correspond to an individual scan line"; 
        case Codes.sample: return "Correspond to an individual sample"; 
        case Codes.time: return "Correspond to the time axis"; 
        default: return string.Empty;
      }
    }

    public enum Codes : int
    {
      row = 0,
      column = 1,
      vertical = 2,
      track = 3,
      crossTrack = 4,
      line = 5,
      sample = 6,
      time = 7,
    }
  }
}
