using System;

namespace Metadata.Standards.NAP.General
{
  #region MD_CharacterSetCode
  /// <summary>
  /// Name of the character coding standard used for the resource.
  /// </summary>
  [Serializable()]
  public class MD_CharacterSetCode
  {
    #region codes

    /// <summary>
    /// characterSetCode
    /// </summary>
    public enum Codes
    {
      ucs2,
      ucs4,
      utf7,
      utf8,
      utf16,
      _8859part1,
      _8859part2,
      _8859part3,
      _8859part4,
      _8859part5,
      _8859part6,
      _8859part7,
      _8859part8,
      _8859part9,
      _8859part10,
      _8859part11,
      _8859part13,
      _8859part14,
      _8859part15,
      _8859part16,
      jis,
      shiftJIS,
      eucJP,
      usAscii,
      ebcdic,
      eucKR,
      big5,
      GB2312
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public MD_CharacterSetCode(): this(Codes.utf8)
    { }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="code">Code value</param>
    public MD_CharacterSetCode(Codes code)
    {
      _code = code;
    }

    #endregion

    #region Static Methods

    public static string GetName(Codes code)
    {
      return WriteCode(code);
    }

    public static Codes ParseCode(string code)
    {
      if (char.IsNumber(code[0]))
        code = "_" + code;
      return (Codes)Enum.Parse(typeof(Codes), code, true);
    }

    /// <summary>
    /// Converts an enum code value to a string with underscores where required.
    /// </summary>
    /// <param name="code">The code value</param>
    public static string WriteCode(Codes code)
    {
      string s = code.ToString();
      if (s[0] == '_')
        return s.Substring(1);
      return s;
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

    #endregion
  }
  #endregion
}
