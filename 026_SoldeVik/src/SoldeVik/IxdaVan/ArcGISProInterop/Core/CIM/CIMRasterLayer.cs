/*
 * Defines the raster layer contract, which adds one data connection to CIMBaseLayer.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    [Serializable]
    [DataContract(Name = "CIMRasterLayer")]
    internal sealed class CIMRasterLayer : CIMBaseLayer
    {
        [DataMember(Name = "dataConnection")]
        internal CIMDataConnection DataConnection { get; set; }
    }
}
