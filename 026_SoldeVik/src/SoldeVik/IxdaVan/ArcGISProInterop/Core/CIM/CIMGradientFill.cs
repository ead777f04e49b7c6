/*
 * Holds a gradient fill layer: a color ramp plus method, size, size units, type, interval and
 * angle. It is serialized as the CIMGradientFill contract under the CIMFill base.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMGradientFill")]
    internal sealed class CIMGradientFill : CIMFill {
        /// <summary>
        /// A nested ramp object that stays null when colorRamp is absent.
        /// </summary>
        [DataMember(Name = "colorRamp")]
        internal CIMColorRamp ColorRamp { get; set; }
        [DataMember(Name = "gradientMethod")]
        internal GradientFillMethod GradientMethod { get; set; }
        [DataMember(Name = "gradientSize")]
        internal double GradientSize { get; set; }
        [DataMember(Name = "gradientSizeUnits")]
        internal SymbolUnits GradientSizeUnits { get; set; }
        [DataMember(Name = "gradientType")]
        internal GradientStrokeType GradientType { get; set; }
        [DataMember(Name = "interval")]
        internal int Interval { get; set; }
        [DataMember(Name = "angle")]
        internal double Angle { get; set; }
    }
}
