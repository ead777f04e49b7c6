/*
 * Declares the data-contract shapes for an annotation layer and its label-placement priority
 * tables. DataContract serialization reads and writes these objects under the camelCase keys given
 * in each DataMember attribute. CIMAnnotationLayer extends the shared feature-layer contract with
 * its own drawing and symbol-substitution settings. It holds its sub-layers as
 * CIMAnnotationSubLayer objects, which take every member from CIMSubLayerBase.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// Holds fifteen integers laid out as three rows (above, center, below) by five positions
    /// (before, start, along, end, after). The serialized key comes from each DataMember Name, so a
    /// C# property can be renamed freely, but changing a Name string changes the format that is
    /// read and written.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMStandardLineLabelPriorities")]
    internal sealed class CIMStandardLineLabelPriorities
    {
        [DataMember(Name = "aboveBefore")]
        internal int AboveBefore { get; set; }
        [DataMember(Name = "aboveStart")]
        internal int AboveStart { get; set; }
        [DataMember(Name = "aboveAlong")]
        internal int AboveAlong { get; set; }
        [DataMember(Name = "aboveEnd")]
        internal int AboveEnd { get; set; }
        [DataMember(Name = "aboveAfter")]
        internal int AboveAfter { get; set; }
        [DataMember(Name = "centerBefore")]
        internal int CenterBefore { get; set; }
        [DataMember(Name = "centerStart")]
        internal int CenterStart { get; set; }
        [DataMember(Name = "centerAlong")]
        internal int CenterAlong { get; set; }
        [DataMember(Name = "centerEnd")]
        internal int CenterEnd { get; set; }
        [DataMember(Name = "centerAfter")]
        internal int CenterAfter { get; set; }
        [DataMember(Name = "belowBefore")]
        internal int BelowBefore { get; set; }
        [DataMember(Name = "belowStart")]
        internal int BelowStart { get; set; }
        [DataMember(Name = "belowAlong")]
        internal int BelowAlong { get; set; }
        [DataMember(Name = "belowEnd")]
        internal int BelowEnd { get; set; }
        [DataMember(Name = "belowAfter")]
        internal int BelowAfter { get; set; }
    }
    /// <summary>
    /// Holds eight integers, which form a three-by-three grid of above, center and below against
    /// left, center and right with the center cell left out.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMStandardPointPlacementPriorities")]
    internal sealed class CIMStandardPointPlacementPriorities
    {
        [DataMember(Name = "aboveLeft")]
        internal int AboveLeft { get; set; }
        [DataMember(Name = "aboveCenter")]
        internal int AboveCenter { get; set; }
        [DataMember(Name = "aboveRight")]
        internal int AboveRight { get; set; }
        [DataMember(Name = "centerLeft")]
        internal int CenterLeft { get; set; }
        [DataMember(Name = "centerRight")]
        internal int CenterRight { get; set; }
        [DataMember(Name = "belowLeft")]
        internal int BelowLeft { get; set; }
        [DataMember(Name = "belowCenter")]
        internal int BelowCenter { get; set; }
        [DataMember(Name = "belowRight")]
        internal int BelowRight { get; set; }
    }
    /// <summary>
    /// Registered as a known type on both CIMBaseLayer and CIMBasicFeatureLayer, so a value
    /// declared as either base type still deserializes as an annotation layer.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMAnnotationLayer")]
    internal sealed class CIMAnnotationLayer : CIMBasicFeatureLayer
    {
        [DataMember(Name = "drawUnplacedAnnotation")]
        internal bool DrawUnplacedAnnotation { get; set; }
        [DataMember(Name = "unplacedAnnotationColor")]
        internal CIMColor UnplacedAnnotationColor { get; set; }
        [DataMember(Name = "barrierWeight")]
        internal BarrierWeight BarrierWeight { get; set; }
        /// <summary>
        /// The wire key is "massColorSubstitute" while the property is MassColor; lookups in
        /// serialized data must use the key.
        /// </summary>
        [DataMember(Name = "massColorSubstitute")]
        internal CIMColor MassColor { get; set; }
        [DataMember(Name = "inlineColor")]
        internal CIMColor InlineColor { get; set; }
        /// <summary>
        /// Holds id, name and symbol entries; this property and SymbolSubstitutionType are kept and
        /// serialized as separate members.
        /// </summary>
        [DataMember(Name = "substitutionSymbolCollection")]
        internal CIMSymbolIdentifier[] SubstitutionSymbolCollection { get; set; }
        [DataMember(Name = "symbolSubstitutionType")]
        internal SymbolSubstitutionType SymbolSubstitutionType { get; set; }
        [DataMember(Name = "drawGeometry")]
        internal bool DrawGeometry { get; set; }
        [DataMember(Name = "drawGeometryLineSymbol")]
        internal CIMSymbolReference DrawGeometryLineSymbol { get; set; }
        [DataMember(Name = "drawGeometryPointSymbol")]
        internal CIMSymbolReference DrawGeometryPointSymbol { get; set; }
        /// <summary>
        /// Typed more narrowly than CIMServiceLayer.SubLayers, whose elements are CIMSubLayerBase;
        /// this array only accepts annotation sub-layers.
        /// </summary>
        [DataMember(Name = "subLayers")]
        internal CIMAnnotationSubLayer[] SubLayers { get; set; }
    }
    [Serializable]
    [DataContract(Name = "CIMSymbolIdentifier")]
    internal sealed class CIMSymbolIdentifier
    {
        [DataMember(Name = "iD")]
        internal int ID { get; set; }
        [DataMember(Name = "name")]
        internal string Name { get; set; }
        [DataMember(Name = "symbol")]
        internal CIMSymbol Symbol { get; set; }
    }
    /// <summary>
    /// Adds no members, so its contract is exactly the CIMSubLayerBase fields; CIMSubLayerBase
    /// lists it as a known type so it can stand in where the base is declared.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMAnnotationSubLayer")]
    internal sealed class CIMAnnotationSubLayer : CIMSubLayerBase
    {
    }
}
