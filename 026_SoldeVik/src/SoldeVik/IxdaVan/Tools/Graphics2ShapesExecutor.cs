using System;
using System.Collections.Generic;
using System.Linq;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Executor that converts map graphics into a feature class.
    /// </summary>
    public sealed class Graphics2ShapesExecutor
    {
        private IMap _map;

        /// <summary>
        /// Gets or sets the map.
        /// </summary>
        /// <value>The map.</value>
        public IMap Map
        {
            get { return _map; }
            set { _map = value; }
        }

        private IGraphicsContainer[] _graphicLayers;

        /// <summary>
        /// Gets or sets the graphics containers to convert.
        /// </summary>
        /// <value>The graphics containers.</value>
        public IGraphicsContainer[] GraphicLayers
        {
            get { return _graphicLayers; }
            set { _graphicLayers = value; }
        }

        private Core.Enums.GraphicsType _graphicsType = Core.Enums.GraphicsType.Point;

        /// <summary>
        /// Gets or sets the type of graphics to convert.
        /// </summary>
        /// <value>The graphics type.</value>
        public Core.Enums.GraphicsType GraphicsType
        {
            get { return _graphicsType; }
            set { _graphicsType = value; }
        }
        private bool _useSelectedGraphics;

        /// <summary>
        /// Convert only the selected graphics
        /// </summary>
        public bool UseSelectedGraphics
        {
            get { return _useSelectedGraphics; }
            set { _useSelectedGraphics = value; }
        }

        private string _outputFeatureClassName;

        /// <summary>
        /// Gets or sets the name of the output feature class.
        /// </summary>
        /// <value>The output feature class name.</value>
        public string OutputFeatureClassName
        {
            get { return _outputFeatureClassName; }
            set { _outputFeatureClassName = value; }
        }

        private object _outputStorage;

        /// <summary>
        /// Gets or sets the workspace or feature dataset that will hold the output feature class.
        /// </summary>
        /// <value>The output storage.</value>
        public object OutputStorage
        {
            get { return _outputStorage; }
            set { _outputStorage = value; }
        }

        /// <summary>
        /// Spatial reference for the output feature class
        /// </summary>
        private ISpatialReference _spatialReference;
        public ISpatialReference SpatialReference
        {
            get { return _spatialReference; }
            set { _spatialReference = value; }
        }

        #region Class Methods

        IFeatureClass _outputFeatureClass;

        public IFeatureClass OutputFeatureClass
        {
            get { return _outputFeatureClass; }
            private set { _outputFeatureClass = value; }
        }

        private bool _addIdField;

        /// <summary>
        /// Gets or sets a value indicating whether an id field is added to the output.
        /// </summary>
        public bool AddIdField
        {
            get { return _addIdField; }
            set { _addIdField = value; }
        }

        private string _idFieldName;

        /// <summary>
        /// Gets or sets the name of the id field.
        /// </summary>
        public string IdFieldName
        {
            get { return _idFieldName; }
            set { _idFieldName = value; }
        }

        private bool _addTextField;

        /// <summary>
        /// Gets or sets a value indicating whether a text field is added to the output.
        /// </summary>
        public bool AddTextField
        {
            get { return _addTextField; }
            set { _addTextField = value; }
        }

        private string _textFieldName;

        /// <summary>
        /// Gets or sets the name of the text field.
        /// </summary>
        public string TextFieldName
        {
            get { return _textFieldName; }
            set { _textFieldName = value; }
        }

        private bool _deleteGraphics;

        /// <summary>
        /// Gets or sets a value indicating whether the converted graphics are deleted.
        /// </summary>
        public bool DeleteGraphics
        {
            get { return _deleteGraphics; }
            set { _deleteGraphics = value; }
        }

        private int _elementCount;

        /// <summary>
        /// Gets or sets the element count.
        /// </summary>
        public int ElementCount
        {
            get { return _elementCount; }
            set { _elementCount = value; }
        }

        private List<int> _fieldMapping;

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        /// <value>The workspace.</value>
        private IWorkspace Workspace
        {
            get
            {
                var featureDataset = OutputStorage as IFeatureDataset;
                var workspace = OutputStorage as IWorkspace;
                return workspace ?? (featureDataset != null ? featureDataset.Workspace : null);
            }
        }

        /// <summary>
        /// Gets the type of the esri geometry.
        /// </summary>
        /// <value>The type of the esri geometry.</value>
        private esriGeometryType EsriGeometryType
        {
            get
            {
                switch (this.GraphicsType)
                {
                    case Core.Enums.GraphicsType.Point:
                        return esriGeometryType.esriGeometryPoint;
                    case Core.Enums.GraphicsType.Polyline:
                        return esriGeometryType.esriGeometryPolyline;
                    case Core.Enums.GraphicsType.Polygon:
                        return esriGeometryType.esriGeometryPolygon;
                    default:
                        return esriGeometryType.esriGeometryPoint;
                }
            }
        }

        /// <summary>
        /// Processes a conversion execution batch.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel)
        {
            var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;
            if (license.NeedHostID)
            {
                var hostId = license.HostID;
                if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.ExpectedHostId)
                    throw new SystemException();
            }

            switch (license.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    var protectionDate = license.ProtectionData.ProtectionDate;
                    DateTime startDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validUntil = DateTime.MaxValue;
                    if (validFrom < startDate)
                        validFrom = startDate;

                    if (license.CreationDate.HasValue && validFrom < license.CreationDate.Value)
                        validFrom = license.CreationDate.Value;

                    if (license.ActivationDate.HasValue)
                    {
                        if (validFrom < license.ActivationDate.Value)
                            validFrom = license.ActivationDate.Value;

                        if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0)
                        {
                            DateTime activationEnd = license.ActivationDate.Value.AddDays(license.ActivationLimit.Value);
                            if (validUntil > activationEnd)
                                validUntil = activationEnd;
                        }
                    }

                    if (license.ExpirationDate.HasValue && license.UseExpirationDate)
                    {
                        if (validUntil > license.ExpirationDate.Value)
                            validUntil = license.ExpirationDate.Value;
                    }

                    if (license.DayLimit.HasValue && license.DayLimit.Value > 0)
                    {
                        DateTime dayLimitEnd = startDate.AddDays(license.DayLimit.Value);
                        if (validUntil > dayLimitEnd)
                            validUntil = dayLimitEnd;
                    }

                    var tolerance = new TimeSpan(1, 0, 0, 0);
                    DateTime utcNow = DateTime.Now.ToUniversalTime();
                    if (!(validFrom <= utcNow + tolerance) || !(utcNow <= validUntil))
                        throw new global::IxdaVan.OutOfMemoryFault087();

                    if (license.UsageType == LicenseUsageType.None)
                        throw new InvalidOperationException();
                    break;
                case LicenseUsageType.Subscription:
                    var daysLeft = license.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        var extraDaysLeft = license.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new global::IxdaVan.MemberAccessFault088();
                    }
                    break;
                case LicenseUsageType.None:
                    throw new global::IxdaVan.NullRefFault089();
                default:
                    throw new SystemException();
            }

            CreateOutputFeatureClass();

            IFields fields = OutputFeatureClass.Fields;
            int idFieldIndex = fields.FindField(IdFieldName);
            int textFieldIndex = fields.FindField(TextFieldName);

            new GraphicsSaverConverter(GraphicLayers, UseSelectedGraphics)
            {
                OutputTable = OutputFeatureClass as ITable,
                IdFieldIndex = idFieldIndex,
                TextFieldIndex = textFieldIndex,
                DeleteGraphics = DeleteGraphics,
                ElementCount = ElementCount
            }.Run(trackCancel, null);

            return OutputFeatureClass;
        }

        /// <summary>
        /// Creates the output feature class.
        /// </summary>
        private void CreateOutputFeatureClass()
        {
            IWorkspace workspace = Workspace;
            string outputName = DatasetUtils.CorrectDatasetName(workspace, this.OutputFeatureClassName.Trim(), true);
            if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputName))
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputName);

            // Construct the output features' fields
            IFieldsEdit requiredFields = (IFieldsEdit)new FeatureClassDescriptionClass().RequiredFields;
            int addedFieldCount = 0;
            IFields outputFields = requiredFields;
            int shapeIndex = FieldExtensionMethods.FindFieldByType(outputFields, esriFieldType.esriFieldTypeGeometry, 0);

            if (shapeIndex > -1)
            {
                var geometryDefEdit = (IGeometryDefEdit)outputFields.get_Field(shapeIndex).GeometryDef;
                geometryDefEdit.GeometryType_2 = EsriGeometryType;
                if (SpatialReference == null)
                {
                    var unknownCoordinateSystemClass = new UnknownCoordinateSystemClass();
                    ((ISpatialReferenceResolution)unknownCoordinateSystemClass).ConstructFromHorizon();
                    ((ISpatialReferenceTolerance)unknownCoordinateSystemClass).SetDefaultXYTolerance();
                    SpatialReference = unknownCoordinateSystemClass;
                }

                geometryDefEdit.SpatialReference_2 = SpatialReference;
            }

            if (AddIdField)
            {
                IFieldEdit idField = new FieldClass();
                idField.AliasName_2 = IdFieldName;
                idField.Name_2 = IdFieldName;
                idField.Editable_2 = true;
                idField.IsNullable_2 = true;
                idField.Required_2 = false;
                idField.Type_2 = esriFieldType.esriFieldTypeInteger;
                ((IFieldsEdit)outputFields).AddField(idField);
                int fieldCount = outputFields.FieldCount;
                addedFieldCount++;
            }

            if (AddTextField)
            {
                IFieldEdit textField = new FieldClass();
                textField.AliasName_2 = TextFieldName;
                textField.Name_2 = TextFieldName;
                textField.Editable_2 = true;
                textField.IsNullable_2 = true;
                textField.Required_2 = false;
                textField.Type_2 = esriFieldType.esriFieldTypeString;
                ((IFieldsEdit)outputFields).AddField(textField);
                int fieldCount = outputFields.FieldCount;
                addedFieldCount++;
            }

            DatasetUtils.CorrectFields(workspace, ref outputFields);
            OutputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputName, SpatialReference, esriFeatureType.esriFTSimple, EsriGeometryType, outputFields, true);
            _fieldMapping = new List<int>(requiredFields.FieldCount + addedFieldCount);
            IList<int> fieldMapping = _fieldMapping;
            FieldExtensionMethods.UpdateFieldMapping(outputFields, OutputFeatureClass.Fields, workspace as ISQLSyntax, ref fieldMapping);
            _fieldMapping[FieldExtensionMethods.FindFieldByType(OutputFeatureClass.Fields, esriFieldType.esriFieldTypeOID, 0)] = -1;
            _fieldMapping[FieldExtensionMethods.FindFieldByType(OutputFeatureClass.Fields, esriFieldType.esriFieldTypeGeometry, 0)] = -1;
        }

        #endregion
	}

    /// <summary>
    /// Graphic to feature class converter. (Uses data converter library).
    /// </summary>
    public class GraphicsSaverConverter : global::IxdaVan.EmptyCursorSource
    {
        #region Class Members

        public readonly IGraphicsContainer[] GraphicsContainers;
        public readonly bool UseSelection;

        private int _idFieldIndex;
        /// <summary>
        /// Gets or sets the id field index.
        /// </summary>
        /// <value>The id field index.</value>
        public int IdFieldIndex
        {
            get { return _idFieldIndex; }
            set { _idFieldIndex = value; }
        }

        private int _textFieldIndex;
        /// <summary>
        /// Gets or sets the text field index.
        /// </summary>
        /// <value>The text field index.</value>
        public int TextFieldIndex
        {
            get { return _textFieldIndex; }
            set { _textFieldIndex = value; }
        }

        private bool _deleteGraphics;
        /// <summary>
        /// Gets or sets a value indicating whether the converted graphics are deleted after the conversion.
        /// </summary>
        /// <value>true if the graphics are deleted; otherwise, false.</value>
        public bool DeleteGraphics
        {
            get { return _deleteGraphics; }
            set { _deleteGraphics = value; }
        }

        private int _elementCount;
        /// <summary>
        /// Gets or sets the element count.
        /// </summary>
        /// <value>The element count.</value>
        public int ElementCount
        {
            get { return _elementCount; }
            set { _elementCount = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsSaverConverter"/> class.
        /// </summary>
        /// <param name="graphicsContainers">The graphics containers to convert.</param>
        /// <param name="useSelection">if set to <c>true</c> [use selection].</param>
        public GraphicsSaverConverter(IGraphicsContainer[] graphicsContainers, bool useSelection)
        {
            this.GraphicsContainers = graphicsContainers;
            this.UseSelection = useSelection;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Deletes the converted graphics.
        /// </summary>
        /// <param name="trackCancel"></param>
        private void RemoveFeatures(TrackCancelHelper trackCancel)
        {
            int idx = 0;
            var geoType = ((IFeatureClass)OutputTable).ShapeType;
            foreach (IGraphicsContainer graphicsContainer in this.GraphicsContainers)
            {
                foreach (IElement element in (this.UseSelection ? LayerUtils.GetSelectedElements(graphicsContainer) : LayerUtils.GetElements(graphicsContainer)).EnumerateGroups().ToList())
                {
                    var geo = element.Geometry;
                    if (!GeometryUtils.IsNullOrEmpty(geo) && geo.GeometryType == geoType)
                    {
                        trackCancel.Step();
                        idx++;
                        if (idx % 100 == 0)
                            trackCancel.Message = string.Format("Deleting graphics ({0} / {1})", idx, this.ElementCount);
                        graphicsContainer.Delete(element);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the operator.
        /// </summary>
        /// <param name="inputCursor">The input cursor.</param>
        /// <returns></returns>
        protected override global::IxdaVan.AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new global::IxdaVan.GraphicsSaverWorker(this);
        }

        /// <summary>
        /// Deletes the source graphics after the conversion when requested.
        /// </summary>
        /// <param name="tracker">The track cancel object.</param>
        protected override void AfterExecution(TrackCancelHelper tracker)
        {
            if (this.DeleteGraphics)
            {
                this.RemoveFeatures(tracker);
            }
        }

        #endregion
    }
}
