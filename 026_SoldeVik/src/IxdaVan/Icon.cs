/*
 * Holds an icon's link and converts it to and from XML. The base class handles the shared element
 * content, and this class adds one child carrying Href. That child is read and written under the
 * same lookup key, so a written element reads back the same link.
 */
using System;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class Icon : KmlElement, IEquatable<Icon>
    {
        internal const string IconElement = "Icon";

        private const string HrefElement = "href";

        private string href;

        public Icon()
        {
        }

        /// <summary>
        /// Passes the string to the base constructor only; Href itself is not assigned here and
        /// stays null.
        /// </summary>
        internal Icon(string href) : base(href)
        {
        }

        internal string Href
        {
            get
            {
                return href;
            }

            set
            {
                href = value;
            }
        }

        protected override string Tag
        {
            get
            {
                return StringLookup.Decrypt("", 63348);
            }
        }

        protected internal override void ReadFromXElement(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));
            }

            base.ReadFromXElement(root);
            Href = root.GetStringValue(StringLookup.Decrypt("", 63088));
        }

        protected internal override XElement ToXElement()
        {
            var xel = base.ToXElement();
            xel.Add(new XElement(StringLookup.Decrypt("", 63088), Href));
            return xel;
        }

        /// <summary>
        /// Icons are equal when their Href strings match ordinally, with two null links counting as
        /// equal; a null other is never equal.
        /// </summary>
        public bool Equals(Icon other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(Href, other.Href);
        }
    }
}
