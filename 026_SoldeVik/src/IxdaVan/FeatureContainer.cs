/*
 * Base for KML features that hold other features. ReadFromXElement first lets the base class read
 * its own fields, then parses into Children each child whose tag is a known feature tag or a
 * collected schema name. It then downloads every network-link target, parses it as a separate KML
 * document and appends that document's features to the same list. ToXElement appends each child's
 * own element after the base output. Callers using IKmlContainer see Children as Features and Name
 * as Title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Executors.Kml;

namespace IxdaVan
{
    internal abstract class FeatureContainer : KmlFeature, IKmlContainer
    {
        #region Constructors

        protected FeatureContainer()
        {
            this.Children = new List<KmlFeature>();
        }

        internal FeatureContainer(KmlFeature feature)
            : base(feature)
        {
            this.Children = new List<KmlFeature>();
        }

        #endregion

        #region Properties

        private List<KmlFeature> children;

        public List<KmlFeature> Children
        {
            get { return children; }
            set { children = value; }
        }

        List<KmlFeature> IKmlContainer.Features => Children;

        string IKmlContainer.Title => Name;

        #endregion

        #region KmlObject

        protected internal override void ReadFromXElement(XElement element)
        {
            base.ReadFromXElement(element);

            if ((!element.HasElements))
                return;

            // Schema names are merged with the fixed feature tags so that elements named after a
            // custom schema are treated as features too; Union removes duplicate names.
            var allNames = KmlFeature.CollectSchemas(this).Select(schema => schema.Name);
            var unifiedNames = KmlFeature.FeatureTags.Union(allNames).ToList();
            var subElements = XmlExtensions.WhereElementAmong(element, unifiedNames).ToList();

            //First add all sub elements from xml elements
            foreach (var subElement in subElements)
            {
                var subFeature = KmlFeature.ParseFeature(subElement, this);
                // Children that ParseFeature cannot turn into a feature are ignored.
                if (subFeature == null) continue;
                this.Children.Add(subFeature);
            }

            //Process network link
            var networkLinkElements = XmlExtensions.WhereElementNamed(element, StringLookup.Decrypt("", 57594)).ToList();
            foreach (var networkLinkElement in networkLinkElements)
            {
                NetworkLink networkLink = new NetworkLink();
                networkLink.ReadFromXElement(networkLinkElement);

                // element.BaseUri must be an absolute URI, which LoadOptions.SetBaseUri provides.
                // The download goes into the directory of that local path.
                Uri uri = new Uri(element.BaseUri);
                string localKmlFileAddress = uri.AbsolutePath;
                using (TemporaryDownload link = new TemporaryDownload(networkLink.Link.Href, System.IO.Path.GetDirectoryName(localKmlFileAddress)))
                {
                    // A continue inside the using block still disposes the temporary download.
                    if (string.IsNullOrEmpty(link.FilePath))
                        continue;
                    try
                    {
                        using (INamedDescribed source = ImportSourceFactory.CreateSource(link.FilePath))
                        {
                            // SetBaseUri lets network links inside the downloaded document find
                            // their own download directory in turn.
                            XDocument xDocument = XDocument.Load(source.DisplayName, LoadOptions.SetBaseUri);
                            KmlDocument2 document = new KmlDocument2();
                            document.FromElement(xDocument);
                            // add ovelay to features
                            Children.AddRange(document.Features2);
                        }
                    }
                    catch (WebException webEx)
                    {
                        // Network errors are logged and rethrown, which ends the whole read. Any
                        // other failure is only logged, and the next link is tried.
                        Logger.Error(webEx);
                        throw;
                    }
                    catch (Exception exp)
                    {
                        // Don't throw as many peole won't have access to the internet and an exception will stop the loading of the xml
                        Logger.Error(exp);
                    }
                }
            }
        }

        protected internal override XElement ToXElement()
        {
            XElement element = base.ToXElement();
            foreach (KmlFeature feature in Children)
            {
                element.Add(feature.ToXElement());
            }
            return element;
        }

        #endregion
    }
}
