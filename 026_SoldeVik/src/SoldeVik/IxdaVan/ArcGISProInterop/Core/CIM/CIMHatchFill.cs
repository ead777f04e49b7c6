/*
 * Describes a hatch fill layer built from a line symbol with rotation, separation and an X/Y
 * offset. It also derives a single offset length from that pair.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMHatchFill")]
    internal sealed class CIMHatchFill : CIMFill {
        [DataMember(Name = "lineSymbol")]
        internal CIMLineSymbol LineSymbol { get; set; }
        [DataMember(Name = "rotation")]
        internal double Rotation { get; set; }
        [DataMember(Name = "separation")]
        internal double Separation { get; set; }

        [DataMember(Name = "offsetX")]
        internal double OffsetX { get; set; }
        [DataMember(Name = "offsetY")]
        internal double OffsetY { get; set; }

        /// <summary>
        /// Computed on each read as the length of the (OffsetX, OffsetY) vector and kept out of
        /// serialization. For example, 3 and 4 give 5.
        /// </summary>
        [IgnoreDataMember]
        internal double Offset => Math.Sqrt(Math.Pow(OffsetX,2.0) + Math.Pow(OffsetY, 2.0));
    }
}
