/*
 * Adds a drawing direction flag and an outline line symbol to the chart marker base, whose parts
 * supply the values and fill symbols.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMPieChartMarker")]
    internal class CIMPieChartMarker : CIMChartMarker {
        [DataMember(Name = "clockwise")]
        internal bool Clockwise { get; set; }

        [DataMember(Name = "outlineSymbol")]
        internal CIMLineSymbol OutlineSymbol { get; set; }

    }
}
