/*
 * Extends the editing-template contract with default values, required and hidden field lists and
 * relationships, and registers two known subtypes.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// The two known types let data declared as this class resolve to the feature or multipatch
    /// template subclasses.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMFeatureTemplate))]
    [KnownType(typeof(CIMMultipatchFeatureTemplate))]
    internal class CIMBasicFeatureTemplate : CIMEditingTemplate
    {
        [DataMember(Name = "defaultValues")]
        internal PropertySet DefaultValues { get; set; }
        [DataMember(Name = "requiredFields")]
        internal string[] RequiredFields { get; set; }
        [DataMember(Name = "hiddenFields")]
        internal string[] HiddenFields { get; set; }
        [DataMember(Name = "relationships")]
        internal CIMEditingTemplateRelationship[] Relationships { get; set; }
    }
}
