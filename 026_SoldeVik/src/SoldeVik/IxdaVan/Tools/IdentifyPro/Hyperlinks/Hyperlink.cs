/*
 * Wraps an ArcObjects IHyperlink so callers work with the program's own HyperlinkType, translating
 * link types through GeoExtensions on every read and write. Setters and Open act directly on the
 * wrapped object, and internal members expose it and its feature id.
 */
using System;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks
{
    public class Hyperlink
    {
        private IHyperlink link;

        public Hyperlink(IHyperlink hyperlink)
        {
            this.link = hyperlink;
        }

        /// <summary>
        /// Builds a fresh native HyperlinkClass, so this wrapper holds a new link rather than one
        /// taken from a layer.
        /// </summary>
        public Hyperlink(String link, HyperlinkType linkType)
        {
            this.link = new ESRI.ArcGIS.Carto.HyperlinkClass()
            {
                Link = link,
                LinkType = global::IxdaVan.GeoExtensions.ToEsriHyperlinkType(linkType)
            };
        }

        public String Link
        {
            get
            {
                return this.link.Link;
            }
            set
            {
                this.link.Link = value;
            }
        }

        public HyperlinkType Type
        {
            get
            {
                return global::IxdaVan.GeoExtensions.ToHyperlinkType(this.link.LinkType);
            }
            set
            {
                this.link.LinkType = global::IxdaVan.GeoExtensions.ToEsriHyperlinkType(value);
            }
        }

        public void Open()
        {
            this.link.Jump();
        }

        /// <summary>
        /// Equality is reference identity of the wrapped native object: two wrappers around one
        /// IHyperlink are equal, two built from the same link text are not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Hyperlink))
                return false;

            var value = ((Hyperlink)obj).link;

            return (this.link == value);
        }

        internal IHyperlink NativeHyperlink
        {
            get
            {
                return this.link;
            }
        }

        internal int NativeFeatureId
        {
            get
            {
                return this.link.FeatureId;
            }
            set
            {
                this.link.FeatureId = value;
            }
        }
    }
}
