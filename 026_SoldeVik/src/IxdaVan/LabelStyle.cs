/*
 * Label styling over the base colour style with one optional scale. The style is converted to and
 * from XML, merged field by field from another style, and compared with a missing scale counted as
 * 1.
 */
using System;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class LabelStyle : ColorStyle, IEquatable<LabelStyle>
    {
        internal const string LabelStyleElement = "LabelStyle";

        private const string ScaleElement = "scale";

        private float? scale;

        public LabelStyle()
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

        protected override string Tag
        {
            get
            {
                return StringLookup.Decrypt("", 58800);
            }
        }

        protected internal override void ReadFromXElement(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));
            }

            base.ReadFromXElement(root);
            // A null result leaves Scale unset, and ToXElement then writes no scale element.
            Scale = root.GetFloatValue(StringLookup.Decrypt("", 63100));
        }

        protected internal override XElement ToXElement()
        {
            var xel = base.ToXElement();
            if (Scale != null)
            {
                xel.Add(new XElement(StringLookup.Decrypt("", 63100), Scale));
            }

            return xel;
        }

        /// <summary>
        /// True when either the colour or the scale is unset; false only when both are set.
        /// </summary>
        internal bool IsEmpty()
        {
            if (Color == null || Scale == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps values already set and copies only null fields from old, which must be non-null.
        /// </summary>
        internal void MergeFrom(LabelStyle old)
        {
            if (Color == null)
            {
                Color = old.Color;
            }

            if (Scale == null)
            {
                Scale = old.Scale;
            }
        }

        public bool Equals(LabelStyle other)
        {
            if (other == null)
            {
                return false;
            }

            // An unset scale is counted as 1, so null against 1.0 is equal but null against 1.5 is
            // not.
            float scale = Scale ?? 1;
            // Fails when exactly one colour is null or both are set and differ; two null colours
            // pass on to the scale check.
            if ((Color == null || !Color.Equals(other.Color)) && (Color != null || other.Color != null))
            {
                return false;
            }

            return scale.Equals(other.Scale ?? 1);
        }
    }
}
