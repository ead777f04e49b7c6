/*
 * Defines the root layer contract that every layer type in these files derives from, along with
 * the small contracts it holds for elevation, templates, popups, charts and string key/value
 * pairs. Each property becomes a member under its DataMember key when serialized. On
 * deserialization, a key missing from the input leaves the property at its default value: 0 for
 * numbers, false for bools and null for references. Subclasses are resolved polymorphically only
 * through the KnownType list on CIMBaseLayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// The DataContract has no Name, so the contract name is the class name. Any derived layer that
    /// can appear where CIMBaseLayer is declared must be added to this KnownType list, or
    /// deserialization rejects it as an unexpected type; the list includes the abstract
    /// CIMGeoFeatureLayerBase.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMBasicFeatureLayer))]
    [KnownType(typeof(CIMGeoFeatureLayerBase))]
    [KnownType(typeof(CIMFeatureLayer))]
    [KnownType(typeof(CIMAnnotationLayer))]
    [KnownType(typeof(CIMGroupLayer))]
    [KnownType(typeof(CIMRasterLayer))]
    [KnownType(typeof(CIMServiceLayer))]
    [KnownType(typeof(CIMTiledServiceLayer))]
    [KnownType(typeof(CIMTinLayer))]
    internal class CIMBaseLayer : CIMDefinition
    {
        [DataMember(Name = "attribution")]
        internal string Attribution { get; set; }
        [DataMember(Name = "description")]
        internal string Description { get; set; }
        [DataMember(Name = "layerElevation")]
        internal CIMLayerElevationSurface LayerElevation { get; set; }
        [DataMember(Name = "expanded")]
        internal bool Expanded { get; set; }
        [DataMember(Name = "layer3DProperties")]
        internal CIM3DLayerProperties Layer3DProperties { get; set; }
        [DataMember(Name = "layerMasks")]
        internal string[] LayerMasks { get; set; }
        [DataMember(Name = "layerType")]
        internal MapLayerType LayerType { get; set; }
        /// <summary>
        /// MaxScale and MinScale are plain doubles, so an input that omits them reads back as 0
        /// rather than as null.
        /// </summary>
        [DataMember(Name = "maxScale")]
        internal double MaxScale { get; set; }
        [DataMember(Name = "minScale")]
        internal double MinScale { get; set; }
        [DataMember(Name = "showLegends")]
        internal bool ShowLegends { get; set; }
        [DataMember(Name = "transparency")]
        internal double Transparency { get; set; }
        /// <summary>
        /// Serialized under "visibility"; the C# name Visible differs from the key.
        /// </summary>
        [DataMember(Name = "visibility")]
        internal bool Visible { get; set; }
        [DataMember(Name = "displayCacheType")]
        internal DisplayCacheType DisplayCacheType { get; set; }
        [DataMember(Name = "maxDisplayCacheAge")]
        internal double MaxDisplayCacheAge { get; set; }
        [DataMember(Name = "layerTemplate")]
        internal CIMLayerTemplate LayerTemplate { get; set; }
        [DataMember(Name = "searchable")]
        internal bool Searchable { get; set; }
        [DataMember(Name = "refreshRate")]
        internal double RefreshRate { get; set; }
        [DataMember(Name = "refreshRateUnit")]
        internal TimeUnits RefreshRateUnit { get; set; }
        [DataMember(Name = "showMapTips")]
        internal bool ShowMapTips { get; set; }
        /// <summary>
        /// Written under "serviceLayerID", the same key that CIMSubLayerBase uses for its
        /// ServiceLayerID property.
        /// </summary>
        [DataMember(Name = "serviceLayerID")]
        internal int ServiceID { get; set; }
        [DataMember(Name = "showPopups")]
        internal bool ShowPopups { get; set; }
        [DataMember(Name = "popupInfo")]
        internal CIMPopupInfo PopupInfo { get; set; }
        [DataMember(Name = "charts")]
        internal CIMChart[] Charts { get; set; }
        /// <summary>
        /// Stored as an array of key/value objects rather than as a dictionary, so repeated keys
        /// survive as separate entries and their order is kept.
        /// </summary>
        [DataMember(Name = "customProperties")]
        internal CIMStringMap[] CustomProperties { get; set; }

    }

    [Serializable]
    [DataContract(Name = "CIMLayerElevationSurface")]
    internal sealed class CIMLayerElevationSurface
    {
        [DataMember(Name = "offsetZ")]
        internal double OffsetZ { get; set; }
        [DataMember(Name = "mapElevationID")]
        internal string MapElevationID { get; set; }
    }

    /// <summary>
    /// An empty contract serializes as an object with no members, and any members it has in the
    /// input are dropped on read.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIM3DLayerProperties")]
    internal sealed class CIM3DLayerProperties
    {
    }

    [Serializable]
    [DataContract(Name = "CIMLayerTemplate")]
    internal sealed class CIMLayerTemplate
    {
        [DataMember(Name = "uRI")]
        internal string URI { get; set; }
        [DataMember(Name = "layerTemplateId")]
        internal string LayerTemplateId { get; set; }
        /// <summary>
        /// The values are typed as object, so the serializer can only handle a value whose runtime
        /// type it already knows.
        /// </summary>
        [DataMember(Name = "parameters")]
        internal IDictionary<string, object> Parameters { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMPopupInfo")]
    internal sealed class CIMPopupInfo
    {
        [DataMember(Name = "title")]
        internal string Title { get; set; }
        [DataMember(Name = "expressionInfos")]
        internal CIMExpressionInfo[] ExpressionInfos { get; set; }
        [DataMember(Name = "mediaInfos")]
        internal CIMMediaInfo[] MediaInfos { get; set; }
    }

    /// <summary>
    /// Not sealed and has no KnownType attributes, so only CIMMediaInfo itself is resolved wherever
    /// the MediaInfos array is read.
    /// </summary>
    [Serializable]
    [DataContract]
    internal class CIMMediaInfo
    {
        [DataMember(Name = "row")]
        internal int Row { get; set; }
        [DataMember(Name = "column")]
        internal int Column { get; set; }
        [DataMember(Name = "refreshRate")]
        internal double RefreshRate { get; set; }
        [DataMember(Name = "refreshRateUnit")]
        internal TimeUnits RefreshRateUnit { get; set; }
    }

    /// <summary>
    /// Empty contract; an element of Charts carries no data through a round trip.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMChart")]
    internal sealed class CIMChart
    {
    }

    [Serializable]
    [DataContract(Name = "CIMStringMap")]
    internal sealed class CIMStringMap
    {
        [DataMember(Name = "key")]
        internal string Key { get; set; }
        [DataMember(Name = "value")]
        internal string Value { get; set; }
    }
}
