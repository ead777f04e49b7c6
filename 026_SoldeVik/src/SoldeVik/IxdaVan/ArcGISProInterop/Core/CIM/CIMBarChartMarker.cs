/*
 * Holds the settings of a bar-style chart marker, keyed by its DataMember names. The chart parts
 * and 3D settings come from the CIMChartMarker base.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMBarChartMarker")]
    internal class CIMBarChartMarker : CIMChartMarker {
        [DataMember(Name = "axesSymbol")]
        internal CIMLineSymbol AxesSymbol { get; set; }

        /// <summary>
        /// Spacing and width are plain doubles. An absent key leaves 0.
        /// </summary>
        [DataMember(Name = "spacing")]
        internal double Spacing { get; set; }

        [DataMember(Name = "verticalBars")]
        internal bool VerticalBars { get; set; }

        [DataMember(Name = "width")]
        internal double Width { get; set; }
    }
}
