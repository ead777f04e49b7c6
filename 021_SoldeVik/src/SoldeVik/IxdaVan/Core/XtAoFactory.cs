using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// <para>This class acts as abstract factory to construct and retrieve the IxdaVan interfaces.</para>
    /// <para>The member functions in this class should be called in order to produce new instances
    /// of IxdaVan interfaces.</para>
    /// <para>The singleton pattern is used to implement this class, which is the only allowed instance of
    /// the abstract factory in the program.</para>
    /// </summary>
	public class XtAoFactory
	{
		#region Singleton Implementation
		
		/// <summary>
        /// The singleton instance hold by this class itself.
		/// </summary>
        private static XtAoFactory instance;

        /// <summary>
        /// A private constructor. This would prevent generating an instance using "new".
        /// </summary>
        private XtAoFactory()
        {
        }

        /// <summary>
        /// Creates the instance if necessay.
        /// </summary>
        public static XtAoFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XtAoFactory();
                }
                return instance;
            }
        }


        /// <summary>
        /// <para>This function creates instances of IXtDocument.</para>
        /// </summary>
        /// <param name="document">
        /// The IDocument to be cast to IXtDocument.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtDocument interface</returns>
        public IXtDocument ConstructXtDocument(IDocument document)
        {
            return new XtDocument(new DocumentBridge(document));
        }

        /// <summary>
        /// Gets the IxdaVan document using the SoldeVik.Utils.
        /// </summary>
        /// <returns>The IxdaVan document.</returns>
        public IXtDocument GetXtDocument()
        {
            return this.ConstructXtDocument(ArcGisUtils.Application.Document);
        }

        /// <summary>
        /// <para>This function creates instances of IXtMap.</para>
        /// </summary>
        /// <param name="aoMap">
        /// The IMap to be cast to IXtMap.
        /// </param>             
        /// <returns>An IxdaVan object implemented IXtMap interface</returns>
        public IXtMap ConstructXtMap(IMap aoMap)
        {
            return new XtMap(new MapBridge(aoMap));
        }

        internal IXtLayerBridge CreateLayerBridge(ILayer aoLayer)
        {
            IXtLayerBridge layerBridge;
            if (aoLayer is IFeatureLayer)
            {
                layerBridge = new FeatureLayerAdapter(aoLayer as IFeatureLayer);
            }
            else if (aoLayer is IGroupLayer)
            {
                layerBridge = new GroupLayerAdapter(aoLayer as IGroupLayer);
            }
            else
            {
                layerBridge = new LayerBridge(aoLayer);
            }
            return layerBridge;
        }

        /// <summary>
        /// <para>This function creates instances of IXtLayer.</para>
        /// </summary>
        /// <param name="aoLayer">
        /// The ILayer to be cast to IXtLayer.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtLayer interface</returns>
        public IXtLayer ConstructLayer(ILayer aoLayer)
        {
            var xtLayer = XtBaseLayer.CreateXtLayer(CreateLayerBridge(aoLayer));
            return xtLayer;
        }

        internal IXtStandaloneTableBridge CreateStandaloneTableBridge(IStandaloneTable standaloneTable)
        {
            var bridge = new StandaloneTableBridge(standaloneTable);
            return bridge;
        }

        /// <summary>
        /// <para>This function creates instances of IXtStandaloneTable.</para>
        /// </summary>
        /// <param name="standaloneTable">
        /// The IStandaloneTable to be cast to IXtStandaloneTable.</param>               
        /// <returns>An IxdaVan object implemented IXtStandaloneTable interface</returns>
        public IXtStandaloneTable ConstructStandaloneTable(IStandaloneTable standaloneTable)
        {
            return new global::IxdaVan.StandaloneTable(this.CreateStandaloneTableBridge(standaloneTable));
        }

        /// <summary>
        /// <para>This function creates instances of IXtTable.</para>
        /// </summary>
        /// <param name="table">
        /// The ITable to be cast to IXtTable.</param>               
        /// <returns>An IxdaVan object implemented IXtTable interface</returns>
        public IXtTable ConstructXtTable(ITable table)
        {
            return new XtTableWrapper(new EsriTableBridge(table));
        }

        /// <summary>
        /// <para>This function gets the IXtFields implementation according to the IClass descriptor.</para>
        /// </summary>
        /// <param name="class">
        /// The IClass descriptor.
        /// </param>              
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields GetFields(IClass @class)
        {
            var layerFields = @class as ILayerFields;
            if (layerFields != null)
            {
                return this.GetFields(layerFields);
            }

            var tableFields = @class as ITableFields;
            if (tableFields != null)
            {
                return this.GetFields(tableFields);
            }

            return this.ConstructXtFields(@class.Fields);
        }

        /// <summary>
        /// <para>This function gets the IXtFields implementation according to the ILayerFields descriptor.</para>
        /// </summary>
        /// <param name="layerFields">
        /// The ILayerFields descriptor.
        /// </param>      
        /// <param name="useFieldInfo">
        /// Indicate whether the fields should be displayed and ordered as the FieldInfo.
        /// </param>        
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields GetFields(ILayerFields layerFields, bool useFieldInfo = true)
        {
            if (layerFields == null)
            {
                throw new ArgumentNullException("layerFields");
            }
            if (useFieldInfo)
            {
                var orderedFields = layerFields as IOrderedLayerFields;
                if (orderedFields != null)
                {
                    var fieldInfos = orderedFields.FieldInfos;
                    var newFields = new FieldsClass();
                    var fieldInfoList = new List<IFieldInfo>(fieldInfos.Count);
                    var count = fieldInfos.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var fieldName = fieldInfos.FieldName[i];
                        var index = layerFields.FindField(fieldName);
                        if (index < 0)
                        {
                            continue;
                        }

                        newFields.AddField(layerFields.Field[index]);
                        fieldInfoList.Add(layerFields.FieldInfo[index]);
                    }

                    return new XtFields(new FieldsBridge(newFields, fieldInfoList.ToArray()));
                }
            }

            IFields iFields = null;
            if (layerFields is IDisplayTable)
            {
                iFields = ((IDisplayTable)layerFields).DisplayTable.Fields;
            }
            else if (layerFields is IClass)
            {
                iFields = ((IClass)layerFields).Fields;
            }

            return this.ConstructXtFields(iFields);
        }

        /// <summary>
        /// <para>This function gets the IXtFields implementation according to the ITableFields descriptor.</para>
        /// </summary>
        /// <param name="tableFields">
        /// The ITableFields descriptor.
        /// </param>      
        /// <param name="useFieldInfo">
        /// Indicate whether the fields should be displayed and ordered as the FieldInfo.
        /// </param>        
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields GetFields(ITableFields tableFields, bool useFieldInfo = true)
        {
            if (tableFields == null)
            {
                throw new ArgumentNullException("tableFields");
            }
            if (useFieldInfo)
            {
                var orderedFields = tableFields as IOrderedLayerFields;
                if (orderedFields != null)
                {
                    var fieldInfos = orderedFields.FieldInfos;
                    var newFields = new FieldsClass();
                    var fieldInfoList = new List<IFieldInfo>(fieldInfos.Count);
                    var count = fieldInfos.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var fieldName = fieldInfos.FieldName[i];
                        var index = tableFields.FindField(fieldName);
                        if (index < 0)
                        {
                            continue;
                        }

                        newFields.AddField(tableFields.Field[index]);
                        fieldInfoList.Add(tableFields.FieldInfo[index]);
                    }

                    return new XtFields(new FieldsBridge(newFields, fieldInfoList.ToArray()));
                }
            }

            IFields iFields = null;
            if (tableFields is IDisplayTable)
            {
                iFields = ((IDisplayTable)tableFields).DisplayTable.Fields;
            }
            else if (tableFields is IClass)
            {
                iFields = ((IClass)tableFields).Fields;
            }

            return this.ConstructXtFields(iFields);
        }

        internal IXtDomainBridge CreateDomainBridge(IDomain domain)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            switch (domain.Type)
            {
                case esriDomainType.esriDTRange:
                    return new RangeDomainBridge(domain as IRangeDomain);
                case esriDomainType.esriDTCodedValue:
                    return new CodedValueDomainBridge(domain as ICodedValueDomain);
            }

            return null;
        }

        /// <summary>
        /// <para>This function creates instances of IXtDomainManager.</para>
        /// </summary>
        /// <param name="workspaceNames">
        /// Indicates the IEnumerable of IWorkspaceName instances from which the domains should be collected.
        /// </param>
        /// <param name="databasesHistory">
        /// Indicates the IEnumerable of string instances that represent the databases opened in the history.
        /// </param>
        /// <param name="selectedWorkspaceName">
        /// The workspaceName which contains domain to be selected.
        /// </param>
        /// <returns>An IxdaVan object implemented IXtDomainManager interface</returns>
        public XtDomainManager ConstructXtDomainManager(IEnumerable<IWorkspaceName> workspaceNames,
                                                        IEnumerable<string> databasesHistory,
                                                        IWorkspaceName selectedWorkspaceName = null)
        {
            if (workspaceNames == null)
            {
                throw new ArgumentNullException("workspaceNames");
            }

            return new WorkspaceDomainManager(workspaceNames, databasesHistory, selectedWorkspaceName);
        }

        /// <summary>
        /// <para>This function creates instances of IXtField.</para>
        /// </summary>
        /// <param name="field">
        /// The IField to be cast to IXtField.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtField interface</returns>
        public IXtField ConstructXtField(IField field)
        {
            return new XtField(new FieldBridge(field));
        }

        /// <summary>
        /// <para>This function creates instances of IXtField.</para>
        /// </summary>        
        /// <returns>An IxdaVan object implemented IXtField interface</returns>
        public IXtField ConstructXtField()
        {
            return this.ConstructXtField(new FieldClass());
        }

        /// <summary>
        /// <para>This function creates instances of XtGeometryField.</para>
        /// </summary>
        /// <param name="geometryType">
        /// Indicates the geometry type of this geometry field.
        /// </param>
        /// <param name="spatialReference">
        /// Indicates the spatial reference.
        /// </param>
        /// <param name="hasZ">
        /// Indicates whether the geometry has z value.
        /// </param>
        /// <param name="hasM">
        /// Indicates whether the geometry has m value
        /// </param>
        /// <returns>An IxdaVan object implemented XtGeometryField interface</returns>
        public IXtField ConstructXtGeometryField(XtGeometryType geometryType, IXtSpatialReference spatialReference, bool hasZ = false, bool hasM = false)
        {
            IFieldEdit fieldEdit = new FieldClass();
            IGeometryDefEdit geometryDefEdit = new GeometryDefClass();
            geometryDefEdit.GeometryType = geometryType.ToEsriGeometryType();
            geometryDefEdit.SpatialReference = spatialReference != null && spatialReference.Bridge != null ? spatialReference.Bridge.OriginalObject as ISpatialReference : null;
            geometryDefEdit.HasZ = hasZ;
            geometryDefEdit.HasM = hasM;
            fieldEdit.GeometryDef = geometryDefEdit;
            fieldEdit.Type = esriFieldType.esriFieldTypeGeometry;
            return this.ConstructXtField(fieldEdit);
        }

        /// <summary>
        /// <para>This function creates instances of XtRasterField.</para>
        /// </summary>
        /// <param name="description">
        /// The description string to represent this raster field.
        /// </param>
        /// <param name="spatialReference">
        /// The IXtSpatialReference instance to indicates the spatial reference.
        /// </param>
        /// <param name="isManaged">
        /// Indicates whether the dataset is in managed mode.
        /// </param>
        /// <returns>An IxdaVan object implemented XtRasterField interface</returns>
        public IXtField ConstructXtRasterField(string description, IXtSpatialReference spatialReference, bool isManaged)
        {
            IFieldEdit2 fieldEdit = new FieldClass();
            IRasterDef rasterDef = new RasterDefClass();
            rasterDef.Description = description;
            rasterDef.SpatialReference = spatialReference != null && spatialReference.Bridge != null ? spatialReference.Bridge.OriginalObject as ISpatialReference : null;
            rasterDef.IsManaged = isManaged;
            fieldEdit.RasterDef = rasterDef;
            fieldEdit.Type = esriFieldType.esriFieldTypeRaster;
            return this.ConstructXtField(fieldEdit);
        }

        /// <summary>
        /// <para>This function creates instances of IXtField.</para>
        /// </summary>
        /// <param name="name">
        /// The field name.
        /// </param>
        /// <param name="fieldType">
        /// The field type.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtField interface</returns>
        public IXtField ConstructXtField(string name, XtFieldType fieldType)
        {
            IField field = new FieldClass();
            IFieldEdit fieldEdit = (IFieldEdit)field;
            fieldEdit.Name = name;
            fieldEdit.AliasName = name;
            fieldEdit.Type = fieldType.ToEsriFieldType();
            return this.ConstructXtField(field);
        }

        /// <summary>
        /// <para>This function creates instances of IXtField.</para>
        /// </summary>
        /// <param name="name">
        /// The field name.
        /// </param>          
        /// <returns>An IxdaVan object implemented IXtField interface</returns>
        public IXtField ConstructXtField(string name)
        {
            IField field = new FieldClass();
            IFieldEdit fieldEdit = (IFieldEdit)field;
            fieldEdit.Name = fieldEdit.AliasName = name;
            return this.ConstructXtField(field);
        }

        /// <summary>
        /// <para>This function creates instances of IXtFields.</para>
        /// </summary>
        /// <param name="fields">
        /// The IFields to be cast to IXtFields.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields ConstructXtFields(IFields fields)
        {
            return new XtFields(new FieldsBridge(fields));
        }

        /// <summary>
        /// <para>This function creates instances of IXtFields.</para>
        /// </summary>                
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields ConstructXtFields()
        {
            return this.ConstructXtFields(new FieldsClass());
        }

        /// <summary>
        /// <para>This function creates instances of IXtFields for table.</para>
        /// </summary>
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields ConstructTableXtFields()
        {
            return this.ConstructXtFields(new ObjectClassDescriptionClass().RequiredFields);
        }

        /// <summary>
        /// <para>This function creates instances of IXtFields for feature class.</para>
        /// </summary>
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields ConstructFeatureClassXtFields()
        {
            return this.ConstructXtFields(new FeatureClassDescriptionClass().RequiredFields);
        }

        /// <summary>
        /// <para>This function creates instances of IXtFields for feature class.</para>
        /// </summary>
        /// <param name="spatialReference">The spatial reference contained in this feature class.</param>
        /// <param name="geometryType">The type of geometry of spatial reference contained</param>
        /// <param name="hasZ">Indicates whether it supports Z value in terms of geometry.</param>
        /// <param name="hasM">Indicates whether it supports M value in terms of geometry.</param>
        /// <returns>An IxdaVan object implemented IXtFields interface</returns>
        public IXtFields ConstructFeatureClassXtFields(ISpatialReference spatialReference, esriGeometryType geometryType, bool hasZ = false, bool hasM = false)
        {
            if (geometryType != esriGeometryType.esriGeometryMultiPatch && geometryType != esriGeometryType.esriGeometryMultipoint
                && geometryType != esriGeometryType.esriGeometryPoint && geometryType != esriGeometryType.esriGeometryPolygon
                && geometryType != esriGeometryType.esriGeometryPolyline)
            {
                throw new ArgumentException("Only point and polyline geometry types are supported!", "geometryType");                
            }

            var fields = new FeatureClassDescriptionClass().RequiredFields;
            var shapeIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
            if (shapeIndex >= 0)
            {
                var shapeField = fields.Field[shapeIndex];
                if (shapeField != null)
                {
                    var geometryDef = (IGeometryDefEdit)shapeField.GeometryDef;
                    geometryDef.SpatialReference = spatialReference;
                    geometryDef.GeometryType = geometryType;
                    geometryDef.HasZ = hasZ;
                    geometryDef.HasM = hasM;
                }
            }

            return this.ConstructXtFields(fields);
        }

        /// <summary>
        /// <para>This function creates instances of IXtRow.</para>
        /// </summary>
        /// <param name="row">
        /// The IRow to be cast to IXtRow.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtRow interface</returns>
        public IXtRow ConstructXtRow(IRow row)
        {
            return new RowAdapter(new RowBridge(row));
        }

        /// <summary>
        /// <para>This function creates instances of IXtSpatialReference.</para>
        /// </summary>
        /// <param name="spatialReference">
        /// The ISpatialReference to be cast to IXtSpatialReference.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtSpatialReference interface</returns>
        public IXtSpatialReference ConstructXtSpatialReference(ISpatialReference spatialReference)
        {
            return XtSpatialReference.Create(new SpatialReferenceBridge(spatialReference));
        }

        /// <summary>
        /// <para>This function creates instances of IXtSpatialReference for unknow spatial reference.</para>
        /// </summary>
        /// <returns>An IxdaVan object implemented IXtSpatialReference interface</returns>
        public IXtSpatialReference ConstructXtUnknownSpatialReference()
        {
            UnknownCoordinateSystemClass uknowCoordinateSystem = new UnknownCoordinateSystemClass();
            uknowCoordinateSystem.SetDefaultXYResolution();
            uknowCoordinateSystem.SetDefaultZResolution();
            uknowCoordinateSystem.SetDefaultMResolution();
            return this.ConstructXtSpatialReference(uknowCoordinateSystem);
        }

        /// <summary>
        /// <para>This function creates instances of IXtWorkspace.</para>
        /// </summary>
        /// <param name="workspace">
        /// The IWorkspace to be cast to IXtWorkspace.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtWorkspace interface</returns>
        public IXtWorkspace ConstructXtWorkspace(IWorkspace workspace)
        {
            return new BridgedWorkspace(new EsriWorkspaceBridge(workspace));
        }

        /// <summary>
        /// <para>This function creates instances of IXtFeatureDataset.</para>
        /// </summary>
        /// <param name="featureDataset">
        /// The IFeatureDataset to be cast to IXtFeatureDataset.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtFeatureDataset interface</returns>
        public IXtFeatureDataset ConstructXtFeatureDataset(IFeatureDataset featureDataset)
        {
            return new FeatureDataset2(new FeatureDatasetBridge(featureDataset));
        }

        /// <summary>
        /// <para>This function creates instances of IXtRasterDataset.</para>
        /// </summary>
        /// <param name="rasterDataset">
        /// The IRasterDataset to be cast to IXtRasterDataset.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtRasterDataset interface</returns>
        public IXtRasterDataset ConstructXtRasterDataset(IRasterDataset rasterDataset)
        {
            return new XtRasterDataset(new EsriRasterDatasetBridge(rasterDataset));
        }

        /// <summary>
        /// <para>This function creates instances of IXtExtent.</para>
        /// </summary>
        /// <param name="envelope">
        /// The IEnvelope to be cast to IXtExtent.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtExtent interface</returns>
        public XtEnvelope ConstructXtExtent(IEnvelope envelope)
        {
            return this.ConstructXtGeometry(envelope) as XtEnvelope;
        }

        /// <summary>
        /// <para>This function creates instances of IXtGeometry.</para>
        /// </summary>
        /// <param name="geometry">
        /// The IGeometry to be cast to IXtGeometry.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtGeometry interface</returns>
        public IXtGeometry ConstructXtGeometry(IGeometry geometry)
        {
            return XtGeometry.CreateXtGeometry(new EsriGeometryBridge(geometry));
        }

        /// <summary>
        /// <para>This function creates instances of IXtUID.</para>
        /// </summary>
        /// <param name="uid">
        /// The IUID to be cast to IXtUID.
        /// </param>               
        /// <returns>An IxdaVan object implemented IXtUID interface</returns>
        public IXtUID ConstructXtUID(IUID uid)
        {
            return new UidWrapper(new EsriUidBridge(uid));
        }

        /// <summary>
        /// <para>
        /// This function generates a new IXtUID.
        /// </para>               
        /// </summary>
        /// <returns>An IxdaVan object implemented IXtUID interface</returns>
        public IXtUID GenerateXtUID()
        {
            return new UidWrapper(new EsriUidBridge());
        }            
        #endregion
	}
}
