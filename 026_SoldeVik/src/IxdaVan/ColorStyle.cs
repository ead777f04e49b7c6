/*
 * Abstract base for KML styles that carry a colour and a colour mode, plus the KmlColor class that
 * BalloonStyle also uses. ReadFromXElement reads the base element, then a color child parsed as
 * hex and a colorMode child mapped through ColorModeNames. ToXElement writes them back in the same
 * order after the base content. KmlColor stores four channel bytes and converts them from and to
 * eight-digit hex text with alpha first and red last.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
  internal abstract class ColorStyle : KmlElement
  {
    private const string ColorTag = "color";
    private const string ColorModeTag = "colorMode";
    private const ColorStyle.ColorMode2 DefaultColorMode = ColorStyle.ColorMode2.Normal;
    private ColorStyle.KmlColor color;
    private ColorStyle.ColorMode2 colorMode;
    internal const string DefaultColor = "ffffffff";
    /// <summary>
    /// The pattern is unanchored, so Regex.Match takes the first eight hex digits found anywhere in
    /// the text, with an optional leading '#'; for example "ff0000ff00" yields "ff0000ff".
    /// </summary>
    internal const string ColorPattern = "#?[A-Fa-f0-9]{8}";

    private static readonly Dictionary<ColorStyle.ColorMode2, string> ColorModeNames = new Dictionary<ColorStyle.ColorMode2, string>()
    {
      { ColorStyle.ColorMode2.Normal, StringLookup.Decrypt("", 58086) },
      { ColorStyle.ColorMode2.Random, StringLookup.Decrypt("", 60485) },
    };

    protected ColorStyle() {}

    internal ColorStyle.ColorMode2 ColorMode
    {
      get
      {
        return this.colorMode;
      }
      set
      {
        this.colorMode = value;
      }
    }

    internal ColorStyle.KmlColor Color
    {
      get
      {
        return this.color;
      }
      set
      {
        this.color = value;
      }
    }

    protected internal override void ReadFromXElement(XElement element)
    {
      if (element == null)
        throw new ArgumentNullException(string.Concat((object) nameof (element), (object) " == null"));
      base.ReadFromXElement(element);
      string str = XmlExtensions.GetStringValue(element, "color");
      // Missing or empty colour text leaves Color unchanged, so a fresh instance keeps null and
      // ToXElement omits the color element.
      if (!string.IsNullOrEmpty(str))
      {
        this.Color = new ColorStyle.KmlColor();
        this.Color.ParseHex(str);
      }
      string str1 = XmlExtensions.GetStringValue(element, "colorMode");
      this.ColorMode = XmlExtensions.FindKeyByValue(ColorStyle.ColorModeNames, str1, ColorStyle.ColorMode2.Normal);
    }

    protected internal override XElement ToXElement()
    {
      XElement xelement = base.ToXElement();
      if (this.Color != null)
        xelement.Add((object) new XElement((XName) "color", (object) this.Color.ToHexString()));
      // colorMode is always written; the field starts as Normal, the first enum member.
      string str = ColorStyle.ColorModeNames[this.colorMode];
      xelement.Add((object) new XElement((XName) "colorMode", (object) str));
      return xelement;
    }

    internal enum ColorMode2
    {
      Normal,
      Random,
    }

    internal class KmlColor : IEquatable<ColorStyle.KmlColor>
    {
      private byte alpha;
      private byte red;
      private byte green;
      private byte blue;

      internal byte Red
      {
        get
        {
          return this.red;
        }
        set
        {
          this.red = value;
        }
      }

      internal byte Green
      {
        get
        {
          return this.green;
        }
        set
        {
          this.green = value;
        }
      }

      internal byte Blue
      {
        get
        {
          return this.blue;
        }
        set
        {
          this.blue = value;
        }
      }

      internal byte Alpha
      {
        get
        {
          return this.alpha;
        }
        set
        {
          this.alpha = value;
        }
      }

      /// <summary>
      /// Falls back to opaque white ffffffff when the text is empty, has no eight-digit hex run, or
      /// matching throws, so the Substring calls below always get eight hex characters once any '#'
      /// is stripped.
      /// </summary>
      internal void ParseHex(string value)
      {
        if (string.IsNullOrEmpty(value))
          value = "ffffffff";
        else {
          try {
            Match match = Regex.Match(value, "#?[A-Fa-f0-9]{8}");
            value = match.Success ? match.Value : "ffffffff";
          } catch (Exception ex) {
            Logger.Error(ex, "Цвет не соотвествует стандарту AARRGGBB, используется ffffffff");
            value = "ffffffff";
          }
        }
        if (value.StartsWith("#"))
          value = value.Substring(1);
        // Channels are read in AABBGGRR order: "#80FF0000" gives Alpha 128, Blue 255, Green 0, Red
        // 0.
        this.Alpha = Convert.ToByte(value.Substring(0, 2), 16);
        this.Blue = Convert.ToByte(value.Substring(2, 2), 16);
        this.Green = Convert.ToByte(value.Substring(4, 2), 16);
        this.Red = Convert.ToByte(value.Substring(6, 2), 16);
      }

      /// <summary>
      /// Two colours are equal when all four channel bytes match; a null argument is never equal.
      /// </summary>
      public bool Equals(ColorStyle.KmlColor other)
      {
        if (other == null || !this.Alpha.Equals(other.Alpha) || (!this.Red.Equals(other.Red) || !this.Green.Equals(other.Green)))
          return false;
        return this.Blue.Equals(other.Blue);
      }

      public string ToHexString()
      {
        // The placeholder indexes put the arguments back in AABBGGRR order with upper-case digits,
        // so the example above round-trips to "80FF0000".
        return string.Format("{0:X2}{3:X2}{2:X2}{1:X2}", (object) this.Alpha, (object) this.Red, (object) this.Green, (object) this.Blue);
      }
    }
  }
}
