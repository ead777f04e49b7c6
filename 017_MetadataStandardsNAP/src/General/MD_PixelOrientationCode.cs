/*
 * Holds one pixel orientation code and maps it to text. GetName returns an EnumResources string
 * for each code, GetDescription(code) returns literal text written in the method, and the
 * Description property passes the stored code to GetDescription.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  #region MD_PixelOrientationCode
  /// <summary>
  /// Pixel orientation
  /// </summary>
  [Serializable()]
  public class MD_PixelOrientationCode
  {
    #region codes

    /// <summary>
    /// pixelOrientationCode
    /// </summary>
    public enum Codes
    {
      center, 
      lowerLeft, 
      lowerRight, 
      upperRight, 
      upperLeft
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public MD_PixelOrientationCode(): this(Codes.center)
    { }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="code">Code value</param>
    public MD_PixelOrientationCode(Codes code)
    {
      // The parameterless constructor chains here with center, the member with value 0, so both
      // constructors leave a defined code.
      _code = code;
    }

    #endregion

    #region Static Methods

    public static string GetDescription()
    {
      return "Plaats van het pixel, van waaruit de geometrische beschrijving werd bepaald";
    }

    /// <summary>
    /// Each member maps to its own EnumResources entry, and these entries do not follow the enum
    /// order (upperRight takes ResourceString175 and upperLeft ResourceString174), so match entries
    /// by case, not by position; only integers outside 0 to 4 cast to Codes reach the empty
    /// default.
    /// </summary>
    public static string GetName(Codes code)
    {
      switch (code)
      {
        case Codes.center:
          return EnumResources.ResourceString171;
        case Codes.lowerLeft:
          return EnumResources.ResourceString172;
        case Codes.lowerRight:
          return EnumResources.ResourceString173;
        case Codes.upperRight:
          return EnumResources.ResourceString175;
        case Codes.upperLeft:
          return EnumResources.ResourceString174;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Unlike GetName, this returns literal text rather than resources; values outside 0 to 4 give
    /// an empty string here too.
    /// </summary>
    public static string GetDescription(Codes code)
    {
      switch (code)
      {
        case Codes.center:
          return "centrum van het pixel";
        case Codes.lowerLeft:
          return "linksonder hoek van het pixel";
        case Codes.lowerRight:
          return "rechtsonder hoek van het pixel";
        case Codes.upperRight:
          return "rechtsboven hoek van het pixel";
        case Codes.upperLeft:
          return "linksboven hoek van het pixel";
        default:
          return string.Empty;
      }
    }
    #endregion

    #region Properties

    private Codes _code;
    /// <summary>
    /// Code value
    /// </summary>
    public Codes Code
    {
      get
      {
        return _code;
      }
      set
      {
        _code = value;
      }
    }

    /// <summary>
    /// Gets The description
    /// </summary>
    public string Description
    {
      get
      {
        // The description is evaluated on every read, so it reflects the latest value set through
        // Code.
        return GetDescription(_code);
      }
    }

    #endregion
  }
  #endregion
}
