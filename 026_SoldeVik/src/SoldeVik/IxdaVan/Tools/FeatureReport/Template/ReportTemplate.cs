// Written (in no file): the report template model, read from a template file by XmlSerializer (Report); only the members
// its callers use.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
    /// <summary>A report's page, margins and units, its bands and styles.</summary>
    [Serializable]
    public class ReportTemplate
    {
        [XmlAttribute] public double PageWidth { get; set; }
        [XmlAttribute] public double PageHeight { get; set; }
        [XmlAttribute] public double MarginLeft { get; set; }
        [XmlAttribute] public double MarginTop { get; set; }
        [XmlAttribute] public double MarginRight { get; set; }
        [XmlAttribute] public double MarginBottom { get; set; }
        [XmlAttribute] public UnitType Unit { get; set; }
        [XmlAttribute] public double Left { get; set; }
        [XmlAttribute] public double Top { get; set; }

        public StyleSet Styles { get; set; } = new StyleSet();
        public Section Header { get; set; }
        public Section PageHeader { get; set; }
        public Section Page { get; set; }
        public Section PageFooter { get; set; }
        public Section Footer { get; set; }
    }

    /// <summary>The template's styles, found by name.</summary>
    [Serializable]
    public class StyleSet
    {
        [XmlElement("Font", typeof(Font)), XmlElement("Pen", typeof(Pen)), XmlElement("Brush", typeof(Brush))]
        public List<StyleProperty> StyleProperties { get; set; } = new List<StyleProperty>();

        public StyleProperty Find(string name)
        {
            return StyleProperties.Find(p => p.Name == name);
        }

        /// <summary>Puts the given style in place of the one of its name.</summary>
        public void UpdateProperty(StyleProperty property)
        {
            int index = StyleProperties.FindIndex(p => p.Name == property.Name);
            if (index >= 0)
                StyleProperties[index] = property;
        }
    }

    /// <summary>A named style (font, pen or brush) that template items refer to by name.</summary>
    [Serializable]
    [XmlInclude(typeof(Font)), XmlInclude(typeof(Pen)), XmlInclude(typeof(Brush))]
    public abstract class StyleProperty
    {
        [XmlAttribute] public string Name { get; set; }
    }

    [Serializable]
    public class Font : StyleProperty
    {
        [XmlAttribute] public string FontName { get; set; }
        [XmlAttribute] public double Height { get; set; }
        [XmlAttribute] public bool Bold { get; set; }
        [XmlAttribute] public bool Italic { get; set; }
        [XmlAttribute] public bool Underline { get; set; }
        [XmlAttribute] public bool Strike { get; set; }
        [XmlAttribute] public string Color { get; set; }
        [XmlAttribute] public Alignment Alignment { get; set; }
    }

    [Serializable]
    public class Pen : StyleProperty
    {
        [XmlAttribute] public string Color { get; set; }
        [XmlAttribute] public double Width { get; set; }
        [XmlAttribute] public PenStyle Style { get; set; }
    }

    [Serializable]
    public class Brush : StyleProperty
    {
        [XmlAttribute] public string Color { get; set; }
        [XmlAttribute] public BrushStyle Style { get; set; }
    }

    /// <summary>One item of a template, placed by its rectangle; its styles are named in Styles and found in the set.</summary>
    [Serializable]
    [XmlInclude(typeof(Section)), XmlInclude(typeof(Details)), XmlInclude(typeof(Label)), XmlInclude(typeof(Field)),
     XmlInclude(typeof(Script)), XmlInclude(typeof(Line))]
    public abstract class ItemTemplate
    {
        public Rect Rect { get; set; } = new Rect();
        [XmlAttribute] public double OffsetX { get; set; }
        [XmlAttribute] public double OffsetY { get; set; }
        [XmlAttribute] public bool IsVisible { get; set; } = true;
        /// <summary>Names of the item's styles, separated by spaces.</summary>
        [XmlAttribute] public string Styles { get; set; }

        public double Left => Rect.Left;

        [XmlIgnore] public Font Font { get; set; }
        [XmlIgnore] public Pen Pen { get; set; }
        [XmlIgnore] public Brush Brush { get; set; }

        public void ApplyStyles(StyleSet styles)
        {
            foreach (var name in (Styles ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var style = styles.Find(name);
                if (style is Font) Font = (Font)style;
                else if (style is Pen) Pen = (Pen)style;
                else if (style is Brush) Brush = (Brush)style;
            }
        }
    }

    /// <summary>A band of items; an absolute one is placed where it is given, another below what comes before.</summary>
    [Serializable]
    public class Section : ItemTemplate
    {
        [XmlAttribute] public bool AbsolutePosition { get; set; }

        [XmlElement("Section", typeof(Section)), XmlElement("Details", typeof(Details)), XmlElement("Label", typeof(Label)),
         XmlElement("Field", typeof(Field)), XmlElement("Script", typeof(Script)), XmlElement("Line", typeof(Line))]
        public List<ItemTemplate> Items { get; set; } = new List<ItemTemplate>();

        public double GetHeight()
        {
            return Rect.Height;
        }
    }

    /// <summary>Items repeated once per data object of its type; SplitType 1 breaks the page after each.</summary>
    [Serializable]
    public class Details : Section
    {
        [XmlAttribute] public DetailsType Type { get; set; }
        [XmlAttribute] public int SplitType { get; set; }
    }

    [Serializable]
    public class Label : ItemTemplate
    {
        [XmlAttribute] public string Text { get; set; }
    }

    /// <summary>A label showing a field's value of its data object.</summary>
    [Serializable]
    public class Field : Label
    {
        [XmlAttribute] public string FieldName { get; set; }
    }

    /// <summary>A label whose text has $-names expanded (ScriptEvaluator).</summary>
    [Serializable]
    public class Script : Label
    {
        [XmlAttribute] public string ScriptStr { get; set; }
    }

    [Serializable]
    public class Line : ItemTemplate
    {
        [XmlAttribute] public bool Horizontal { get; set; }
    }

    /// <summary>A rectangle in report units.</summary>
    [Serializable]
    public class Rect
    {
        [XmlAttribute] public double Left { get; set; }
        [XmlAttribute] public double Top { get; set; }
        [XmlAttribute] public double Right { get; set; }
        [XmlAttribute] public double Bottom { get; set; }

        public double Width => Right - Left;
        public double Height => Bottom - Top;
        public double CenterX => (Left + Right) / 2;
        public double CenterY => (Top + Bottom) / 2;

        /// <summary>A copy moved by dx, dy.</summary>
        public Rect Offset(double dx, double dy)
        {
            return new Rect { Left = Left + dx, Top = Top + dy, Right = Right + dx, Bottom = Bottom + dy };
        }
    }
}
