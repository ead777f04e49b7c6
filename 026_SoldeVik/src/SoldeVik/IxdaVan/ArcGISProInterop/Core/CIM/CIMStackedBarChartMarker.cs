/*
 * Adds stacked-bar settings to the chart marker base: a fixed-length flag, an outline symbol, a
 * vertical flag and a width.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMStackedBarChartMarker")]
    internal class CIMStackedBarChartMarker : CIMChartMarker {
        [DataMember(Name = "fixedLength")]
        internal bool FixedLength { get; set; }

        [DataMember(Name = "outlineSymbol")]
        internal CIMLineSymbol OutlineSymbol { get; set; }

        /// <summary>
        /// Keyed verticalBar in the singular, unlike verticalBars on the bar chart marker.
        /// </summary>
        [DataMember(Name = "verticalBar")]
        internal bool VerticalBar { get; set; }

        [DataMember(Name = "width")]
        internal double Width { get; set; }

    }
}
