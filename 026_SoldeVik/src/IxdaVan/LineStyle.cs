using System;
using System.Globalization;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    /// Represents a Google KML Line Style.
    /// </summary>
    internal class LineStyle : ColorStyle, IEquatable<LineStyle>
    {
        internal const string ElementName = "LineStyle";
        private const string WidthLocal = "width";

        private float? width;

        /// <summary>
        /// <para>width</para>
        /// <para>Line width in pixels.</para>
        /// </summary>
        internal float? Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        protected override string Tag
        {
            get { return ElementName; }
        }

        /// <summary>
        /// Reads the <see cref="LineStyle" />, <see cref="LineStyle" />.
        /// </summary>
        /// <param name="element">The <see cref="XElement" /> being read.</param>
        /// <seealso cref="XElement" />
        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            base.ReadFromXElement(element);

            Width = element.GetFloatValue(WidthLocal);
        }

        /// <summary>
        /// Writes the <see cref="LineStyle" />.
        /// </summary>
        /// <returns>
        /// The <see cref="XElement" />.
        /// </returns>
        /// <seealso cref="XElement" />
        protected internal override XElement ToXElement()
        {
            var element = base.ToXElement();

            var width = Width.HasValue ? Width.Value : 1f;

            element.Add(new XElement(WidthLocal, width.ToString(CultureInfo.InvariantCulture)));

            return element;
        }

        internal bool IsDefault()
        {
            return Color == null || !Width.HasValue;
        }

        internal void CopyFrom(LineStyle copyStyle)
        {
            Color = Color ?? copyStyle.Color;
            Width = Width ?? copyStyle.Width;
        }

        public bool Equals(LineStyle other)
        {
            if (null == other) return false;
            var theWidth = Width.HasValue ? Width.Value : 1f;
            return theWidth.Equals(other.Width.HasValue ? other.Width.Value : 1f) &&
                   ((Color == null && other.Color == null) || Color != null && Color.Equals(other.Color));
        }
    }
}
