/*
 * Holds one obligation code (mandatory, optional or conditional) and maps it to text.
 * GetDescription() gives a fixed caption for the list, and GetDescription(code) gives an
 * EnumResources string for each code; the Description property returns that string for the stored
 * value.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  #region MD_ObligationCode
  /// <summary>
  /// Status
  /// </summary>
  [Serializable()]
  public class MD_ObligationCode
  {
    #region codes
    
    /// <summary>
    /// obligationCode
    /// </summary>
    public enum Codes
    {
      mandatory, 
      optional, 
      conditional
    }

    #endregion

    /// <summary>
    /// No constructor is declared, so a new instance keeps this field's default, mandatory, the
    /// member with value 0.
    /// </summary>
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
        return GetDescription(_code);
      }
    }

    #region Static Methods

    public static string GetDescription()
    {
      return "identificatie van het element";
    }

    public static string GetDescription(Codes code)
    {
      switch (code)
      {
        case Codes.mandatory:
          return EnumResources.ResourceString169;
        case Codes.optional:
          return EnumResources.ResourceString170;
        case Codes.conditional:
          return EnumResources.ResourceString168;
        default:
          return string.Empty;
      }
    }
    #endregion
  }
  #endregion
}
