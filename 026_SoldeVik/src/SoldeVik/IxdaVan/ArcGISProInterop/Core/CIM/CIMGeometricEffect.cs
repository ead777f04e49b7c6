/*
 * Models geometric effects as a base contract with a primitiveName and two subclasses, one for
 * dash patterns and one for offsets. The KnownType list on the base is what lets a member typed as
 * CIMGeometricEffect carry either subclass through serialization.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMGeometricEffectDashes))]
    [KnownType(typeof(CIMGeometricEffectOffset))]
    internal class CIMGeometricEffect {
        /// <summary>
        /// Both subclasses inherit this member, so it appears in each of their serialized forms.
        /// </summary>
        [DataMember(Name = "primitiveName")]
        internal string PrimitiveName { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMGeometricEffectDashes")]
    internal sealed class CIMGeometricEffectDashes : CIMGeometricEffect {
        [DataMember(Name = "customEndingOffset")]
        internal double CustomEndingOffset { get; set; }
        /// <summary>
        /// Serialized as an array of numbers in stored order. It is null when the key is absent and
        /// empty when the array has no items.
        /// </summary>
        [DataMember(Name = "dashTemplate")]
        internal double[] DashTemplate { get; set; }
        [DataMember(Name = "lineDashEnding")]
        internal LineDashEnding LineDashEnding { get; set; }
        [DataMember(Name = "offsetAlongLine")]
        internal double OffsetAlongLine { get; set; }
        /// <summary>
        /// Uses the same LineDashEnding enum type as lineDashEnding, but under its own key.
        /// </summary>
        [DataMember(Name = "controlPointEnding")]
        internal LineDashEnding ControlPointEnding { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMGeometricEffectOffset")]
    internal sealed class CIMGeometricEffectOffset : CIMGeometricEffect {
        [DataMember(Name = "method")]
        internal GeometricEffectOffsetMethod Method { get; set; }
        [DataMember(Name = "offset")]
        internal double Offset { get; set; }
        [DataMember(Name = "option")]
        internal GeometricEffectOffsetOption Option { get; set; }
    }
}
