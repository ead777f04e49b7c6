using System;
using System.ComponentModel;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// The part of a dataset that a scope description refers to
    /// </summary>
    [Serializable()]
    public enum ScopeDescriptionType
    {
        /// <summary>
        /// Values run from zero to five without gaps; the Description text is the label shown,
        /// while the member name stays the stored value.
        /// </summary>
        [Description("Attributes")]
        attributes = 0,
        [Description("Features")]
        features = 1,
        [Description("Feature instances")]
        featureInstances = 2,
        [Description("Attribute instances")]
        attributeInstances = 3,
        [Description("Dataset")]
        dataset = 4,
        [Description("Other")]
        other = 5,
    }
}
