/*
 * Defines the geo-feature layer contract and the concrete CIMFeatureLayer built on it.
 * CIMGeoFeatureLayerBase adds rendering, labelling, masking, snapping and track or
 * previous-observation settings to CIMBasicFeatureLayer. CIMFeatureLayer adds nothing, so it is an
 * instantiable, named form of that abstract base. The small contracts at the end are element types
 * for its arrays and properties.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// Sealed and adds no members; it is the only concrete subclass of CIMGeoFeatureLayerBase among
    /// these files.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMFeatureLayer")]
    internal sealed class CIMFeatureLayer : CIMGeoFeatureLayerBase
    {
    }

    /// <summary>
    /// Abstract, so deserialization needs a concrete known type; this one and CIMBaseLayer both
    /// list CIMFeatureLayer.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMFeatureLayer))]
    internal abstract class CIMGeoFeatureLayerBase : CIMBasicFeatureLayer
    {
        [DataMember(Name = "scaleSymbols")]
        internal bool ScaleSymbols { get; set; }
        [DataMember(Name = "exclusionSet")]
        internal long[] ExclusionSet { get; set; }
        /// <summary>
        /// The property LabelVisible maps to the key "labelVisibility".
        /// </summary>
        [DataMember(Name = "labelVisibility")]
        internal bool LabelVisible { get; set; }
        [DataMember(Name = "labelClasses")]
        internal CIMLabelClass[] LabelClasses { get; set; }
        [DataMember(Name = "renderer")]
        internal CIMRenderer Renderer { get; set; }
        [DataMember(Name = "actions")]
        internal CIMLayerAction[] Actions { get; set; }
        [DataMember(Name = "featureMasks")]
        internal CIMDataConnection[] FeatureMasks { get; set; }
        [DataMember(Name = "maskedSymbolLayers")]
        internal CIMSymbolLayerMasking[] MaskedSymbolLayers { get; set; }
        [DataMember(Name = "snappable")]
        internal bool Snappable { get; set; }
        [DataMember(Name = "symbolLayerDrawing")]
        internal CIMSymbolLayerDrawing SymbolLayerDrawing { get; set; }
        /// <summary>
        /// TrackLinesRenderer and PreviousObservationsRenderer are CIMRenderer slots separate from
        /// Renderer, with their own show flags and a count.
        /// </summary>
        [DataMember(Name= "trackLinesRenderer")]
        internal CIMRenderer TrackLinesRenderer { get; set; }
        [DataMember(Name = "previousObservationsRenderer")]
        internal CIMRenderer PreviousObservationsRenderer { get; set; }
        [DataMember(Name = "previousObservationsCount")]
        internal int PreviousObservationsCount { get; set; }
        [DataMember(Name = "useRealWorldSymbolSizes")]
        internal bool UseRealWorldSymbolSizes { get; set; }
        [DataMember(Name = "showPreviousObservations")]
        internal bool ShowPreviousObservations { get; set; }
        [DataMember(Name = "featureReduction")]
        internal CIMFeatureReduction FeatureReduction { get; set; }
        [DataMember(Name = "showTracks")]
        internal bool ShowTracks { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMLayerAction")]
    internal sealed class CIMLayerAction
    {
        /// <summary>
        /// Has no DataMember, and a DataContract class serializes only marked members, so Name is
        /// neither written nor read.
        /// </summary>
        internal string Name { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMSymbolLayerMasking")]
    internal sealed class CIMSymbolLayerMasking
    {
    }

    [Serializable]
    [DataContract(Name = "CIMSymbolLayerDrawing")]
    internal sealed class CIMSymbolLayerDrawing
    {
    }

    /// <summary>
    /// Not sealed and has no KnownType, so only this empty type is resolved for FeatureReduction.
    /// </summary>
    [Serializable]
    [DataContract]
    internal class CIMFeatureReduction
    {
    }
}
