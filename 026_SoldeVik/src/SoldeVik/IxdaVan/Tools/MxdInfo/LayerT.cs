/*
 * Wraps one ArcGIS layer and, once Init is called, turns it into a flat list of DocumentProperty
 * entries plus a tree of child LayerT objects for composite layers. The entries cover data source,
 * description, scale range, server layer name, geometry, counts, spatial reference, visibility,
 * transparency, definition query, joins, relates, time and the map's geographic transformation.
 * Properties and Layers stay null until Init runs, and each call rebuilds both. The minimum and
 * maximum scale entries share one lazily built list of scale choices taken from the map. Static
 * helpers format scales, check transparency input, walk join chains and read Join and Relate
 * objects through reflection to give each join or relate its own detail list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.Attributes;
using IxdaVan;
using Resources = SoldeVik.IxdaVan.Tools.Properties.Resources;
using static BriteTra.LayerProperties.Properties.JoinsProperty;
using static BriteTra.LayerProperties.Properties.RelatesProperty;
using EnumRes = SoldeVik.IxdaVan.Core.Properties.EnumRes;
using System.Collections.ObjectModel;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    public sealed class LayerT
    {
        /// <summary>
        /// Created in the constructor but filled only when Init first reads Value, and the minimum
        /// and maximum scale entries then receive the same collection instance.
        /// </summary>
        private Lazy<ObservableCollection<KeyValuePair<string, object>>> _scales;
        /// <summary>
        /// The map that holds the layer. It supplies the scale choices and the geographic
        /// transformation, and it is passed on to every child LayerT.
        /// </summary>
        private IMap _mxdMap;
        /// <summary>
        /// Cache for LayerGeometryType. It stays null until the first read.
        /// </summary>
        private LayerGeometryType? _layerType;
        private string _name;
        private ILayer _layer;
        private List<DocumentProperty> _properties;
        private List<LayerT> _layers;
        /// <summary>
        /// Set only by the parent's Init, to true when the parent is an annotation layer. It makes
        /// Init skip the spatial reference, relates, joins and transformation entries.
        /// </summary>
        private bool _isAnnotationClass;

        public string Name
        {
            get { return this._name; }
            private set { this._name = value; }
        }

        public ILayer Layer
        {
            get { return this._layer; }
            private set { this._layer = value; }
        }

        public List<DocumentProperty> Properties
        {
            get { return this._properties; }
            set { _properties = value; }
        }

        public List<LayerT> Layers
        {
            get { return this._layers; }
            private set { this._layers = value; }
        }

        public bool IsAnnotationClass
        {
            get { return this._isAnnotationClass; }
            private set { this._isAnnotationClass = value; }
        }

        public bool IsGroupLayer
        {
            get { return ((this.Layer) is IGroupLayer); }
        }

        public bool IsAnnotationLayer
        {
            get { return ((this.Layer) is IAnnotationLayer); }
        }

        public bool IsRasterLayer
        {
            get { return ((this.Layer) is IRasterLayer); }
        }

        /// <summary>
        /// A layer that is not an IDataLayer gives null here, and `null is IRasterCatalogName` is
        /// false, so such layers report false.
        /// </summary>
        public bool IsRasterCatalogLayer
        {
            get
            {
                var dataLayer = (this.Layer) as IDataLayer;
                return (dataLayer?.DataSourceName) is IRasterCatalogName;
            }
        }

        /// <summary>
        /// GetGeometryType always returns a value, so after the first read the stored value is
        /// returned without asking the layer again.
        /// </summary>
        public LayerGeometryType LayerGeometryType
        {
            get
            {
                if (!_layerType.HasValue) {
                    _layerType = GetGeometryType(Layer);
                }
                return _layerType.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Only stores references. Nothing about the layer is read except its name, which is copied
        /// once, so a later rename is not reflected. A null layer fails here when Name is read.
        /// </summary>
        public LayerT(ILayer layer, IMap map)
        {
            Layer = layer;
            _mxdMap = map;
            Name = Layer.Name;
            // The method group binds to the private parameterless GetScales, so the map is asked
            // for scales only when the scale domain is first needed.
            _scales = new Lazy<ObservableCollection<KeyValuePair<string, object>>>(GetScales);
        }

        /// <summary>
        /// Non-feature layers and any shape type other than the five listed give
        /// LayerGeometryType.Null.
        /// </summary>
        private static LayerGeometryType GetGeometryType(ILayer layer)
        {
            var featureLayer = layer as IFeatureLayer;
            if(featureLayer == null) {
                return LayerGeometryType.Null;
            }
            var type = LayerUtils.GetShapeType(featureLayer);
            switch(type) {
                case esriGeometryType.esriGeometryPoint:
                    return LayerGeometryType.Point;
                case esriGeometryType.esriGeometryMultipoint:
                    return LayerGeometryType.Multipoint;
                case esriGeometryType.esriGeometryPolyline:
                    return LayerGeometryType.Line;
                case esriGeometryType.esriGeometryPolygon:
                    return LayerGeometryType.Polygon;
                case esriGeometryType.esriGeometryMultiPatch:
                    return LayerGeometryType.Multipatch;
                default:
                    return LayerGeometryType.Null;
            }
        }

        /// <summary>
        /// The first entry has value 0.0 and the same label that FormatScale gives for zero. Next
        /// comes the current map scale, then each scale from the active view in the order it
        /// returns them. Scales below 100 keep two decimals and others are rounded to whole
        /// numbers: 45.678 becomes 45.68, and 1234.56 becomes 1235.
        /// </summary>
        public static ObservableCollection<KeyValuePair<string, object>> GetScales(IMap map)
        {
            var scales = new ObservableCollection<KeyValuePair<string, object>>();
            scales.Add(
                new KeyValuePair<string, object>(Resources.LocalizedText1412, 0.0));
            try {
                double mapScale = map.MapScale;
                double num = mapScale < 100.0 ? System.Math.Round(mapScale, 2) : System.Math.Round(mapScale, 0);
                scales.Add(new KeyValuePair<string, object>(string.Format(Resources.LocalizedText3512, FormatScale(num)), num));
            }
            catch (COMException ex) {
                // A COMException with this error code only drops the current-scale entry. Any
                // other COM error is rethrown.
                if (ex.ErrorCode != (-2147483638))
                    throw;
            }
            // Each scale is added with its FormatScale text as the key and the raw double as the
            // value.
            foreach (double scale in ((IActiveView)map).GetScales())
                scales.Add(new KeyValuePair<string, object>(FormatScale(scale), scale));
            return scales;
        }

        /// <summary>
        /// Entries are appended in a fixed order. Some of them are built early but added later (the
        /// scale bounds, the count entry, Z and M), so their place in the list differs from where
        /// they are computed.
        /// </summary>
        public void Init()
        {
            Properties = new List<DocumentProperty>();
            Layers = new List<LayerT>();
            // Both stay null unless the layer implements ILayerGeneralProperties. In that case
            // they are added after the server layer name entry.
            DocumentProperty scalesMax = null;
            DocumentProperty scalesMin = null;
            var dataLayer = (Layer) as IDataLayer;
            if(dataLayer != null) {
                // Only a data source name that is an IDatasetName gives the dataset name entry.
                // The workspace path is added only when a workspace name is present.
                var ds2 = dataLayer.DataSourceName as IDatasetName;
                if(ds2 != null) {
                    this.Properties.Add(new DocumentProperty {
                        PropertyName = Resources.ResourceText58
                        , PropertyValue = ds2.Name
                    });
                    var ws = ds2.WorkspaceName;
                    if(ws != null) {
                        this.Properties.Add(new DocumentProperty {
                            PropertyName = Resources.LocalizedText1512
                            , PropertyValue = ws.PathName
                        });
                    }
                }
            }
            var layerTlg = (Layer) as ILayerGeneralProperties;
            if(layerTlg != null) {
                this.Properties.Add(new DocumentProperty {
                    PropertyName = Resources.LocalizedText0112
                    , PropertyValue = layerTlg.LayerDescription
                    , IsEditable = true
                });
                // Holds the raw Layer.MinimumScale double. Its ToStringHandler FormatScale shows 0
                // with the zero label from the first scale choice.
                scalesMin = new DocumentProperty {
                    PropertyName = Resources.LocalizedText0512
                    , PropertyValue = Layer.MinimumScale
                    , IsEditable = true
                    , PropertyType = MxdInfoPropertyType.Scale
                    , DomainValues = _scales.Value
                };
                scalesMin.ToStringHandler += FormatScale;
                scalesMax = new DocumentProperty {
                    PropertyName = Resources.LocalizedText0412
                    , PropertyValue = Layer.MaximumScale
                    , IsEditable = true
                    , PropertyType = MxdInfoPropertyType.Scale
                    , DomainValues = _scales.Value
                };
                scalesMax.ToStringHandler += FormatScale;
            }
            // Stays empty when the layer has no server extension or no property name matches. The
            // entry is added either way.
            string serverLyrName = string.Empty;
            var extends = (Layer) as ILayerExtensions;
            if(extends != null) {
                // Setting i to count after a match also ends this outer loop, so only the first
                // matching extension supplies the value.
                for(int i = 0, count = extends.ExtensionCount; i < count; i++) {
                    var extend = extends.get_Extension(i) as IServerLayerExtension;
                    if(extend != null) {
                        // names and values come back as parallel arrays, so index j selects the
                        // same position in both.
                        extend.ServerProperties.GetAllProperties(out var names, out var values);
                        var _names = (string[])names;
                        for(int j = 0; j < _names.Length; j++) {
                            if(string.Equals(_names[j], "", StringComparison.InvariantCultureIgnoreCase)) {
                                serverLyrName = ((Array)values).GetValue(j) as string;
                                i = count;
                                break;
                            }
                        }
                    }
                }
            }
            this.Properties.Add(new DocumentProperty {
                PropertyName = Resources.ResourceText74
                , PropertyValue = serverLyrName
                , IsEditable = true
            });
            if(scalesMin != null) {
                this.Properties.Add(scalesMin);
            }
            if(scalesMax != null) {
                this.Properties.Add(scalesMax);
            }
            DocumentProperty geometryProperty = null;
            DocumentProperty _hasZProperty = null;
            DocumentProperty _hasMProperty = null;
            var featureLayer = Layer as IFeatureLayer;
            if(featureLayer != null) {
                // Both counts stay zero when the layer fails the validity check. The value shown
                // is num1, the second out argument.
                int num1 = 0;
                int num2 = 0;
                if(LayerChecker.IsLayerValid(Layer, true)) {
                    LayerUtils.CountLayerFeatures(Layer, out num2, out num1);
                }
                // Built here but added after the transparency entry.
                geometryProperty = new DocumentProperty {
                    PropertyName = Resources.ResourceText63
                    , PropertyValue = num1.ToString()
                };
                this.Properties.Add(new DocumentProperty {
                    PropertyName = Resources.ResourceText69
                    , PropertyValue = GetGeometryType(LayerUtils.GetShapeType(featureLayer))
                });
                // The Z and M entries are created only for a feature layer with a non-null feature
                // class, and both are read-only.
                var layer3 = featureLayer.FeatureClass;
                if(layer3 != null) {
                    _hasZProperty = new DocumentProperty {
                        PropertyName = Resources.ResourceText71
                        , PropertyValue = (object)FeatureClassUtils.GetHasZ(layer3)
                        , PropertyType = MxdInfoPropertyType.Bool
                        , IsEditable = false
                        , DomainValues = DocumentAttributes.BoolList
                    };
                    _hasMProperty = new DocumentProperty {
                        PropertyName = Resources.ResourceText70
                        , PropertyValue = (object)FeatureClassUtils.GetHasM(layer3)
                        , PropertyType = MxdInfoPropertyType.Bool
                        , IsEditable = false
                        , DomainValues = DocumentAttributes.BoolList
                    };
                }
            }
            var spaRef = (Layer) as IGeoDataset;
            // The while runs at most once and works as a guarded block. Annotation-class children
            // and group layers leave early without a spatial reference entry, and the final break
            // ends the single pass.
            while(spaRef != null) {
                if(IsAnnotationClass) {
                    break;
                }
                if(IsGroupLayer) {
                    break;
                }
                this.Properties.Add(MapT.BuildSpatialReferenceProperty(spaRef.SpatialReference));
                break;
            }
            this.Properties.Add(new DocumentProperty {
                PropertyName = Resources.LocalizedText0912
                , PropertyValue = (object)Layer.Visible
                , PropertyType = MxdInfoPropertyType.Bool
                , IsEditable = true
                , DomainValues = DocumentAttributes.BoolList
            });
            // Cadastral fabric layers are left out even when they implement ILayerEffects. The
            // short transparency value is widened to int for display.
            if(Layer is ILayerEffects && !(Layer is ICadastralFabricLayer)) {
                var transp = new DocumentProperty {
                    PropertyName = Resources.LocalizedText0812
                    , PropertyValue = (object)(int)((ILayerEffects)Layer).Transparency
                    , IsEditable = true
                    , PropertyType = MxdInfoPropertyType.Int
                };
                // Edited values must pass IsValidTransparency, which allows 0 through 100.
                transp.ValueValidationHandler += IsValidTransparency;
                this.Properties.Add(transp);
            }
            if(geometryProperty != null) {
                this.Properties.Add(geometryProperty);
            }
            int fCount;
            // The field count is read only for a valid layer and shows "0" otherwise. A
            // COMException drops the attribute count entry entirely.
            if(Layer is IClass) {
                try {
                    var layertlProp = this.Properties;
                    DocumentProperty attrCountProp;
                    var _attrCountProp = new DocumentProperty {
                        PropertyName = Resources.ResourceText65
                    };
                    attrCountProp = _attrCountProp;
                    fCount = LayerChecker.IsLayerValid(Layer, true) ? ((IClass)(Layer)).Fields.FieldCount : 0;
                    attrCountProp.PropertyValue = fCount.ToString();
                    layertlProp.Add(_attrCountProp);
                }
                catch(COMException) {
                }
            }
            // A null featureLayer fails this `is` test, so non-feature layers get no definition
            // query entry.
            if(featureLayer is IFeatureLayerDefinition) {
                var definitionQueryItem = DefinitionQueryItem.Empty;
                var ds = ((IFeatureLayerDefinition)(featureLayer)).DefinitionExpression;
                // A blank expression keeps DefinitionQueryItem.Empty. Otherwise the name and the
                // expression both start as the raw expression, and they are replaced by the
                // holder's current named query only when one is selected. A CurrentIndex of -1
                // keeps the raw expression in both.
                if(!string.IsNullOrWhiteSpace(ds)) {
                    var query = ds;
                    string exp = ds;
                    if(DefinitionQueryHelper.SupportsDefinitionQuery(featureLayer)) {
                        var holder = BriteTra.DefinitionQuery.DefinitionQueryExtensionsHolder.GetFromLayer(featureLayer, false);
                        if(holder != null && holder.CurrentIndex >= 0) {
                            query = holder.get_Name(holder.CurrentIndex);
                            exp = holder.get_Expression(holder.CurrentIndex);
                        }
                    }
                    definitionQueryItem = new DefinitionQueryItem(query, exp);
                }
                var property = new DocumentProperty {
                    PropertyName = Resources.ResourceText75
                    , PropertyValue = (object)definitionQueryItem
                    , PropertyType = MxdInfoPropertyType.DefinitionQuery
                    , IsEditable = true
                };
                this.Properties.Add(property);
            }
            if(Layer is IGeoFeatureLayer) {
                this.Properties.Add(new DocumentProperty {
                    PropertyName = Resources.LocalizedText0312
                    , PropertyValue = (object)((IGeoFeatureLayer)Layer).DisplayAnnotation
                    , PropertyType = MxdInfoPropertyType.Bool
                    , IsEditable = true
                    , DomainValues = DocumentAttributes.BoolList
                });
            }
            // The value is a fixed resource text, not read from the layer.
            if(Layer is IAnnotationLayer) {
                this.Properties.Add(new DocumentProperty {
                    PropertyName = Resources.ResourceText64
                    , PropertyValue = Resources.ResourceText372
                    , IsEditable = false
                    , PropertyType = MxdInfoPropertyType.String
                    , DomainValues = DocumentAttributes.BoolList
                });
            }
            if(_hasZProperty != null) {
                this.Properties.Add(_hasZProperty);
            }
            if(_hasMProperty != null) {
                this.Properties.Add(_hasMProperty);
            }
            if(Layer is ITimeData) {
                var layerTData = (ITimeData)Layer;
                // The time entry appears only when the layer supports time, and it is read-only.
                if(layerTData.SupportsTime)
                    this.Properties.Add(new DocumentProperty {
                        PropertyName = Resources.LocalizedText0212
                        , PropertyValue = (object)layerTData.UseTime
                        , IsEditable = false
                        , PropertyType = MxdInfoPropertyType.Bool
                        , DomainValues = DocumentAttributes.BoolList
                    });
            }
            // Relates and joins are added for non-composite layers and for annotation layers,
            // which are composite. They are not added for children of an annotation layer.
            if(!(Layer is ICompositeLayer) || Layer is IAnnotationLayer) {
                if(!IsAnnotationClass) {
                    this.Properties.Add(CreateRelatesProperty(Layer));
                    this.Properties.Add(CreateJoinsProperty(Layer));
                }
            }
            // The direction defaults to forward and the transformation to null. When either side
            // is an unknown coordinate system, the entry shows the fallback text.
            var layerG = (Layer) as IGeoDataset;
            if(layerG != null && layerG.SpatialReference != null && !IsAnnotationClass) {
                var direction = esriTransformDirection.esriTransformForward;
                IGeoTransformation ch = null;
                if(!(layerG.SpatialReference is IUnknownCoordinateSystem) && !(_mxdMap.SpatialReference is IUnknownCoordinateSystem)) {
                    // A projected coordinate system is reduced to its geographic coordinate
                    // system, so the lookup always compares two geographic systems.
                    var _spatialReference = (layerG.SpatialReference) as IGeographicCoordinateSystem ?? ((IProjectedCoordinateSystem)(layerG.SpatialReference)).GeographicCoordinateSystem;
                    var _mapGeoSpatialReference = (_mxdMap.SpatialReference) as IGeographicCoordinateSystem ?? ((IProjectedCoordinateSystem)(_mxdMap.SpatialReference)).GeographicCoordinateSystem;
                    ((IMapGeographicTransformations)(_mxdMap)).GeographicTransformations.Get(_spatialReference, _mapGeoSpatialReference, out direction, out ch);
                }
                DocumentProperty documentProperty;
                // The text is the transformation name, a separator and a forward or reverse word.
                // It falls back to a fixed resource when no transformation was found.
                this.Properties.Add(documentProperty = new DocumentProperty {
                    PropertyName = Resources.LocalizedText2912,
                    PropertyValue = ch != null ? (ch.Name + Resources.LocalizedText3012 + (direction == esriTransformDirection.esriTransformForward ? Resources.LocalizedText3112 : Resources.LocalizedText3212)) : Resources.ResourceText352
                });
            }
            var _compositeLayer = (Layer) as ICompositeLayer;
            if(_compositeLayer == null)
                return;
            // Each child is wrapped and initialised before the next one, so one Init call builds
            // the whole subtree depth first. IsAnnotationClass is set in the initializer because
            // the child's Init reads it.
            for(int i = 0, num = _compositeLayer.Count; i < num; i++) {
                var tocLayer = new LayerT(_compositeLayer.get_Layer(i), _mxdMap) {
                    IsAnnotationClass = (Layer is IAnnotationLayer)
                };
                tocLayer.Init();
                Layers.Add(tocLayer);
            }
        }

        /// <summary>
        /// The while runs at most once. Recursion visits the whole tree of joined tables, but only
        /// nodes reached by following source tables from the start are collected. A destination
        /// branch passes false, so nothing beneath it is added. For A = join(join(T1, T2), T3) the
        /// list becomes [A, inner join].
        /// </summary>
        private static void ProcessRelationships(ITable table, IList<IRelQueryTable> list, bool sourcePath)
        {
            var relQueryTable = (table) as IRelQueryTable;
            while(relQueryTable != null) {
                if(sourcePath) {
                    list.Add(relQueryTable);
                }
                ProcessRelationships(relQueryTable.SourceTable, list, sourcePath);
                ProcessRelationships(relQueryTable.DestinationTable, list, false);
                break;
            }
        }

        private static string GetGeometryType(esriGeometryType geometryType)
        {
            switch(geometryType) {
                case esriGeometryType.esriGeometryPoint:
                    return EnumRes.GeometryType_Point;
                case esriGeometryType.esriGeometryMultipoint:
                    return EnumRes.GeometryType_Multipoint;
                case esriGeometryType.esriGeometryPolyline:
                    return EnumRes.GeometryType_Polyline;
                case esriGeometryType.esriGeometryPolygon:
                    return EnumRes.GeometryType_Polygon;
                case esriGeometryType.esriGeometryMultiPatch:
                    return EnumRes.GeometryType_Multipatch;
                default:
                    return TypeUtils.Tostring(geometryType);
            }
        }

        internal static string FormatScale(object value)
        {
            double num = 0.0;
            try {
                num = System.Convert.ToDouble(value);
            }
            catch {
            }
            if(num != 0.0)
                return new ScaleFormatClass().ScaleToString(num);
            else
                return Resources.LocalizedText1412;
        }

        /// <summary>
        /// Convert.ToInt32 rounds doubles, so 100.4 becomes 100 and is accepted, while 100.6
        /// becomes 101 and is rejected. Input that cannot be converted returns false.
        /// </summary>
        internal static bool IsValidTransparency(object value)
        {
            int num;
            try {
                num = System.Convert.ToInt32(value);
            }
            catch {
                return false;
            }
            if(num < 0 || num > 100) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Built only when the display table is an IRelQueryTable. Each join gives one segment of
        /// text, joined by the culture's list separator and a space, plus one domain entry holding
        /// its detail pairs. DomainValues stays null when there are no joins.
        /// </summary>
        internal static DocumentProperty CreateJoinsProperty(ILayer layer)
        {
            ObservableCollection<KeyValuePair<string, object>> domainValues = null;
            var joinedTables = string.Empty;
            try {
                var tableProperties = (layer) as IDisplayTable;
                while(tableProperties != null) {
                    var dt = tableProperties.DisplayTable;
                    if(!(dt is IRelQueryTable)) {
                        break;
                    }
                    var list = new List<IRelQueryTable>();
                    ProcessRelationships(dt, list, true);
                    if(list.Count <= 0) {
                        break;
                    }
                    domainValues = new ObservableCollection<KeyValuePair<string, object>>();
                    for(int i = 0; i < list.Count; i++) {
                        var item = new Join(list[i]);
                        string value = item.ToString();
                        if(i > 0) {
                            joinedTables += CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                        }
                        joinedTables += value;

                        // The detail list goes into domainValues before it is filled. The entry
                        // holds the same list reference, so the later AddRange still shows in it.
                        var kv = new List<KeyValuePair<string, object>>();
                        domainValues.Add(new KeyValuePair<string, object>(value, kv));
                        kv.AddRange(EnumerateProperties(item));
                    }
                    break;
                }
            }
            catch(COMException) {
            }
            return new DocumentProperty {
                PropertyName = Resources.ResourceText73
                , PropertyType = MxdInfoPropertyType.JoinOrRelate
                , PropertyValue = joinedTables
                , DomainValues = domainValues
            };
        }

        /// <summary>
        /// Relates come in a fixed order: the layer's own relate collection first, then
        /// relationship classes where the feature class is origin, then those where it is
        /// destination. Each group gets different Relate flags.
        /// </summary>
        internal static DocumentProperty CreateRelatesProperty(ILayer layer)
        {
            ObservableCollection<KeyValuePair<string, object>> domainValues = null;
            var relationsList = string.Empty;
            try {
                IEnumerable<IRelationshipClass> rcs = new IRelationshipClass[0];
                IEnumerable<IRelationshipClass> rcb = new IRelationshipClass[0];
                IEnumerable<IRelationshipClass> rcCol = new IRelationshipClass[0];
                var iFl = (layer) as IFeatureLayer;
                // Relationship classes from the feature class are read only when the feature layer
                // passes the validity check. Otherwise those sequences stay empty.
                if(iFl != null && LayerChecker.IsFeatureLayerValid(iFl, true)) {
                    var fct = iFl.FeatureClass;
                    rcs = fct.get_RelationshipClasses(esriRelRole.esriRelRoleOrigin).AsEnumerable();
                    rcb = fct.get_RelationshipClasses(esriRelRole.esriRelRoleDestination).AsEnumerable();
                }
                var _rcollection = (layer) as IRelationshipClassCollection;
                if(_rcollection != null) {
                    rcCol = _rcollection.GetRelates();
                }
                var rs = rcCol.Select(x => new Relate(x, true, true))
                              .Concat(rcs.Select(x => new Relate(x, true, false)))
                              .Concat(rcb.Select(x => new Relate(x, false, false)))
                              .ToList();
                if(rs.Count > 0) {
                    Relate r;
                    string @value;
                    domainValues = new ObservableCollection<KeyValuePair<string, object>>();
                    for(int i = 0; i < rs.Count; i++) {
                        r = rs[i];
                        @value = r.Name;
                        // A relate with a blank name is listed under its ToString text instead.
                        if(string.IsNullOrWhiteSpace(value)) {
                            @value = r.ToString();
                        }
                        if(i > 0) {
                            relationsList += CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                        }
                        relationsList += value;

                        var domainVal = new List<KeyValuePair<string, object>>();
                        domainValues.Add(new KeyValuePair<string, object>(value, domainVal));
                        domainVal.AddRange(EnumerateProperties(r));
                    }
                }
            }
            catch(Exception) {
            }
            return new DocumentProperty {
                PropertyName = Resources.LocalizedText2312
                , PropertyType = MxdInfoPropertyType.JoinOrRelate
                , PropertyValue = relationsList
                , DomainValues = domainValues
            };
        }

        /// <summary>
        /// Yields a display name and string value for each browsable property that carries
        /// DisplayNameLocalizableAttribute. Properties without that attribute are skipped. Because
        /// it is an iterator, it runs only when AddRange enumerates it.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, object>> EnumerateProperties(object input)
        {
            var properties = TypeDescriptor.GetProperties(input, new Attribute[]
            {BrowsableAttribute.Yes}, false);
            if(properties != null && properties.Count > 0) {
                foreach(PropertyDescriptor property in properties) {
                    if (!(property.Attributes.OfType<DisplayNameLocalizableAttribute>().FirstOrDefault() is DisplayNameLocalizableAttribute dn)) {
                        continue;
                    }
                    object obj = null;
                    try {
                        obj = property.GetValue(input);
                        // The property's own converter is preferred, with the type's converter as
                        // a fallback. The value is stored as converter text when a converter
                        // exists.
                        var converter = property.Converter ?? TypeDescriptor.GetConverter(property.PropertyType);
                        if(converter != null) {
                            obj = converter.ConvertToString(obj);
                        }
                    }
                    catch(Exception) {
                        // A getter or converter that throws skips only that property.
                        continue;
                    }
                    string displayName = dn.DisplayName;
                    if(displayName == null) {
                        // A null localized display name falls back to the property's code name.
                        displayName = property.Name;
                    }
                    string name = displayName;
                    yield return new KeyValuePair<string, object>(name, obj);
                }
            } else
                yield break;
        }

        /// <summary>
        /// Parameterless overload bound by the Lazy in the constructor, so the scale list uses the
        /// map given at construction.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, object>> GetScales()
        {
            return GetScales(_mxdMap);
        }
    }
}
