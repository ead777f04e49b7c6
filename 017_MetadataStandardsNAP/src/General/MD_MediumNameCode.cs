/*
 * Holds one medium-name code value and supplies static text and conversion helpers for the code
 * list. The nested Codes enum lists 32 media. GetName maps each code to an EnumResources string,
 * and GetDescription maps each code to a literal or resource text. The Description property passes
 * the stored code to GetDescription. ParseCode and WriteCode convert between the enum and its
 * external text form by adding or removing the leading underscore on digit-initial names, so text
 * written by WriteCode reads back through ParseCode.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  #region MD_MediumNameCode
  /// <summary>
  /// Methods for media used to read resource.
  /// </summary>
  [Serializable()]
  public class MD_MediumNameCode
  {
    #region codes

    /// <summary>
    /// mediumNameCode
    /// </summary>
    public enum Codes
    {
      /// <summary>
      /// Members take default values from 0 upward in declaration order, so cdRom is 0 and
      /// _1quarterInchCartridgeTape is 31; reordering or inserting members changes the numeric
      /// value behind existing codes.
      /// </summary>
      cdRom, 
      dvd, 
      dvdRom, 
      /// <summary>
      /// Names whose external form starts with a digit carry a leading underscore, because a C#
      /// identifier cannot begin with a digit; ParseCode adds it and WriteCode strips it.
      /// </summary>
      _3halfInchFloppy, 
      _5quarterInchFloppy, 
      _7trackTape, 
      _9trackType, 
      _3480Cartridge, 
      _3490Cartridge, 
      _3580Cartridge, 
      _4mmCartridgeTape,
      _8mmCartridgeTape, 
      digitalLinearTape, 
      onLine, 
      satellite, 
      telephoneLink, 
      hardcopy, 
      hardcopyDiazoPolyester08, 
      hardcopyCardMicrofilm, 
      hardcopyMicrofilm240, 
      hardcopyMicrofilm35, 
      hardcopyMicrofilm70, 
      hardcopyMicrofilmGeneral, 
      hardcopyMicrofilmMicrofiche, 
      hardcopyNegativePhoto, 
      hardcopyPaper, 
      hardcopyDiazo, 
      hardcopyPhoto,
      hardcopyTracedPaper, 
      hardDisk, 
      USBFlashDrive, 
      _1quarterInchCartridgeTape
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public MD_MediumNameCode(): this(Codes.cdRom)
    { }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="code">Code value</param>
    public MD_MediumNameCode(Codes code)
    {
      // The parameterless constructor chains here with cdRom, so an instance created without an
      // argument holds cdRom.
      _code = code;
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Returns one fixed caption for the code list as a whole, independent of any code; the
    /// overload taking a code describes a single member.
    /// </summary>
    public static string GetDescription()
    {
      return "Art van media gebruikt om het bestand te lezen";
    }

    /// <summary>
    /// Every enum member has its own case here, so the empty-string default is reached only for an
    /// integer cast to Codes that matches no member, such as (Codes)99.
    /// </summary>
    public static string GetName(Codes code)
    {
      switch (code)
      {
        case Codes.cdRom:
          return EnumResources.ResourceString146;
        case Codes.dvd:
          return EnumResources.ResourceString148;
        case Codes.dvdRom:
          return EnumResources.ResourceString149;
        case Codes._3halfInchFloppy:
          return EnumResources.ResourceString140;
        case Codes._5quarterInchFloppy:
          return EnumResources.ResourceString142;
        case Codes._7trackTape:
          return EnumResources.ResourceString143;
        case Codes._9trackType:
          return EnumResources.ResourceString145;
        case Codes._3480Cartridge:
          return EnumResources.ResourceString137;
        case Codes._3490Cartridge:
          return EnumResources.ResourceString138;
        case Codes._3580Cartridge:
          return EnumResources.ResourceString139;
        case Codes._4mmCartridgeTape:
          return EnumResources.ResourceString141;
        case Codes._8mmCartridgeTape:
          return EnumResources.ResourceString144;
        case Codes.digitalLinearTape:
          return EnumResources.ResourceString147;
        case Codes.onLine:
          return EnumResources.ResourceString164;
        case Codes.satellite:
          return EnumResources.ResourceString165;
        case Codes.telephoneLink:
          return EnumResources.ResourceString166;
        case Codes.hardcopy:
          return EnumResources.ResourceString150;
        case Codes.hardcopyDiazoPolyester08:
          return EnumResources.ResourceString153;
        case Codes.hardcopyCardMicrofilm:
          return EnumResources.ResourceString151;
        case Codes.hardcopyMicrofilm240:
          return EnumResources.ResourceString154;
        case Codes.hardcopyMicrofilm35:
          return EnumResources.ResourceString155;
        case Codes.hardcopyMicrofilm70:
          return EnumResources.ResourceString156;
        case Codes.hardcopyMicrofilmGeneral:
          return EnumResources.ResourceString157;
        case Codes.hardcopyMicrofilmMicrofiche:
          return EnumResources.ResourceString158;
        case Codes.hardcopyNegativePhoto:
          return EnumResources.ResourceString163;
        case Codes.hardcopyPaper:
          return EnumResources.ResourceString159;
        case Codes.hardcopyDiazo:
          return EnumResources.ResourceString152;
        case Codes.hardcopyPhoto:
          return EnumResources.ResourceString160;
        case Codes.hardcopyTracedPaper:
          return EnumResources.ResourceString161;
        case Codes.hardDisk:
          return EnumResources.ResourceString162;
        case Codes.USBFlashDrive:
          return EnumResources.ResourceString167;
        case Codes._1quarterInchCartridgeTape:
          return EnumResources.ResourceString136;
        default:
          return string.Empty;
      }

    }

    /// <summary>
    /// Most codes get literal text written in this method, but _7trackTape through _3580Cartridge
    /// return the same EnumResources entries that GetName uses; values outside the enum again give
    /// an empty string.
    /// </summary>
    public static string GetDescription(Codes code)
    {
      switch (code)
      {
        case Codes.cdRom:
          return "CD-ROM";
        case Codes.dvd:
          return "DVD";
        case Codes.dvdRom:
          return "DVD-ROM";
        case Codes._3halfInchFloppy:
          return "3.5-inch floppy disk";
        case Codes._5quarterInchFloppy:
          return "5.25-inch floppy disk";
        case Codes._7trackTape:
          return EnumResources.ResourceString143;
        case Codes._9trackType:
          return EnumResources.ResourceString145;
        case Codes._3480Cartridge:
          return EnumResources.ResourceString137;
        case Codes._3490Cartridge:
          return EnumResources.ResourceString138;
        case Codes._3580Cartridge:
          return EnumResources.ResourceString139;
        case Codes._4mmCartridgeTape:
          return "4mm cartridge tape";
        case Codes._8mmCartridgeTape:
          return "8mm cartridge tape";
        case Codes.digitalLinearTape:
          return "digital linear tape";
        case Codes.onLine:
          return "on-line";
        case Codes.satellite:
          return "satelliet";
        case Codes.telephoneLink:
          return "telephone link";
        case Codes.hardcopy:
          return "hard copy, z.o.a. de hardcopy bestaat uit afzonderlijke kaarten of een map met kaarten";
        case Codes.hardcopyDiazoPolyester08:
          return "diazo polyester 0,08 mm";
        case Codes.hardcopyCardMicrofilm:
          return "microfilm kaart";
        case Codes.hardcopyMicrofilm240:
          return "microfilm 240 mm rol";
        case Codes.hardcopyMicrofilm35:
          return "microfilm 35 mm rol";
        case Codes.hardcopyMicrofilm70:
          return "microfilm 70 mm rol";
        case Codes.hardcopyMicrofilmGeneral:
          return "microfilm algemeen (35-70-240 mm rol)";
        case Codes.hardcopyMicrofilmMicrofiche:
          return "microfiche";
        case Codes.hardcopyNegativePhoto:
          return "fotografisch negatief";
        case Codes.hardcopyPaper:
          return "hardcopy op papier";
        case Codes.hardcopyDiazo:
          return "diazo, blauwdruk";
        case Codes.hardcopyPhoto:
          return "hardcopy op fotopapier";
        case Codes.hardcopyTracedPaper:
          return "overgetekend papier";
        case Codes.hardDisk:
          return "hard disk";
        case Codes.USBFlashDrive:
          return "USB flash drive";
        case Codes._1quarterInchCartridgeTape:
          return "quarter-inch cartridge tape";

        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Example: "3480Cartridge" starts with a digit, becomes "_3480Cartridge" and parses to
    /// Codes._3480Cartridge; matching ignores case, so "CDROM" gives cdRom.
    /// </summary>
    public static Codes ParseCode(string code)
    {
      // Reading code[0] needs at least one character: an empty string throws
      // IndexOutOfRangeException and null throws NullReferenceException. A purely numeric string
      // such as "3" is prefixed as well, so it is never read as an underlying value.
      if (char.IsNumber(code[0])) 
        code = "_" + code;
      // Enum.Parse throws ArgumentException when no member name matches.
      return (Codes)Enum.Parse(typeof(Codes), code, true);
    }

    /// <summary>
    /// Converts an enum code value to a string with underscores where required.
    /// </summary>
    /// <param name="code">The code value</param>
    public static string WriteCode(Codes code)
    {
      string s = code.ToString();
      // Only the first character is checked, so exactly one underscore is removed: _3480Cartridge
      // is written as "3480Cartridge", while cdRom is returned unchanged.
      if (s[0] == '_')
        return s.Substring(1);
      return s;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Both constructors set this backing field, so an instance always starts with a definite code.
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
        // The description is computed on each read from the current code, so it follows any later
        // change made through the Code setter.
        return GetDescription(_code);
      }
    }

    #endregion
  }
  #endregion
}
