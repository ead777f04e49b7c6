/*
 * Icon styling on top of the base colour style: an optional scale, heading and nested Icon are
 * read from XML and written back, and unset values are left out on write. MergeFrom fills unset
 * fields from another style. IsEmpty reports whether any field is still unset. Equals compares
 * styles, treating a missing scale as 1 and a missing heading as 0.
 */
using System;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class IconStyle : ColorStyle, IEquatable<IconStyle>
    {
        internal const string IconStyleElement = "IconStyle";

        private const string ScaleElement = "scale";

        private const string HeadingElement = "heading";

        /// <summary>
        /// Null means not given; the nullable type lets ToXElement omit it and lets MergeFrom tell
        /// it apart from an explicit value.
        /// </summary>
        private float? scale;

        private float? heading;

        private Icon icon;

        public IconStyle()
        {
        }

        internal float? Scale
        {
            get
            {
                return scale;
            }

            set
            {
                scale = value;
            }
        }

        internal float? Heading
        {
            get
            {
                return heading;
            }

            set
            {
                heading = value;
            }
        }

        internal Icon Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        protected override string Tag
        {
            get
            {
                return StringLookup.Decrypt("", 61202);
            }
        }

        protected internal override void ReadFromXElement(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));
            }

            base.ReadFromXElement(root);
            Scale = root.GetFloatValue(StringLookup.Decrypt("", 63100));
            Heading = root.GetFloatValue(StringLookup.Decrypt("", 59624));
            // The child is located by the same lookup key Icon uses for its Tag.
            Icon = XmlExtensions.GetXMLModelFromXElement<Icon>(root, StringLookup.Decrypt("", 63348));
        }

        protected internal override XElement ToXElement()
        {
            var xel = base.ToXElement();
            var scale = Scale;
            if (scale != null)
            {
                xel.Add(new XElement(StringLookup.Decrypt("", 63100), Scale));
            }

            var headingValue = Heading;
            if (headingValue != null)
            {
                xel.Add(new XElement(StringLookup.Decrypt("", 59624), Heading));
            }

            if (Icon != null)
            {
                xel.Add(Icon.ToXElement());
            }

            return xel;
        }

        /// <summary>
        /// True as soon as any one of colour, scale, heading or icon is unset, so a partly filled
        /// style counts as empty; false only when all four are set.
        /// </summary>
        internal bool IsEmpty()
        {
            if (Color == null
                || Scale == null
                || Heading == null
                || Icon == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only null fields take old's values, so values already set win. Example: Scale 2 with
        /// Heading null, merged from Scale 1 and Heading 90, gives Scale 2 and Heading 90. old must
        /// be non-null because its members are read unchecked, and its Icon reference is shared
        /// rather than copied.
        /// </summary>
        internal void MergeFrom(IconStyle old)
        {
            if (Color == null)
            {
                Color = old.Color;
            }

            if (Scale == null)
            {
                Scale = old.Scale;
            }

            if (Heading == null)
            {
                Heading = old.Heading;
            }

            if (Icon == null)
            {
                Icon = old.Icon;
            }
        }

        public bool Equals(IconStyle other)
        {
            if (other == null)
            {
                return false;
            }

            // These defaults make an unset scale equal to an explicit 1 and an unset heading equal
            // to an explicit 0, so Scale null against Scale 1.0 compares equal.
            float scale = Scale ?? 1;
            float headingValue = Heading ?? 0;
            // The colour part fails when exactly one colour is null or when both are set and
            // differ; two null colours pass.
            if ((Color == null || !Color.Equals(other.Color))
                && (Color != null || other.Color != null)
                || !scale.Equals(other.Scale ?? 1)
                || !headingValue.Equals(other.Heading ?? 0))
            {
                return false;
            }

            // Icons compare by Href; both null counts as equal, only one null does not.
            if (Icon != null)
            {
                if (!Icon.Equals(other.Icon))
                {
                    return false;
                }
            }
            else
            {
                if (Icon == null)
                {
                    if (other.Icon != null)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
