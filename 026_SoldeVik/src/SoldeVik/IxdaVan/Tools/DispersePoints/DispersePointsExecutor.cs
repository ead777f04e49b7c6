/*
 * Runs a point-dispersal job on a point feature layer. It checks the licence, validates the
 * settings, converts the tolerance and radius from MeasureUnits into the input's spatial
 * reference, builds the output point feature class (and, if asked, a polyline leader-line class),
 * then passes itself to a runner that does the dispersal. The executor is also the
 * IDisperseParameters object that the runner reads, so FieldMapping, the added-field indexes,
 * OutputPointsFC and OutputLinesFC must be prepared before Run is called. Output edits happen
 * inside edit sessions, and shapefile outputs get a spatial index afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using ObriNo.Licensing.Core;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools.DispersePoints
{
    /// <summary>
    /// Defines the Dispersing Points Executor class.
    /// </summary>
    public class DispersePointsExecutor : IDisperseParameters
    {
        #region Private Members ...
        /// <summary>
        /// Tolerance and radius in the units of the input's spatial reference. Only Execute sets
        /// them, and the read-only Real* properties expose them.
        /// </summary>
        private double _realTolerance;
        private double _realDisperseRadius;
        private double _tolerance;
        private double _disperseRadius;
        private ESRI.ArcGIS.esriSystem.esriUnits _measureUnits;
        private DisperseMethod _method;
        private bool _generateLeaderLines;
        /// <summary>
        /// Holds either an IFeatureDataset or an IWorkspace, and outputPointsStorageWorkspace
        /// resolves whichever it is.
        /// </summary>
        private object _outputPointsStorage;
        private string _outputPointsFCName;
        private object _outputLinesStorage;
        private string _outputLinesFCName;
        private bool _addOID;
        private string _oidFieldName;
        private bool _addX;
        private string _xFieldName;
        private bool _addY;
        private string _yFieldName;
        private bool _createSpatialIndex;
        private IFeatureLayer _inputLayer;
        private bool _useSelectedFeatures;
        private DispersePattern _pattern;
        /// <summary>
        /// Positions of the optional OID, X and Y fields in OutputPointsFC.Fields. Each is -1 when
        /// its Add* flag is off.
        /// </summary>
        private int _oidFieldIndex;
        private int _xFieldIndex;
        private int _yFieldIndex;
        private IFeatureClass _outputPointsFC;
        private IFeatureClass _outputLinesFC;
        /// <summary>
        /// Filled by CloneFields and then UpdateFieldMapping. It is indexed by the position of a
        /// field in the output point class, and the OID and geometry positions are set to -1.
        /// </summary>
        private List<int> _fieldMapping;
        private Dictionary<int, IGeometry> _outputPoints;
        #endregion

        #region Properties ...
        /// <summary>
        /// Returns the workspace of a feature dataset, or the storage itself when it is a
        /// workspace. It returns null when the storage is neither.
        /// </summary>
        private IWorkspace outputPointsStorageWorkspace
        {
            get
            {
                IFeatureDataset featureDS = this.OutputPointsStorage as IFeatureDataset;
                if (featureDS != null)
                    return featureDS.Workspace;

                return this.OutputPointsStorage as IWorkspace;
            }
        }


        /// <summary>
        /// Resolves OutputLinesStorage the same way: a feature dataset gives its workspace,
        /// otherwise the storage is cast to IWorkspace.
        /// </summary>
        private IWorkspace outputLinesStorageWorkspace
        {
            get
            {
                IFeatureDataset featureDS = this.OutputLinesStorage as IFeatureDataset;
                if (featureDS != null)
                    return featureDS.Workspace;

                return this.OutputLinesStorage as IWorkspace;
            }
        }


        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        /// <value>The tolerance value.</value>
        public double Tolerance { get { return _tolerance; } set { _tolerance = value; } }


        /// <summary>
        /// Expressed in MeasureUnits. validateParameters requires it to be greater than zero and
        /// greater than Tolerance.
        /// </summary>
        public double DisperseRadius { get { return _disperseRadius; } set { _disperseRadius = value; } }


        public esriUnits MeasureUnits { get { return _measureUnits; } set { _measureUnits = value; } }


        public DisperseMethod Method { get { return _method; } set { _method = value; } }


        public bool GenerateLeaderLines { get { return _generateLeaderLines; } set { _generateLeaderLines = value; } }


        public object OutputPointsStorage { get { return _outputPointsStorage; } set { _outputPointsStorage = value; } }


        public string OutputPointsFCName { get { return _outputPointsFCName; } set { _outputPointsFCName = value; } }


        public object OutputLinesStorage { get { return _outputLinesStorage; } set { _outputLinesStorage = value; } }


        public string OutputLinesFCName { get { return _outputLinesFCName; } set { _outputLinesFCName = value; } }


        /// <summary>
        /// Gets or sets a value indicating whether add OID.
        /// </summary>
        public bool AddOID { get { return _addOID; } set { _addOID = value; } }


        public string OIDFieldName { get { return _oidFieldName; } set { _oidFieldName = value; } }


        public bool AddX { get { return _addX; } set { _addX = value; } }


        public string XFieldName { get { return _xFieldName; } set { _xFieldName = value; } }


        public bool AddY { get { return _addY; } set { _addY = value; } }


        public string YFieldName { get { return _yFieldName; } set { _yFieldName = value; } }


        /// <summary>
        /// Gets or sets a value indicating whether create spatial index.
        /// </summary>
        public bool CreateSpatialIndex { get { return _createSpatialIndex; } set { _createSpatialIndex = value; } }


        /// <summary>
        /// Gets or sets the input layer.
        /// </summary>
        /// <value>The input layer.</value>
        public IFeatureLayer InputLayer { get { return _inputLayer; } set { _inputLayer = value; } }


        /// <summary>
        /// Gets or sets a value indicating whether [use selected features].
        /// </summary>
        public bool UseSelectedFeatures { get { return _useSelectedFeatures; } set { _useSelectedFeatures = value; } }


        /// <summary>
        /// Stays 0 until Execute converts Tolerance. The same holds for RealDisperseRadius.
        /// </summary>
        public double RealTolerance { get { return _realTolerance; } }


        public double RealDisperseRadius { get { return _realDisperseRadius; } }


        public DispersePattern Pattern { get { return _pattern; } set { _pattern = value; } }


        /// <summary>
        /// After prepareOutputPointsLayer, this is the position of the added field in the created
        /// class, found again by name.
        /// </summary>
        public int OIDFieldIndex { get { return _oidFieldIndex; } set { _oidFieldIndex = value; } }


        public int XFieldIndex { get { return _xFieldIndex; } set { _xFieldIndex = value; } }


        public int YFieldIndex { get { return _yFieldIndex; } set { _yFieldIndex = value; } }


        public IFeatureClass OutputPointsFC { get { return _outputPointsFC; } set { _outputPointsFC = value; } }


        public IFeatureClass OutputLinesFC { get { return _outputLinesFC; } set { _outputLinesFC = value; } }


        public List<int> FieldMapping { get { return _fieldMapping; } set { _fieldMapping = value; } }


        public Dictionary<int, IGeometry> OutputPoints { get { return _outputPoints; } set { _outputPoints = value; } }
        #endregion

        #region Execution
        /// <summary>
        /// Executes the process.
        /// </summary>
        /// <param name="trackCancel">The track cancel.</param>
        /// <returns>Returns true if the execution was a success, false otherwise.</returns>
        public bool Execute(ITrackCancel trackCancel)
        {
            // The licence check runs first, so a licence failure throws before any parameter is
            // checked or any existing output is deleted.
            ValidateProductUsage();

            bool success = false;

            // Validate parameters.
            this.validateParameters();

            // Both values are converted with the input feature class's spatial reference. The
            // runner can therefore read RealTolerance and RealDisperseRadius in that reference's
            // units.
            _realTolerance = UnitConverter.ConvertUnits(this.Tolerance, this.MeasureUnits, ((IGeoDataset)this.InputLayer.FeatureClass).SpatialReference);
            _realDisperseRadius = UnitConverter.ConvertUnits(this.DisperseRadius, this.MeasureUnits, ((IGeoDataset)this.InputLayer.FeatureClass).SpatialReference);

            using (TrackCancelHelper trackCancelHelper = new TrackCancelHelper(trackCancel))
            {
                // Prepare output layers.
                this.prepareOutputPointsLayer();
                // Checks for cancellation between preparation steps. By then the outputs may
                // already have been deleted and recreated.
                trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                if (GenerateLeaderLines)
                {
                    this.prepareOutputLinesLayer();
                    trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                }

                // Create server.
                IDispersePointsRunner dispersePointsServer;
                // DisperseMethod.Position selects DispersePointsTask, and every other method value
                // selects DispersePointsClusterer.
                if (this.Method == DisperseMethod.Position)
                    dispersePointsServer = new DispersePointsTask();
                else
                    dispersePointsServer = new DispersePointsClusterer();

                // The lines get their own edit session only when their workspace path differs from
                // the points path, compared case-insensitively. When both outputs share a path,
                // the single points session covers them, so no second edit is started on the same
                // workspace.
                EditSession pointsOutputWorkspaceContextHolder = new EditSession(this.outputPointsStorageWorkspace);
                EditSession linesOutputWorkspaceContextHolder = null;
                if (GenerateLeaderLines && (string.Compare(this.outputLinesStorageWorkspace.PathName, this.outputPointsStorageWorkspace.PathName, true) != 0))
                    linesOutputWorkspaceContextHolder = new EditSession(this.outputLinesStorageWorkspace);

                // Becomes true only when BeginEdit or Run throws. EndEdit receives that flag for
                // both sessions, and the exception is then rethrown, so the spatial index step is
                // skipped.
                bool holding = false;
                try
                {
                    pointsOutputWorkspaceContextHolder.BeginEdit();
                    if (linesOutputWorkspaceContextHolder != null)
                        linesOutputWorkspaceContextHolder.BeginEdit();

                    success = dispersePointsServer.Run(this, trackCancelHelper);
                }
                catch
                {
                    holding = true;
                    throw;
                }
                finally
                {
                    pointsOutputWorkspaceContextHolder.EndEdit(holding);

                    if (linesOutputWorkspaceContextHolder != null)
                        linesOutputWorkspaceContextHolder.EndEdit(holding);
                }

                // A spatial index is built only for shapefile workspaces. This happens after both
                // edit sessions have ended, and it runs whether Run returned true or false.
                if (CreateSpatialIndex)
                {
                    if ((this.OutputPointsFC != null) &&
                        (this.outputPointsStorageWorkspace.IsShapefileWorkspace()))
                    {
                        FeatureClassUtils.CreateSpatialIndex(this.OutputPointsFC);
                    }
                }

                // Same shapefile-only indexing for the leader-line class. OutputLinesFC is null
                // when leader lines were not prepared, so the check skips it.
                if (CreateSpatialIndex)
                {
                    if ((this.OutputLinesFC != null) &&
                        (this.outputLinesStorageWorkspace.IsShapefileWorkspace()))
                    {
                        FeatureClassUtils.CreateSpatialIndex(this.OutputLinesFC);
                    }
                }
            }

            return success;
        }
        #endregion

        #region Private Members ...
        /// <summary>
        /// Throws when the current licence does not permit use. If the licence needs a host ID,
        /// that ID must be present and equal to the machine code. The usage type then chooses how
        /// time limits are checked.
        /// </summary>
        private static void ValidateProductUsage()
        {
            var license = TimeLimitedLicense.Lic;

            if (license.NeedHostID)
            {
                if (!license.HostID.HasValue || license.HostID.Value != MachineIdentity.MachineCode)
                    throw new NotSupportedFault053();
            }

            switch (license.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        // A missing protection date becomes year 1, so it never moves validFrom
                        // later. It also serves as the base for DayLimit.
                        DateTime protectionDate = license.ProtectionData.ProtectionDate.HasValue ? license.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
                        DateTime validFrom = DateTime.MinValue;
                        DateTime validTo = DateTime.MaxValue;

                        // validFrom ends up as the latest of the protection date, the creation
                        // date and the activation date, whichever of these are present.
                        if (validFrom < protectionDate)
                            validFrom = protectionDate;

                        if (license.CreationDate.HasValue && validFrom < license.CreationDate.Value)
                            validFrom = license.CreationDate.Value;

                        if (license.ActivationDate.HasValue)
                        {
                            if (validFrom < license.ActivationDate.Value)
                                validFrom = license.ActivationDate.Value;

                            // Only a positive activation limit counts. For example, activation
                            // date A with a limit of 30 caps validTo at A plus 30 days.
                            if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0)
                            {
                                DateTime activationEnd = license.ActivationDate.Value.AddDays((double)license.ActivationLimit.Value);
                                if (validTo > activationEnd)
                                    validTo = activationEnd;
                            }
                        }

                        // The expiration date counts only when UseExpirationDate is set. It can
                        // only pull validTo earlier, never push it later.
                        if (license.ExpirationDate.HasValue && license.UseExpirationDate && validTo > license.ExpirationDate.Value)
                            validTo = license.ExpirationDate.Value;

                        // A positive DayLimit counts its days from the protection date, not from
                        // activation. The earliest of all the end limits wins.
                        if (license.DayLimit.HasValue && license.DayLimit.Value > 0)
                        {
                            DateTime dayLimitEnd = protectionDate.AddDays((double)license.DayLimit.Value);
                            if (validTo > dayLimitEnd)
                                validTo = dayLimitEnd;
                        }

                        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
                        DateTime now = DateTime.Now.ToUniversalTime();
                        // The current time is taken in UTC. Use is allowed from one day before
                        // validFrom through validTo inclusive, and outside that range a plain
                        // Exception is thrown.
                        if (!(validFrom <= now + oneDay) || !(now <= validTo))
                            throw new Exception();

                        if (license.UsageType == LicenseUsageType.None)
                            throw new Exception();
                        break;
                    }
                // A subscription fails only when the days left are known and not positive and the
                // extra days are missing or also not positive. When DaysLeftByUsageType has no
                // value, the check passes.
                case LicenseUsageType.Subscription:
                    if (license.DaysLeftByUsageType.HasValue && license.DaysLeftByUsageType.Value.TotalSeconds <= 0d)
                    {
                        if (!license.ExtraDaysLeftByUsageType.HasValue || license.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0d)
                            throw new Exception();
                    }
                    break;
                // None throws InvalidCastException, and any unlisted usage type throws
                // SysFault054.
                case LicenseUsageType.None:
                    throw new InvalidCastException();
                default:
                    throw new SysFault054();
            }
        }


        /// <summary>
        /// Checks the settings in a fixed order and throws at the first failure. Nothing is changed
        /// on disk before all the checks pass.
        /// </summary>
        private void validateParameters()
        {
            // Validate input layer.
            if (this.InputLayer == null)
                throw new RequiredParameterNullException("InputLayer");

            // The layer must pass LayerChecker, have a feature class and be a point layer. Any one
            // failure reports the same invalid-layer message.
            if (!LayerChecker.IsLayerValid(this.InputLayer, true) ||
                (this.InputLayer.FeatureClass == null) ||
                !LayerDetector.IsPointLayer(this.InputLayer))
                throw new InvalidRequiredParameterException("InputLayer", Resource.DispersePoints_InvalidPointsFeatureLayer);


            // Validate distance to disperse radius ratio.
            if (this.Tolerance < 0)
                throw new InvalidRequiredParameterException("Tolerance", Resource.DispersePoints_NegativeTolerance_Error);
            // A Tolerance of 0 is allowed, but the radius must be positive. Tolerance must be
            // strictly smaller than the radius, so a tolerance of 10 with a radius of 10 is
            // rejected.
            if (this.DisperseRadius <= 0)
                throw new InvalidRequiredParameterException("DisperseRadius", Resource.DispersePoints_NegativeRadius_Error);

            if ((this.Tolerance >= this.DisperseRadius))
                throw new InvalidRequiredParameterException("Tolerance", Resource.DispersePoints_ToleranceRadius_Error);


            // Validate output.
            if (this.OutputPointsStorage == null)
                throw new RequiredParameterNullException("OutputPointsStorage");

            if (this.OutputPointsFCName == null)
                throw new RequiredParameterNullException("OutputPointsFCName");

            // A name made only of whitespace is rejected. Later steps use the trimmed name.
            if (this.OutputPointsFCName.Trim().Length == 0)
                throw new InvalidRequiredParameterException("OutputPointsFCName");

            // Lines storage and name are required only when leader lines are requested. Otherwise
            // their values are never checked.
            if (this.GenerateLeaderLines)
            {
                if (this.OutputLinesStorage == null)
                    throw new RequiredParameterNullException("OutputLinesStorage");

                if (this.OutputLinesFCName == null)
                    throw new RequiredParameterNullException("OutputLinesFCName");

                if (this.OutputLinesFCName.Trim().Length == 0)
                    throw new InvalidRequiredParameterException("OutputLinesFCName");

                // Compares the two workspace objects by reference, not by PathName as Execute
                // does. Only when they are the same object are the names compared,
                // case-insensitively.
                if (this.outputPointsStorageWorkspace == this.outputLinesStorageWorkspace)
                {
                    if (string.Compare(this.OutputLinesFCName, this.OutputPointsFCName, true) == 0)
                        throw new InvalidRequiredParameterException(this.OutputLinesFCName, Resource.DispersePoints_OutputFilesCannotBeTheSame);
                }
            }
        }


        /// <summary>
        /// Builds the output point class from the fields of the input layer's display table. It
        /// returns without creating anything when the layer is not an IDisplayTable or its table is
        /// not a feature class, leaving OutputPointsFC unset.
        /// </summary>
        private void prepareOutputPointsLayer()
        {
            IDisplayTable displayTable = this.InputLayer as IDisplayTable;
            if (displayTable == null)
                return;

            IFeatureClass sourceFC = displayTable.DisplayTable as IFeatureClass;
            if (sourceFC == null)
                return;

            // Every name correction, deletion and field fix-up below is done against the points
            // workspace, not against the dataset inside it.
            IWorkspace workspace = this.outputPointsStorageWorkspace;

            // Overwrite output.
            string pointFCName = DatasetUtils.CorrectDatasetName(workspace, this.OutputPointsFCName.Trim(), true);
            // Overwrites the output. An existing feature class with the corrected name is removed
            // forcibly before a new one is created.
            if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, pointFCName))
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, pointFCName);


            GxTableType gxTableType = TableUtils.DetectGxTableType((IDataset)workspace);
            esriGeometryType geometryType = sourceFC.ShapeType;

            // Works on copies of the fields with qualified names reduced to plain column names, so
            // the output does not keep owner or table prefixes.
            IFields fields = readFields(sourceFC as ITable);

            this.FieldMapping = new List<int>();
            // Adapts the fields to the target table type and the source geometry type, and records
            // the source-to-output mapping in FieldMapping.
            fields = fields.CloneFields(gxTableType, geometryType, this.FieldMapping);

            // Copies the field aliases from the input layer onto the cloned fields.
            fields.UpdateAliases(this.InputLayer as ILayerFields);

            // Reset to -1 so a disabled optional field keeps -1 after this method returns.
            this.OIDFieldIndex = -1;
            this.XFieldIndex = -1;
            this.YFieldIndex = -1;

            if (this.AddOID)
            {
                IFieldEdit fieldEdit = new FieldClass();
                fieldEdit.Type = esriFieldType.esriFieldTypeInteger;
                fieldEdit.Editable = true;
                fieldEdit.IsNullable = true;
                fieldEdit.Required = false;
                fieldEdit.AliasName = this.OIDFieldName;
                fieldEdit.Name = this.OIDFieldName;
                ((IFieldsEdit)fields).AddField(fieldEdit);
                // A temporary position in the in-memory field list. It is used only to read back
                // the name that CorrectFields may assign.
                this.OIDFieldIndex = fields.FieldCount - 1;
            }
            if (this.AddX)
            {
                IFieldEdit fieldEdit = new FieldClass();
                fieldEdit.Type = esriFieldType.esriFieldTypeDouble;
                fieldEdit.Editable = true;
                fieldEdit.IsNullable = true;
                fieldEdit.Required = false;
                fieldEdit.AliasName = this.XFieldName;
                fieldEdit.Name = this.XFieldName;
                ((IFieldsEdit)fields).AddField(fieldEdit);
                this.XFieldIndex = fields.FieldCount - 1;
            }
            if (this.AddY)
            {
                IFieldEdit fieldEdit = new FieldClass();
                fieldEdit.Type = esriFieldType.esriFieldTypeDouble;
                fieldEdit.Editable = true;
                fieldEdit.IsNullable = true;
                fieldEdit.Required = false;
                fieldEdit.AliasName = this.YFieldName;
                fieldEdit.Name = this.YFieldName;
                ((IFieldsEdit)fields).AddField(fieldEdit);
                this.YFieldIndex = fields.FieldCount - 1;
            }

            // May rename or adjust fields for the target workspace. This is why the added fields'
            // names are read back right after it.
            DatasetUtils.CorrectFields(workspace, ref fields);

            string oidFieldNameCorrected = this.AddOID ? fields.get_Field(this.OIDFieldIndex).Name : null;
            string xFieldNameCorrected = this.AddX ? fields.get_Field(this.XFieldIndex).Name : null;
            string yFieldNameCorrected = this.AddY ? fields.get_Field(this.YFieldIndex).Name : null;

            // Creates the point class with the source's spatial reference, feature type and shape
            // type, using the corrected field list.
            this.OutputPointsFC = FeatureClassUtils.CreateFeatureClass(this.OutputPointsStorage, pointFCName, ((IGeoDataset)sourceFC).SpatialReference, sourceFC.FeatureType, sourceFC.ShapeType, fields, true);
            
            // Update Field Mapping for the new fields that feature class has.
            IList<int> fm = this.FieldMapping;
            // The created class can order or complete its fields differently from the list it was
            // given, so the mapping is realigned to the actual fields.
            fields.UpdateFieldMapping(this.OutputPointsFC.Fields, workspace as ISQLSyntax, ref fm);

            // Get new indexes of added fields.
            int index = -1;
            // The added fields are located again by their corrected names, ignoring qualification.
            // Positions from before creation may no longer hold.
            if (this.AddOID)
            {
                ((IFields2)this.OutputPointsFC.Fields).FindFieldIgnoreQualification(workspace as ISQLSyntax, oidFieldNameCorrected, out index);
                this.OIDFieldIndex = index;
            }
            if (this.AddX)
            {
                ((IFields2)this.OutputPointsFC.Fields).FindFieldIgnoreQualification(workspace as ISQLSyntax, xFieldNameCorrected, out index);
                this.XFieldIndex = index;
            }
            if (this.AddY)
            {
                ((IFields2)this.OutputPointsFC.Fields).FindFieldIgnoreQualification(workspace as ISQLSyntax, yFieldNameCorrected, out index);
                this.YFieldIndex = index;
            }

            // Exclude the OID and shape fields from the mapping.
            this.FieldMapping[this.OutputPointsFC.Fields.FindFieldByType(esriFieldType.esriFieldTypeOID)] = -1;
            this.FieldMapping[this.OutputPointsFC.Fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry)] = -1;
        }


        /// <summary>
        /// Creates the leader-line output as a simple polyline class in the input's spatial
        /// reference, then adds two integer fields. Unlike the points, it reads the feature class
        /// straight from the layer.
        /// </summary>
        private void prepareOutputLinesLayer()
        {
            IFeatureClass sourceFC = this.InputLayer.FeatureClass;
            if (sourceFC == null)
                return;

            IWorkspace workspace = this.outputLinesStorageWorkspace;

            // Overwrite output
            string fcName = DatasetUtils.CorrectDatasetName(workspace, this.OutputLinesFCName.Trim(), true);
            if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, fcName))
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, fcName);

            this.OutputLinesFC = FeatureClassUtils.CreateFeatureClass(this.OutputLinesStorage, fcName, ((IGeoDataset)sourceFC).SpatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolyline, null, true);

            // Holds an exclusive schema lock while adding the fields. The finally block returns it
            // to shared even if AddField throws. The lock step is skipped when the class does not
            // support ISchemaLock.
            ISchemaLock schemaLock = this.OutputLinesFC as ISchemaLock;
            try
            {
                if (schemaLock != null)
                    schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);


                #region Add fields to output ...
                // Nullable, editable integer field named TAPRL.
                IFieldEdit fieldEdit = new FieldClass();
                fieldEdit.Type = esriFieldType.esriFieldTypeInteger;
                fieldEdit.AliasName = "TAPRL";
                fieldEdit.Name = "TAPRL";
                fieldEdit.Required = false;
                fieldEdit.IsNullable = true;
                fieldEdit.Editable = true;
                this.OutputLinesFC.AddField(fieldEdit);

                // Nullable, editable integer field named DISTANCE.
                fieldEdit = new FieldClass();
                fieldEdit.Type = esriFieldType.esriFieldTypeInteger;
                fieldEdit.AliasName = "DISTANCE";
                fieldEdit.Name = "DISTANCE";
                fieldEdit.Required = false;
                fieldEdit.IsNullable = true;
                fieldEdit.Editable = true;
                this.OutputLinesFC.AddField(fieldEdit);
                #endregion
            }
            finally
            {
                if (schemaLock != null)
                    schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }


        /// <summary>
        /// Returns fields whose names carry no qualification. When the workspace offers no
        /// ISQLSyntax, the table's own Fields are returned unchanged and without cloning.
        /// </summary>
        private static IFields readFields(ITable table)
        {
            ISQLSyntax syntax = ((IDataset)table).Workspace as ISQLSyntax;
            if (syntax == null)
                return table.Fields;

            // Works on a clone so that renaming does not touch the source table's field
            // collection.
            IFields2 fields2 = (IFields2)((IClone)table.Fields).Clone();
            foreach (IField field in fields2.AsEnumerable())
            {
                try
                {
                    string ownerName, tableName, columnName, realName;
                    // Each field is renamed to the realName part returned by ParseColumnName. If
                    // parsing throws, the exception is swallowed and the field keeps its original
                    // name.
                    syntax.ParseColumnName(field.Name, out ownerName, out tableName, out columnName, out realName);
                    ((IFieldEdit)field).Name = realName;
                }
                catch
                {
                }
            }

            return fields2;
        }
        #endregion
    }
}
