/*
 * Describes the scope of an update through attribute and feature lists, their instances, a dataset
 * text or an other text. ScopeDescriptionType picks which of these ToString shows. The constructor
 * sets the type to other and creates every list and text, so a new instance prints its freshly
 * created Other value.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_ScopeDescription
    {
        public MD_ScopeDescription()
        {
            ScopeDescriptionType = ScopeDescriptionType.other;
            _attributes = new List<GF_AttributeType>();
            _features = new List<GF_FeatureType>();
            _featureInstances = new List<GF_FeatureType>();
            _attributeInstances = new List<GF_AttributeType>();
            _dataset = new NapString();
            _other = new NapString();
        }
        /// <summary>
        /// A public field rather than a property. It selects the branch taken in ToString, and the
        /// constructor starts it at other.
        /// </summary>
        public ScopeDescriptionType ScopeDescriptionType;
        private List<GF_AttributeType> _attributes;
        private List<GF_FeatureType> _features;
        private List<GF_FeatureType> _featureInstances;
        private List<GF_AttributeType> _attributeInstances;
        private NapString _dataset;
        private NapString _other;

        public List<GF_AttributeType> Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }
        public List<GF_FeatureType> Features
        {
            get { return _features; }
            set { _features = value; }
        }
        public List<GF_FeatureType> FeatureInstances
        {
            get { return _featureInstances; }
            set { _featureInstances = value; }
        }
        public List<GF_AttributeType> AttributeInstances
        {
            get { return _attributeInstances; }
            set { _attributeInstances = value; }
        }
        public NapString Dataset
        {
            get { return _dataset; }
            set { _dataset = value; }
        }
        public NapString Other
        {
            get { return _other; }
            set { _other = value; }
        }

        /// <summary>
        /// Only the dataset and other types return stored text. Any other value yields a bracketed
        /// label built from the value's text, so a value X prints as "[Type:X]". Setting the type
        /// to dataset with Dataset converting to "roads" returns "roads".
        /// </summary>
        public override string ToString()
        {
            switch (ScopeDescriptionType)
            {
                case ScopeDescriptionType.dataset:
                    // A null Dataset becomes an empty string, so this branch never returns null. A
                    // non-null value is turned into text through NapString's conversion to string.
                    if (Dataset == null)
                    {
                        return string.Empty;
                    }
                    return Dataset;
                case ScopeDescriptionType.other:
                    // The same null guard as the dataset branch, applied to Other.
                    if (Other == null)
                    {
                        return string.Empty;
                    }
                    return Other;
                default:
                    return "[Type:" + ScopeDescriptionType + "]";
            }
        }
    }
}
