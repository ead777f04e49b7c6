/*
 * Defines the TIN layer contract: a data connection, a display field, an array of TIN renderers
 * and a symbol-scaling flag added to CIMBaseLayer.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    [Serializable]
    [DataContract(Name = "CIMTinLayer")]
    internal sealed class CIMTinLayer : CIMBaseLayer
    {
        [DataMember(Name = "dataConnection")]
        internal CIMDataConnection DataConnection { get; set; }
        [DataMember(Name = "displayField")]
        internal string DisplayField { get; set; }
        /// <summary>
        /// Holds an array of renderers, unlike the single Renderer property on geo-feature layers.
        /// </summary>
        [DataMember(Name = "renderers")]
        internal CIMTinRenderer[] Renderers { get; set; }
        [DataMember(Name = "scaleSymbols")]
        internal bool ScaleSymbols { get; set; }
    }
}
