/*
 * Describes a water fill layer: a color, wave strength and waterbody size enums, a
 * waveHasDirection flag and a waveDirection double.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMWaterFill")]
    internal sealed class CIMWaterFill : CIMFill {
        [DataMember(Name = "color")]
        internal CIMColor Color { get; set; }
        [DataMember(Name = "waveStrength")]
        internal WaveStrength WaveStrength { get; set; }
        [DataMember(Name = "waterbodySize")]
        internal WaterbodySize WaterbodySize { get; set; }
        /// <summary>
        /// waveHasDirection and waveDirection are separate keys; nothing here ties one to the
        /// other.
        /// </summary>
        [DataMember(Name = "waveHasDirection")]
        internal bool WaveHasDirection { get; set; }
        [DataMember(Name = "waveDirection")]
        internal double WaveDirection { get; set; }
    }
}
