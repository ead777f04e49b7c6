/*
 * Defines the shared base for chart markers and the parts they draw. Each CIMChartPart pairs a
 * value with a polygon symbol, and a chart marker carries an array of these parts plus its 3D
 * settings.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    /// <summary>
    /// The KnownType entries let the serializer map the bar, pie and stacked bar contract names
    /// back to their subclasses when a member is typed as this base.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMChartMarker")]
    [KnownType(typeof(CIMBarChartMarker))]
    [KnownType(typeof(CIMPieChartMarker))]
    [KnownType(typeof(CIMStackedBarChartMarker))]
    internal class CIMChartMarker : CIMMarker {
        [DataMember(Name = "display3D")]
        internal bool Display3D { get; set; }

        /// <summary>
        /// Array order is kept through serialization. The array is null when the key is absent.
        /// </summary>
        [DataMember(Name = "parts")]
        internal CIMChartPart[] Parts { get; set; }

        [DataMember(Name = "thickness3D")]
        internal double Thickness3D { get; set; }

        [DataMember(Name = "tilt3D")]
        internal double Tilt3D { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMChartPart")]
    internal sealed class CIMChartPart {
        [DataMember(Name = "value")]
        internal double Value { get; set; }
        [DataMember(Name = "polygonSymbol")]
        internal CIMPolygonSymbol Symbol { get; set; }
    }
}
