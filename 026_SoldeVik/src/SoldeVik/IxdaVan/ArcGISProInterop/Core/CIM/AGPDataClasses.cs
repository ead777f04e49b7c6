/*
 * Data contract classes that the DataContractSerializer maps to CIM documents and their
 * connections, tables and layer definitions, with each DataMember name giving the element name.
 * Base classes carry KnownType lists so that members declared with a base type, such as a
 * CIMDataConnection or a CIMDefinition, can hold any listed subclass. Documents store layer
 * definitions as one flat array plus a separate list of URIs; lazy getters rebuild the ordered
 * arrays through CimSymbolHelpers.SelectLayersByUri on first read. Binary references are looked up
 * by URI through GetByUri.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.Geometry;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    #region connection and data source

    /// <summary>
    /// Declares no members of its own. The KnownType list names all six connection subclasses, so
    /// SourceTable, DestinationTable and CIMFeatureTable.DataConnection, each declared as this base
    /// type, can deserialize whichever concrete connection the data holds.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMStandardServiceConnection))]
    [System.Runtime.Serialization.KnownType(typeof(CIMFeatureDatasetDataConnection))]
    [System.Runtime.Serialization.KnownType(typeof(CIMAGSServiceConnection))]
    [System.Runtime.Serialization.KnownType(typeof(CIMRelQueryTableDataConnection))]
    [System.Runtime.Serialization.KnownType(typeof(CIMStandardDataConnection))]
    [System.Runtime.Serialization.KnownType(typeof(CIMServiceConnection))]
    [System.Runtime.Serialization.DataContract()]
    internal class CIMDataConnection
    {
    }

    /// <summary>
    /// The KnownType entry lets members declared as CIMStandardDataConnection also hold a
    /// CIMFeatureDatasetDataConnection.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMFeatureDatasetDataConnection))]
    [System.Runtime.Serialization.DataContract(Name = "CIMStandardDataConnection")]
    internal class CIMStandardDataConnection : CIMDataConnection
    {
        [DataMember(Name = "dataset")]
        internal string Dataset { get; set; }

        [DataMember(Name = "datasetType")]
        internal DatasetType DatasetType { get; set; }

        [DataMember(Name = "workspaceConnectionString")]
        internal string ConnectionString { get; set; }

        [DataMember(Name = "workspaceFactory")]
        internal WorkspaceFactory WorkspaceFactory { get; set; }

        [DataMember(Name = "customWorkspaceFactoryCLSID")]
        internal string CustomWorkspaceFactoryCLSID { get; set; }

        /// <summary>
        /// Parses the connection properties from the connection string into a dictionary.
        /// </summary>
        [IgnoreDataMember]
        internal IDictionary<string, string> ConnectionProperties
        {
            get
            {
                // Each call splits the connection string again and builds a new dictionary;
                // nothing is cached. The key is the text before the first '=' and the value is
                // everything after it, so "DATABASE=a.gdb;X=b=c" gives DATABASE→"a.gdb" and
                // X→"b=c". A segment with no '=', such as the empty segment after a trailing ';',
                // makes Substring(0, -1) throw ArgumentOutOfRangeException. A repeated key makes
                // ToDictionary throw ArgumentException, and a null ConnectionString throws before
                // splitting.
                return ConnectionString.Split(';').ToDictionary(x => x.Substring(0, x.IndexOf('=')), x => x.Substring(x.IndexOf('=') + 1));
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMFeatureDatasetDataConnection")]
    internal sealed class CIMFeatureDatasetDataConnection : CIMStandardDataConnection
    {
        /// <summary>
        /// Adds only the feature dataset to the standard connection fields; the KnownType entry on
        /// both base classes lets it resolve wherever either base is declared.
        /// </summary>
        [DataMember(Name = "featureDataset")]
        internal string FeatureDataset { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMRelQueryTableDataConnection")]
    internal sealed class CIMRelQueryTableDataConnection : CIMDataConnection
    {
        /// <summary>
        /// Both sides are declared as the base connection type, so a side can itself be another
        /// CIMRelQueryTableDataConnection, which allows nested joins.
        /// </summary>
        [DataMember(Name = "sourceTable")]
        internal CIMDataConnection SourceTable { get; set; }

        [DataMember(Name = "destinationTable")]
        internal CIMDataConnection DestinationTable { get; set; }

        [DataMember(Name = "primaryKey")]
        internal string PrimaryKey { get; set; }

        [DataMember(Name = "foreignKey")]
        internal string ForeignKey { get; set; }

        [DataMember(Name = "name")]
        internal string Name { get; set; }

        [DataMember(Name = "cardinality")]
        internal RelCardinality Cardinality { get; set; }

        [DataMember(Name = "joinType")]
        internal JoinType JoinType { get; set; }

        [DataMember(Name = "joinForward")]
        internal bool JoinForward { get; set; }
    }

    /// <summary>
    /// Declares no members. Its KnownType list lets CIMAGSServiceConnection.ServerConnection hold
    /// either internet server connection class.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMInternetServerConnectionBase))]
    [System.Runtime.Serialization.KnownType(typeof(CIMInternetServerConnection))]
    [System.Runtime.Serialization.DataContract()]
    internal class CIMServerConnection
    {
    }

    /// <summary>
    /// Adds the description element shared by both service connection subclasses, which its
    /// KnownType list registers for members declared as this type.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMStandardServiceConnection))]
    [System.Runtime.Serialization.KnownType(typeof(CIMAGSServiceConnection))]
    [System.Runtime.Serialization.DataContract()]
    internal class CIMServiceConnection : CIMDataConnection
    {
        [DataMember(Name = "description")]
        internal string Description { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMStandardServiceConnection")]
    internal sealed class CIMStandardServiceConnection : CIMServiceConnection
    {
        [DataMember(Name = "serviceProvider")]
        internal string ServiceProvider { get; set; }

        [DataMember(Name = "serviceType")]
        internal string ServiceType { get; set; }

        [DataMember(Name = "url")]
        internal string URL { get; set; }

        [DataMember(Name = "culture")]
        internal string Culture { get; set; }
    }

    /// <summary>
    /// Adds no members. It exists to give the shared base fields the contract name
    /// "CIMInternetServerConnection".
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMInternetServerConnection")]
    internal sealed class CIMInternetServerConnection : CIMInternetServerConnectionBase
    {
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMInternetServerConnection))]
    [System.Runtime.Serialization.DataContract()]
    internal class CIMInternetServerConnectionBase : CIMServerConnection
    {
        [DataMember(Name = "anonymous")]
        internal bool Anonymous { get; set; }

        [DataMember(Name = "hideUserProperty")]
        internal bool HideUserProperty { get; set; }

        [DataMember(Name = "password")]
        internal string Password { get; set; }

        /// <summary>
        /// This URL belongs to the server connection. CIMStandardServiceConnection and
        /// CIMAGSServiceConnection each declare their own separate "url" member.
        /// </summary>
        [DataMember(Name = "url")]
        internal string URL { get; set; }

        [DataMember(Name = "user")]
        internal string User { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMAGSServiceConnection")]
    internal sealed class CIMAGSServiceConnection : CIMServiceConnection
    {
        [DataMember(Name = "url")]
        internal string URL { get; set; }

        [DataMember(Name = "objectName")]
        internal string ObjectName { get; set; }

        [DataMember(Name = "objectType")]
        internal string ObjectType { get; set; }

        [DataMember(Name = "capabilities")]
        internal string Capabilities { get; set; }

        /// <summary>
        /// Declared as the base server type, so it resolves to an internet server connection
        /// through that class's KnownType list.
        /// </summary>
        [DataMember(Name = "serverConnection")]
        internal CIMServerConnection ServerConnection { get; set; }

        [DataMember(Name = "gdbVersion")]
        internal string GdbVersion { get; set; }
    }
    #endregion

    #region documents

    /// <summary>
    /// Pairs a URI with its data string; the content of Data is not interpreted in this class.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMBinaryReference")]
    internal sealed class CIMBinaryReference
    {
        [DataMember(Name = "uRI")]
        internal string URI { get; set; }

        [DataMember(Name = "data")]
        internal string Data { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract()]
    internal abstract class CIMDocument : CIMVersion, IBinaryReferenceProvider
    {
        [DataMember(Name = "binaryReferences")]
        internal CIMBinaryReference[] BinaryReferences { get; set; }

        /// <summary>
        /// Returns null when the uri is null or empty, or when BinaryReferences is null. Otherwise
        /// it returns the first entry whose URI matches exactly, using case-sensitive ordinal
        /// string equality, so only the first of several duplicates is ever found.
        /// </summary>
        public CIMBinaryReference GetByUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            return BinaryReferences?.FirstOrDefault(x => x.URI == uri);
        }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMLayerDocument")]
    internal sealed class CIMLayerDocument : CIMDocument
    {
        /// <summary>
        /// URIs of the layers in display order; LayerDefinitions uses them to order the flat
        /// definitions array.
        /// </summary>
        [DataMember(Name = "layers")]
        internal string[] Layers { get; set; }

        [DataMember(Name = "layerDefinitions")]
        internal CIMBaseLayer[] FlattenLayerDefinitions { get; set; }

        [DataMember(Name = "elevationSurfaces")]
        internal CIMMapElevationSurface[] ElevationSurfaces { get; set; }

        [DataMember(Name = "validationRules")]
        internal CIMValidationRule[] ValidationRules { get; set; }

        [DataMember(Name = "rGBColorProfile")]
        internal string RGBColorProfile { get; set; }

        [DataMember(Name = "cMYKColorProfile")]
        internal string CMYKColorProfile { get; set; }

        /// <summary>
        /// Cache for LayerDefinitions. The serializer does not write it, and it stays null until
        /// the getter first runs.
        /// </summary>
        private CIMBaseLayer[] _layerDefinitions;

        /// <summary>
        /// Use this to return the layer definitions in the order they're defined in Layers.
        /// </summary>
        [IgnoreDataMember]
        internal CIMBaseLayer[] LayerDefinitions
        {
            get
            {
                // Computed once. Later changes to Layers or FlattenLayerDefinitions do not show up
                // once a non-null result is cached, and a null result is recomputed on every read.
                if (_layerDefinitions == null)
                    _layerDefinitions = global::IxdaVan.CimSymbolHelpers.SelectLayersByUri(FlattenLayerDefinitions, Layers);
                return _layerDefinitions;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMMapDocument")]
    internal sealed class CIMMapDocument : CIMDocument
    {
        private CIMMap _mapDef;

        [DataMember(Name = "mapDefinition")]
        internal CIMMap Map
        {
            get
            {
                // The map's missing arrays are filled in on read, after deserialization has set
                // the flat arrays, and not while the map element is parsed. Each array is filled
                // only when it is null, so a value assigned directly on the CIMMap is kept.
                if (_mapDef != null)
                {
                    if (_mapDef.LayerDefinitions == null)
                        _mapDef.LayerDefinitions = global::IxdaVan.CimSymbolHelpers.SelectLayersByUri(FlattenLayerDefinitions, _mapDef.Layers);
                    if (_mapDef.StandaloneTableDefinitions == null)
                        _mapDef.StandaloneTableDefinitions = FlattenTableDefinitions;
                }
                return _mapDef;
            }
            set { _mapDef = value; }
        }

        [DataMember(Name = "layerDefinitions")]
        internal CIMBaseLayer[] FlattenLayerDefinitions { get; set; }

        [DataMember(Name = "tableDefinitions")]
        internal CIMStandaloneTable[] FlattenTableDefinitions { get; set; }
    }

    /// <summary>
    /// Base for every document, carrying the version string and build number read from the root
    /// element.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract()]
    internal class CIMVersion
    {
        [DataMember(Name = "version")]
        internal string Version { get; set; }

        [DataMember(Name = "build")]
        internal int Build { get; set; }
    }
    #endregion

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract()]
    internal class CIMColorSpace
    {
    }

    /// <summary>
    /// Abstract root for named, URI-addressed definitions. Its KnownType list registers the layer,
    /// map and table types, so members declared as CIMDefinition can resolve to any of them.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMRasterLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMFeatureLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMAnnotationLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMGroupLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMTinLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMTiledServiceLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMServiceLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMMap))]
    [System.Runtime.Serialization.KnownType(typeof(CIMBaseLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMBasicFeatureLayer))]
    [System.Runtime.Serialization.KnownType(typeof(CIMStandaloneTable))]
    [System.Runtime.Serialization.KnownType(typeof(CIMGeoFeatureLayerBase))]
    [System.Runtime.Serialization.DataContract()]
    internal abstract class CIMDefinition
    {
        private string _name;

        [DataMember(Name = "name")]
        internal string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }


        [DataMember(Name = "uRI")]
        internal string URI { get; set; }


        [DataMember(Name = "sourceURI")]
        internal string SourceURI { get; set; }

        [DataMember(Name = "sourceModifiedTime")]
        internal CIMTimeInstant SourceModifiedTime { get; set; }


        [DataMember(Name = "metadataURI")]
        internal string MetadataURI { get; set; }


        [DataMember(Name = "useSourceMetadata")]
        internal bool UseSourceMetadata { get; set; }

        [DataMember(Name = "sourcePortalUrl")]
        internal string SourcePortalUrl { get; set; }
    }

    /// <summary>
    /// Two filters are equal when both Name and DefinitionExpression match as strings, which allows
    /// filters to be used as set or dictionary keys and compared with Contains.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMDefinitionFilter")]
    internal sealed class CIMDefinitionFilter
    {
        [DataMember(Name = "name")]
        internal string Name { get; set; }

        [DataMember(Name = "definitionExpression")]
        internal string DefinitionExpression { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is CIMDefinitionFilter filter && Name == filter.Name && DefinitionExpression == filter.DefinitionExpression)
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            // Equal filters always build the same string, so the hash agrees with Equals. For
            // example, Name "A" with the expression "x>1" builds "FDEFASQLx>1FDEF". A null part is
            // concatenated as empty text, so null and "" names give the same hash even though
            // Equals tells them apart.
            return ("FDEF" + Name + "SQL" + DefinitionExpression + "FDEF").GetHashCode();
        }
    }

    /// <summary>
    /// The KnownType entry lets members declared as CIMDisplayTable hold a CIMFeatureTable.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownType(typeof(CIMFeatureTable))]
    [System.Runtime.Serialization.DataContract(Name = "CIMDisplayTable")]
    internal class CIMDisplayTable : ICIMTime, IDisplayTable
    {
        [DataMember(Name = "definitionExpression")]
        public string DefinitionExpression { get; set; }

        [DataMember(Name = "definitionExpressionName")]
        public string DefinitionExpressionName { get; set; }

        /// <summary>
        /// The filter choices available for this table. ActiveDefinitionFilter can be compared
        /// against these entries by value.
        /// </summary>
        [DataMember(Name = "definitionFilterChoices")]
        public CIMDefinitionFilter[] DefinitionFilterChoices { get; set; }

        [DataMember(Name = "displayField")]
        public string DisplayField { get; set; }

        [DataMember(Name = "editable")]
        public bool Editable { get; set; }

        [DataMember(Name = "relates")]
        public CIMRelateInfoBase[] Relates { get; set; }

        [DataMember(Name = "fieldDescriptions")]
        public CIMFieldDescription[] FieldDescriptions { get; set; }

        [DataMember(Name = "timeFields")]
        public CIMTimeTableDefinition TimeFields { get; set; }

        [DataMember(Name = "timeDefinition")]
        public CIMTimeDataDefinition TimeDefinition { get; set; }

        [DataMember(Name = "timeDisplayDefinition")]
        public CIMTimeDisplayDefinition TimeDisplayDefinition { get; set; }

        [DataMember(Name = "timeDimensionFields")]
        public CIMTimeDimensionDefinition TimeDimensionFields { get; set; }

        [DataMember(Name = "rangeDefinitions")]
        public CIMRangeDefinition[] RangeDefinitions { get; set; }

        [DataMember(Name = "activeRangeName")]
        public string ActiveRangeName { get; set; }

        [DataMember(Name = "selectRelatedData")]
        public bool SelectRelatedData { get; set; }

        [DataMember(Name = "bindVariables")]
        public CIMBindVariable[] BindVariables { get; set; }

        [DataMember(Name = "subtypeValue")]
        public int SubtypeValue { get; set; }

        [DataMember(Name = "useSubtypeValue")]
        public bool UseSubtypeValue { get; set; }

        [DataMember(Name = "displayExpressionInfo")]
        public CIMExpressionInfo DisplayExpressionInfo { get; set; }

        [DataMember(Name = "selectionSetURI")]
        public string SelectionSetURI { get; set; }

        [IgnoreDataMember]
        internal CIMDefinitionFilter ActiveDefinitionFilter
        {
            get
            {
                // Each read builds a new filter from the current expression name and text, so
                // changes made through the result are not written back. Because of value equality,
                // the result still matches an equal entry in DefinitionFilterChoices.
                return new CIMDefinitionFilter { Name = DefinitionExpressionName, DefinitionExpression = DefinitionExpression };
            }
        }
    }

    /// <summary>
    /// Represents a data source for a feature layer.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMFeatureTable")]
    internal sealed class CIMFeatureTable : CIMDisplayTable
    {
        /// <summary>
        /// Resolved to a concrete connection through the KnownType list on CIMDataConnection.
        /// </summary>
        [DataMember(Name = "dataConnection")]
        internal CIMDataConnection DataConnection { get; set; }


        [DataMember(Name = "definitionSetURI")]
        internal string DefinitionSetURI { get; set; }
    }


    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMFieldDescription")]
    internal sealed class CIMFieldDescription
    {
        [DataMember(Name = "alias")]
        internal string Alias { get; set; }

        [DataMember(Name = "fieldName")]
        internal string FieldName { get; set; }

        [DataMember(Name = "highlight")]
        internal bool Highlight { get; set; }

        [DataMember(Name = "numberFormat")]
        internal CIMNumberFormat NumberFormat { get; set; }

        [DataMember(Name = "readOnly")]
        internal bool ReadOnly { get; set; }

        [DataMember(Name = "visible")]
        internal bool Visible { get; set; }

        [DataMember(Name = "valueAsRatio")]
        internal bool ValueAsRatio { get; set; }

        [DataMember(Name = "searchable")]
        internal bool Searchable { get; set; }

        [DataMember(Name = "searchMode")]
        internal DataSearchMode SearchMode { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMRangeDefinition")]
    internal sealed class CIMRangeDefinition
    {
        [DataMember(Name = "name")]
        internal string Name { get; set; }

        [DataMember(Name = "fieldName")]
        internal string FieldName { get; set; }

        [DataMember(Name = "currentRange")]
        internal CIMRange CurrentRange { get; set; }

        [DataMember(Name = "customFullExtent")]
        internal CIMRange CustomFullExtent { get; set; }

        [DataMember(Name = "isExclusion")]
        internal bool IsExclusion { get; set; }

        [DataMember(Name = "aliasExpressionInfo")]
        internal CIMExpressionInfo AliasExpressionInfo { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMRange")]
    internal sealed class CIMRange
    {
        /// <summary>
        /// Min and Max are stored exactly as read; nothing here requires Min to be less than or
        /// equal to Max.
        /// </summary>
        [DataMember(Name = "min")]
        internal double Min { get; set; }

        [DataMember(Name = "max")]
        internal double Max { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMBindVariable")]
    internal sealed class CIMBindVariable
    {
        [DataMember(Name = "variableName")]
        internal string VariableName { get; set; }

        [DataMember(Name = "alias")]
        internal string Alias { get; set; }

        [DataMember(Name = "dataType")]
        internal BindVariableType DataType { get; set; }
    }

    /// <summary>
    /// Declares no members, so any child elements inside an elevationSurfaces entry are skipped
    /// when it is deserialized.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract(Name = "CIMMapElevationSurface")]
    internal sealed class CIMMapElevationSurface
    {
    }
}
