/*
 * Content description that points to feature catalogues. It holds compliance and
 * included-with-dataset flags as NapBoolean, language entries, feature type names and catalogue
 * citations. No constructor is defined, so all three lists are null and must be assigned before
 * items are added.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_FeatureCatalogueDescription (inhoud.md)
    /// </summary>
    [System.Serializable]
    public class MD_FeatureCatalogueDescription : MD_ContentInformation
    {
        private NapBoolean _complianceCode;
        private List<NapString> _language;
        private NapBoolean _includedWithDataset;
        /// <summary>
        /// Feature types are bare strings, unlike the language list beside it, which holds
        /// NapString entries.
        /// </summary>
        private List<string> _featureTypes;
        private List<CI_Citation> _featureCatalogueCitation;

        public NapBoolean ComplianceCode { get { return _complianceCode; } set { _complianceCode = value; } }
        public List<NapString> Language { get { return _language; } set { _language = value; } }
        public NapBoolean IncludedWithDataset { get { return _includedWithDataset; } set { _includedWithDataset = value; } }
        public List<string> FeatureTypes { get { return _featureTypes; } set { _featureTypes = value; } }
        public List<CI_Citation> FeatureCatalogueCitation { get { return _featureCatalogueCitation; } set { _featureCatalogueCitation = value; } }
    }
}
