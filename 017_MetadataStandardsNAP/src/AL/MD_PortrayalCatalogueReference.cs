/*
 * Defines a portrayal catalogue reference as a list of catalogue citations, plus a second type
 * that wraps many such references as one AbstractData item. Both constructors start their list
 * empty, so entries can be added at once.
 */
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_PortrayalCatalogueReference (inhoud.md)
    /// </summary>
    [System.Serializable]
    public class MD_PortrayalCatalogueReference
    {
        private List<CI_Citation> _portrayalCatalogueCitation;

        public MD_PortrayalCatalogueReference()
        {
            _portrayalCatalogueCitation = new List<CI_Citation>();
        }

        public List<CI_Citation> PortrayalCatalogueCitation { get { return _portrayalCatalogueCitation; } set { _portrayalCatalogueCitation = value; } }
    }

    /// <summary>
    ///  MD_PortrayalCatalogueReference (inhoud.md)
    /// </summary>
    [System.Serializable]
    public class MD_PortrayalCatalogueReferenceList : AbstractData
    {
        /// <summary>
        /// List of MD_PortrayalCatalogueReferences
        /// </summary>
        private List<MD_PortrayalCatalogueReference> _values;

        public List<MD_PortrayalCatalogueReference> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        /// <summary>
        /// Because Values starts empty, an unfilled list reads as zero references rather than null,
        /// unless a caller sets null through the setter.
        /// </summary>
        public MD_PortrayalCatalogueReferenceList()
        {
            _values = new List<MD_PortrayalCatalogueReference>();
        }
    }
}
