/*
 * Represents a KML balloon style that is read from and written back to an XElement.
 * ReadFromXElement and ToXElement first delegate to the KmlElement base. They then handle the
 * background colour, text colour, balloon text and display mode child elements. Colours go through
 * ColorStyle.KmlColor hex parsing and formatting, and the display mode is mapped to and from its
 * XML text through the DisplayModeNames table.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxdaVan
{
    class BalloonStyle : KmlElement
    {
        internal const string ElementName = "BalloonStyle";
        private const string BgColorTag = "bgColor";
        private const string TextColorTag = "textColor";
        private const string TextTag = "text";
        private const string DisplayModeTag = "displayMode";
        internal const string DefaultColor = "ffffffff";
        internal const string BlackColor = "ff000000";
        internal const DisplayMode2 DefaultDisplayMode = DisplayMode2.Default;

        /// <summary>
        /// Two-way map between a display mode and its XML text: reading searches it by value and
        /// writing indexes it by key, so every DisplayMode2 member needs an entry here or
        /// ToXElement throws.
        /// </summary>
        private static readonly Dictionary<DisplayMode2, string> DisplayModeNames = new Dictionary<DisplayMode2, string>()
        {
            { DisplayMode2.Default, StringLookup.Decrypt("", 61310) },
            { DisplayMode2.Hide, StringLookup.Decrypt("", 62498) },
        };

        #region .ctor

        public BalloonStyle() { }

        #endregion

        #region Properties

        /// <summary>
        /// Цвет фона в формате AABBGGRR.
        /// </summary>
        internal ColorStyle.KmlColor BgColor { get; set; }

        /// <summary>
        /// Цвет текста в формате AABBGGRR.
        /// </summary>
        internal ColorStyle.KmlColor TextColor { get; set; }

        /// <summary>
        /// Текст для отображения.
        /// </summary>
        internal string Text { get; set; }

        /// <summary>
        /// Режим отображения.
        /// </summary>
        internal DisplayMode2 DisplayMode { get; set; } = DisplayMode2.Default;

        protected override string Tag => "BalloonStyle";

        #endregion

        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
                throw new System.ArgumentNullException(string.Concat((object)nameof(element), (object)" == null"));
            base.ReadFromXElement(element);
            string str1 = XmlExtensions.GetStringValue(element, "bgColor");
            // An absent or empty colour leaves BgColor at its current value (null on a new
            // object), which later keeps ToXElement from writing the bgColor element.
            if (!string.IsNullOrEmpty(str1))
            {
                BgColor = new ColorStyle.KmlColor();
                BgColor.ParseHex(str1);
            }
            string str2 = XmlExtensions.GetStringValue(element, "textColor");
            if (!string.IsNullOrEmpty(str2))
            {
                TextColor = new ColorStyle.KmlColor();
                TextColor.ParseHex(str2);
            }
            Text = XmlExtensions.GetStringValue(element, "text");
            string displayMode = XmlExtensions.GetStringValue(element, "displayMode");
            // Default is passed to FindKeyByValue as the result to use when the element's text
            // matches no entry in DisplayModeNames.
            DisplayMode = XmlExtensions.FindKeyByValue(DisplayModeNames, displayMode, DisplayMode2.Default);
        }
    protected internal override XElement ToXElement()
    {
      XElement xelement1 = base.ToXElement();
      if (BgColor != null)
        xelement1.Add((object) new XElement((XName) "bgColor", (object) BgColor.ToHexString()));
      if (TextColor != null)
        xelement1.Add((object) new XElement((XName) "textColor", (object) TextColor.ToHexString()));
      // Text is always written, wrapped in CDATA so markup inside the balloon text is kept as
      // literal content rather than parsed as child elements.
      xelement1.Add((object) new XElement((XName) "text", (object) new XCData(Text)));
      string displayMode = BalloonStyle.DisplayModeNames[DisplayMode];
      xelement1.Add((object) new XElement((XName) "displayMode", (object) displayMode));
      return xelement1;
    }
  internal enum DisplayMode2
  {
    Default,
    Hide,
  }
  }
}
