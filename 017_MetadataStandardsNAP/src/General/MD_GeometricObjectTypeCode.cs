/*
 * Holds a geometric object type code in a serializable wrapper whose Description property looks up
 * a fixed English label from the stored code each time it is read.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  [Serializable]
  public class MD_GeometricObjectTypeCode
  {
    /// <summary>
    /// Defaults to point (3), not the zero member complex, so a new instance differs from
    /// default(Codes).
    /// </summary>
    public MD_GeometricObjectTypeCode()
      : this(Codes.point)
    { }

    public MD_GeometricObjectTypeCode(Codes code)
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
      return "Description of allowed values of MD_GeometricObjectTypeCode";
    }

    /// <summary>
    /// Values cast from an int that match no named member return an empty string.
    /// </summary>
    public static string GetDescription(Codes code)
    {
      switch (code)
      {
        case Codes.complex: return "Complex"; 
        case Codes.composite: return "Composite"; 
        case Codes.curve: return "Curve"; 
        case Codes.point: return "Point"; 
        case Codes.solid: return "Solid"; 
        case Codes.surface: return "Surface"; 
        default: return string.Empty;
      }
    }

    public enum Codes : int
    {
      complex = 0,
      composite = 1,
      curve = 2,
      point = 3,
      solid = 4,
      surface = 5,
    }
  }
}
