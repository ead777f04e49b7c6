/*
 * Wraps an imaging condition code in a serializable, mutable object and offers two static lookups
 * per code: GetName reads a string from EnumResources, while GetDescription returns a fixed
 * English sentence. The instance's Description property only uses GetDescription on the stored
 * code, and no instance member calls GetName, so callers pass the code themselves. Both lookups
 * return an empty string for any value outside the eleven named members.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  [Serializable]
  public class MD_ImagingConditionCode
  {
    /// <summary>
    /// Chains to the code constructor with blurredImage, the enum's zero value, so a new instance
    /// and default(Codes) agree.
    /// </summary>
    public MD_ImagingConditionCode()
      : this(Codes.blurredImage)
    { }

    public MD_ImagingConditionCode(Codes code)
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
      return "Description of allowed values of MD_ImagingConditionCode";
    }

    /// <summary>
    /// Each code maps to its own EnumResources member in declaration order, ResourceString98 for
    /// blurredImage through ResourceString108 for terrainMasking. A new code therefore needs a case
    /// here and in GetDescription, or both return an empty string for it.
    /// </summary>
    public static string GetName(Codes code)
    {
      switch (code)
      {
        case Codes.blurredImage: return EnumResources.ResourceString98;
        case Codes.cloud: return EnumResources.ResourceString99;
        case Codes.degradingObliquity: return EnumResources.ResourceString100;
        case Codes.fog: return EnumResources.ResourceString101;
        case Codes.heavySmokeOrDust: return EnumResources.ResourceString102;
        case Codes.night: return EnumResources.ResourceString103;
        case Codes.rain: return EnumResources.ResourceString104;
        case Codes.semiDarkness: return EnumResources.ResourceString105;
        case Codes.shadow: return EnumResources.ResourceString106;
        case Codes.snow: return EnumResources.ResourceString107;
        case Codes.terrainMasking: return EnumResources.ResourceString108;
        default: return string.Empty;
      }
    }

    public static string GetDescription(Codes code)
    {
      switch (code)
      {
        case Codes.blurredImage: return "Recorded image is blurred"; 
        case Codes.cloud: return "Recorded either cloud or smog"; 
        case Codes.degradingObliquity: return "Recorded image degrades due to viewing angle"; 
        case Codes.fog: return "Recorded as fog"; 
        case Codes.heavySmokeOrDust: return "Recorded as heavy smoke or dust"; 
        case Codes.night: return "Performed at night"; 
        case Codes.rain: return "Recorded when raining"; 
        case Codes.semiDarkness: return "Recorded at night or dawn"; 
        case Codes.shadow: return "Recorded when shadows exist"; 
        case Codes.snow: return "Recorded during snow fall"; 
        case Codes.terrainMasking: return "Recorded when terrain masks features"; 
        default: return string.Empty;
      }
    }

    public enum Codes : int
    {
      blurredImage = 0,
      cloud = 1,
      degradingObliquity = 2,
      fog = 3,
      heavySmokeOrDust = 4,
      night = 5,
      rain = 6,
      semiDarkness = 7,
      shadow = 8,
      snow = 9,
      terrainMasking = 10,
    }
  }
}
