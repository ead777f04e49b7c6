/*
 * Defines the HTML popup settings that CIMBasicFeatureLayer holds in HtmlPopupFormat.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    [Serializable]
    [DataContract(Name = "CIMHtmlPopupFormat")]
    internal sealed class CIMHtmlPopupFormat
    {
        /// <summary>
        /// Every member here is a string, bool or enum, so this contract needs no known types to
        /// round-trip.
        /// </summary>
        [DataMember(Name = "htmlRedirectField")]
        internal string HtmlRedirectField { get; set; }
        [DataMember(Name = "htmlRedirectFieldPrefix")]
        internal string HtmlRedirectFieldPrefix { get; set; }
        [DataMember(Name = "htmlRedirectFieldSuffix")]
        internal string HtmlRedirectFieldSuffix { get; set; }
        [DataMember(Name = "htmlXSLStyleSheet")]
        internal string HtmlXSLStyleSheet { get; set; }
        [DataMember(Name = "htmlHideFieldNameColumn")]
        internal bool HtmlHideFieldNameColumn { get; set; }
        [DataMember(Name = "htmlUseCodedDomainValues")]
        internal bool HtmlUseCodedDomainValues { get; set; }
        [DataMember(Name = "htmlPresentationStyle")]
        internal HtmlPopupStyle HtmlPresentationStyle { get; set; }
    }
}
