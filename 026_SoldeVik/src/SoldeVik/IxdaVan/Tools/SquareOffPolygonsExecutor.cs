/*
 * Copies the features of an input layer into a newly created feature class, passing each geometry
 * through a GeometryNormalizer whose tolerance is MaxDeviation converted from degrees to radians.
 * Execute first checks the time-limited license, then validates the required properties, then
 * builds the output schema from the input fields, deletes any feature class that already has the
 * corrected output name, and creates the new one. Loading runs in SquareOffFeaturesExecutorCore
 * inside a load-only scope, with the shapefile editing state switched off before it and reset
 * afterwards with the failure flag. The core loop reads either the selected or all features,
 * projects each one when the spatial references differ, saves vertex Z values, normalizes the
 * shape and writes the Z values back before inserting. Progress and cancellation reach the
 * normalizer's static callback through a static TrackCancelHelper field, which all instances
 * share.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using static SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// The executor class for SquareOffPolygons function.
    /// </summary>
    public class SquareOffPolygonsExecutor
    {
        /// <summary>
        /// Static because _onTrackCancel is static and has no other way to reach the helper;
        /// SquareOffFeaturesExecutorCore assigns it before it creates the normalizer that calls
        /// back into _onTrackCancel.
        /// </summary>
        private static TrackCancelHelper s_trackCancel;

        public IFeatureLayer InputFeatureLayer { get; set; }

        public bool UseSelectedFeatures { get; set; }

        /// <summary>
        /// Must be an IWorkspace or an IFeatureDataset: OutputWorkspace casts it to one of these,
        /// and it is passed unchanged to CreateFeatureClass as the container.
        /// </summary>
        public object OutputStorage { get; set; }

        public string OutputFeatureClassName { get; set; }

        /// <summary>
        /// Input geometries are projected to this reference only when it differs from the input's
        /// in its horizontal coordinate system.
        /// </summary>
        public ISpatialReference OutputSpatialReference { get; set; }

        /// <summary>
        /// Taken in degrees and divided by 180 and multiplied by π before reaching the normalizer,
        /// so a value of 10 becomes about 0.1745 radians.
        /// </summary>
        public double MaxDeviation { get; set; }

        /// <summary>
        /// When true, a field built from IdFieldName is added to the output and filled from the
        /// input's object ID field.
        /// </summary>
        public bool AddIdField { get; set; }

        public string IdFieldName { get; set; }

        /// <summary>
        /// Falls back to the feature dataset's workspace when OutputStorage is not itself a
        /// workspace; any other type makes the cast throw InvalidCastException.
        /// </summary>
        private IWorkspace OutputWorkspace
        {
            get
            {
                IWorkspace workspace = OutputStorage as IWorkspace;
                if (workspace == null)
                {
                    workspace = ((IFeatureDataset)OutputStorage).Workspace;
                }
                return workspace;
            }
        }

        /// <summary>
        /// An executor validator method.
        /// </summary>
        private void _validate()
        {
            // Input features
            if (InputFeatureLayer == null)
            {
                // The checks run in a fixed order, so when several properties are missing only the
                // first failing one is reported.
                throw new RequiredParameterNullException("$F{2E9DA3A7-7F28-43A3-BD9D-87A6A9D7BE49}".Xlc());
            }
            // Output storage
            if (OutputStorage != null)
            {
            }
            else
            {
                throw new RequiredParameterNullException("$F{0259E7BD-20B6-4C9B-AD4E-C907D3DFDABD}".Xlc());
            }            
            // Output SR
            if (OutputSpatialReference == null)
            {
                throw new RequiredParameterNullException("$F{0D695D11-5B5D-4C45-BF61-723759E15265}".Xlc());
            }
            // Output class name
            if (OutputFeatureClassName != null)
            {
            }
            else
            {
                throw new RequiredParameterNullException("$F{0D7AC477-CDB8-454B-AF10-E78EF4DEA2BB}".Xlc());
            }
            // A null name and an empty name are reported with different exception types that share
            // the same message key.
            if (OutputFeatureClassName.Length == 0)
            {
                throw new InvalidRequiredParameterException("$F{0D7AC477-CDB8-454B-AF10-E78EF4DEA2BB}".Xlc());
            }
        }

        /// <summary>
        /// Executes the function.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code stops execution before any validation or data access.
            if (Convert.ToBoolean(TimeLimitedLicense.Lic.NeedHostID))
            {
                if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID.Value !=
                    MachineIdentity.MachineCode)
                {
                    throw new NotSupportedFault159();
                }
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    // For perpetual and trial licenses an allowed window is built: startDate
                    // becomes the latest of the protection, creation and activation dates, and
                    // endDate the earliest of the active limits. A missing protection date becomes
                    // the first day of year 1, which leaves startDate unchanged.
                    DateTime initialUsageDate = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ??
                        new DateTime(1, 1, 1));
                    DateTime startDate = DateTime.MinValue, endDate = DateTime.MaxValue;
                    if (startDate < initialUsageDate)
                    {
                        startDate = initialUsageDate;
                    }
                    if (TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        if (startDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            startDate = TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                    }
                    if (TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (startDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            startDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }
                        // A non-null activation limit above zero caps the window at the activation
                        // date plus that many days; zero or a negative limit adds no cap.
                        if (TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (endDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                    TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    endDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                    }
                    // The expiration date only limits the window when UseExpirationDate is set.
                    if (TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        if (TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (endDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                endDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                    }
                    if (TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            // The day limit is counted from initialUsageDate, not from activation,
                            // so a 30-day limit ends the window 30 days after the protection date.
                            if (endDate > initialUsageDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                endDate = initialUsageDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                    }
                    DateTime currentDate, currentTimeUtcAsLocal;
                    // The start bound gets one day of slack but the end bound gets none; if
                    // startDate is 20 hours ahead of the current UTC time the check still passes,
                    // while any time past endDate fails.
                    TimeSpan maxDateShiftLength = new TimeSpan(1, 0, 0, 0);
                    currentDate = DateTime.Now;
                    currentTimeUtcAsLocal = currentDate.ToUniversalTime();
                    // The current local time is converted to UTC and compared with the window
                    // bounds as they are, without converting those bounds.
                    if (!(startDate <= currentTimeUtcAsLocal + maxDateShiftLength &&
                        currentTimeUtcAsLocal <= endDate))
                    {
                        // Being outside the window ends execution here with MemberAccessException.
                        throw new MemberAccessException();
                    }
                    if (TimeLimitedLicense.Lic.UsageType != default(ObriNo.Licensing.Core.LicenseUsageType))
                    {
                    }
                    else
                    {
                        throw new GenericFault160();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A subscription is rejected only when the days left are used up and the extra
                    // days are also missing or used up; a null days-left value lets execution
                    // continue.
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                        TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                    {
                        if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                            TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            throw new NotImplFault161();
                        }
                    }
                    break;
                // A usage type of None and any value not listed above both stop execution, with
                // different exception types.
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new InvalidCastException();
                default:
                    throw new SystemException();
            }

            // Parameter validation runs only after the license checks have passed.
            _validate();

            // Get the output schema
            using (TrackCancelHelper trackCancelHelper = new TrackCancelHelper(trackCancel))
            {            
                trackCancelHelper.Message = Properties.Resources.LocalizedText0411;
                IFeatureClass inputFeatureClass = InputFeatureLayer.FeatureClass;
                // Fills a missing output reference from the input class's spatial reference,
                // falling back to the layer's own.
                if (OutputSpatialReference == null)
                {
                    ISpatialReference outputSR = ((IGeoDataset)inputFeatureClass).SpatialReference;
                    if (outputSR == null)
                    {
                        outputSR = ((IGeoDataset)InputFeatureLayer).SpatialReference;
                    }
                    OutputSpatialReference = outputSR;
                }
                IWorkspace outputWorkspace = OutputWorkspace;
                // The name is first adjusted to the workspace's naming rules, and an existing
                // feature class with the adjusted name is removed, so each run overwrites earlier
                // output.
                string outputFeatureClassName = outputWorkspace.CorrectDatasetName(OutputFeatureClassName, true);
                if (outputWorkspace.NameExists(esriDatasetType.esriDTFeatureClass, outputFeatureClassName))
                {
                    DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass,
                        outputFeatureClassName);
                }
                // The detected table type steers both the field cloning and the later field-name
                // correction for the target format.
                GxTableType outputSuggestedNames = TableUtils.DetectGxTableType((IDataset)outputWorkspace);
                esriGeometryType outputShapeType = inputFeatureClass.ShapeType;
                // The list is handed to CloneFields before the object ID index is appended; the
                // same list later serves as the source field indexes used to copy attribute values
                // into each output row.
                List<int> IdFields = new List<int>();

                // Create the output feature class.               
                IFields inputFields = inputFeatureClass.Fields;
                IFields outputFields = inputFields.CloneFields(outputSuggestedNames, outputShapeType,
                    IdFields, null, new int[0]);
                outputFields.UpdateAliases(InputFeatureLayer as ILayerFields);
                if (AddIdField)
                {
                    IField idField = FieldExtensionMethods.CreateIdField(IdFieldName);
                    ((IFieldsEdit)outputFields).AddField(idField);
                    // The search starts at index 0, so the first object ID field of the input
                    // supplies the values for the added ID field.
                    IdFields.Add(inputFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
                }
                outputFields.ResetServiceFieldsMapping(IdFields);
                ((IDataset)inputFeatureClass).Workspace.CorrectFieldNames(outputWorkspace,
                    outputSuggestedNames, ref outputFields).AsReadOnly();
                IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(
                    OutputStorage, outputFeatureClassName, OutputSpatialReference, inputFeatureClass.FeatureType,
                    outputShapeType, outputFields, true);                
                // The mapping is refreshed against the fields the new class actually has, since
                // the workspace may have altered them at creation.
                outputFields.UpdateFieldMappingEx(outputFeatureClass.Fields,
                    outputWorkspace as ISQLSyntax, IdFields);
                // Inserts happen inside the load-only scope; the editor is set to a non-editing
                // state before loading, and the finally block passes editFailed so a failed load
                // is reported while the exception still propagates.
                using (LoadOnlyScope scope = new LoadOnlyScope(outputFeatureClass))
                {
                    ShapefileWorkspaceEditor workspaceEditor = new ShapefileWorkspaceEditor(outputWorkspace);
                    bool editFailed = false;
                    workspaceEditor.SetEditingState(false);
                    try
                    {
                        // Perform all processing.
                        SquareOffFeaturesExecutorCore(outputFeatureClass, IdFields,
                            trackCancelHelper);
                    }
                    catch (Exception)
                    {
                        editFailed = true;
                        throw;
                    }
                    finally
                    {
                        workspaceEditor.SetEditingState(editFailed, "");
                    }
                }
                // Cancellation is checked once more after loading, before the spatial index is
                // built, which happens only for shapefile output.
                trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                if (TableUtils.IsShapefileDataset((IDataset)outputFeatureClass))
                {
                    trackCancelHelper.Message = Properties.Resources.LocalizedText0511;
                    outputFeatureClass.CreateSpatialIndex();
                }
                return outputFeatureClass;
            }
        }

        #region Util

        /// <summary>
        /// Streams features from the input layer into the output class, one feature per output row,
        /// including features whose geometry is null or empty.
        /// </summary>
        private void SquareOffFeaturesExecutorCore(IFeatureClass outputFeatureClass,
            IList<int> commonFieldsSourceIndexes, TrackCancelHelper trackCancelHdlp)
        {
            ISpatialReference inSpatialReference = ((IGeoDataset)InputFeatureLayer.FeatureClass).
                SpatialReference;
            int allFeatureCount, selectedFeatureCount;
            InputFeatureLayer.CountLayerFeatures(out selectedFeatureCount, out allFeatureCount);
            // The progress range uses the selection count or the full count, matching the cursor
            // that _getSelectionCursor opens.
            int inFeatureCount = (UseSelectedFeatures ? selectedFeatureCount : allFeatureCount);
            trackCancelHdlp.Message = String.Format(Properties.Resources.
                LocalizedText0311, inFeatureCount);
            // IsEqualNoVCS ignores vertical coordinate systems, so references differing only
            // vertically skip projection.
            bool isProjectionRequired = !((ICompareCoordinateSystems)(OutputSpatialReference)).
                IsEqualNoVCS(inSpatialReference);
            // Must be assigned before the normalizer is created, because its callback reads this
            // field.
            s_trackCancel = trackCancelHdlp;
            trackCancelHdlp.SetProgressorValues(0, inFeatureCount, 1);
            ESRI.ArcGIS.Geodatabase.IFeatureCursor featureInsertCursor = null;
            try
            {
                // One feature buffer is reused for every row; the buffered insert cursor is
                // released in the finally block even when processing fails.
                IFeatureBuffer inFeatureBuffer = outputFeatureClass.CreateFeatureBuffer();
                featureInsertCursor = outputFeatureClass.Insert(true);
                GeometryNormalizer topoShapeOp = new GeometryNormalizer(OutputSpatialReference,
                    new GeometryNormalizer.IntPredicate(_onTrackCancel),
                    MaxDeviation / 180 * Math.PI);
                topoShapeOp.Serialize();
                // The cursor recycles its feature object, so ShapeCopy is used to get a geometry
                // that can be projected and reshaped without touching the recycled row.
                ESRI.ArcGIS.Geodatabase.IFeatureCursor featureCursor = _getSelectionCursor(
                    InputFeatureLayer, UseSelectedFeatures);
                IFeature inFeature;
                while ((inFeature = featureCursor.NextFeature()) != null)
                {
                    IGeometry geometry = inFeature.ShapeCopy;
                    // Null or empty geometries skip projection and normalization but are still
                    // inserted with their attributes.
                    if (!geometry.IsNullOrEmpty())
                    {
                        if (isProjectionRequired)
                        {
                            geometry.Project(OutputSpatialReference);
                        }
                        trackCancelHdlp.VerifyCancellation<OperationCanceledException>();
                        bool geometryIsZAware = ((IZAware)geometry).ZAware;
                        // Z values are keyed by part and point index so they can be written back
                        // after normalization; if normalization yields a part/point pair not seen
                        // before, the lookup throws KeyNotFoundException and the run stops.
                        Dictionary<Tuple<int, int>, double> geometryVertexZs = new Dictionary<Tuple<int, int>,
                            double>();
                        if (geometryIsZAware)
                        {
                            IPointCollection geometryPointCollection;
                            if ((geometryPointCollection = geometry as IPointCollection) != null)
                            {
                                IEnumVertex geometryVertexEnumerator = geometryPointCollection.
                                    EnumVertices;
                                geometryVertexEnumerator.Reset();
                                int partIndex, pointIndex;
                                IPoint geometryVertex;
                                geometryVertexEnumerator.Next(out geometryVertex, out partIndex,
                                    out pointIndex);
                                while (geometryVertex != null)
                                {
                                    geometryVertexZs[new Tuple<int, int>(partIndex, pointIndex)] =
                                        geometryVertex.Z;
                                    geometryVertexEnumerator.Next(out geometryVertex,
                                        out partIndex, out pointIndex);
                                }
                            }
                        }
                        geometry = topoShapeOp.NormalizeGeometry(geometry);
                        if (geometryIsZAware)
                        {
                            ((IZAware)geometry).ZAware = true;
                            IPointCollection geometryPointCollection;
                            if ((geometryPointCollection = geometry as IPointCollection) != null)
                            {
                                IEnumVertex geometryVertexEnumerator = geometryPointCollection.
                                    EnumVertices;
                                geometryVertexEnumerator.Reset();
                                int partIndex, pointIndex;
                                IPoint geometryVertex;
                                geometryVertexEnumerator.Next(out geometryVertex, out partIndex,
                                    out pointIndex);
                                while (geometryVertex != null)
                                {
                                    // put_Z sets the Z of the vertex the enumerator currently
                                    // points at.
                                    geometryVertexEnumerator.put_Z(
                                        geometryVertexZs[new Tuple<int, int>(partIndex, pointIndex)]);
                                    geometryVertexEnumerator.Next(out geometryVertex,
                                        out partIndex, out pointIndex);
                                }
                            }
                        }
                    }
                    inFeatureBuffer.Shape = geometry;
                    // Attribute values are copied by the source indexes prepared in Execute before
                    // the buffer is inserted and the progressor advances.
                    RowBufferExtensions.CopyFieldValues(inFeatureBuffer, commonFieldsSourceIndexes, inFeature);
                    featureInsertCursor.InsertFeature(inFeatureBuffer);
                    trackCancelHdlp.Step();
                }
            }
            finally
            {
                if (featureInsertCursor != null)
                {
                    Marshal.ReleaseComObject(featureInsertCursor);
                }
            }
        }               

        /// <summary>
        /// Callback handed to the normalizer: it throws OperationCanceledException if the user
        /// cancelled, otherwise moves the progressor to the given position and returns true.
        /// </summary>
        private static Boolean _onTrackCancel(Int32 postion)
        {
            s_trackCancel.VerifyCancellation<OperationCanceledException>();
            s_trackCancel.Position = postion;

            return true;
        }

        /// <summary>
        /// Opens a recycling cursor with an empty query filter, so no attribute filter is applied;
        /// returns null for a null layer. Selected features come from the layer's selection set;
        /// otherwise the layer's display table is searched when the layer provides one, else the
        /// layer itself.
        /// </summary>
        private static ESRI.ArcGIS.Geodatabase.IFeatureCursor _getSelectionCursor(IFeatureLayer featureLayer,
            bool useSelectedFeatures)
        {
            if (featureLayer == null)
            {
                return null;
            }
            ESRI.ArcGIS.Geodatabase.IFeatureCursor featureCursor = null;
            QueryFilterClass queryFilter = new QueryFilterClass();
            bool recycling = true;
            if (useSelectedFeatures)
            {
                ICursor selectionCursor;
                LayerUtils.GetSelectionSet(featureLayer).Search(queryFilter, recycling, out selectionCursor);
                featureCursor = (ESRI.ArcGIS.Geodatabase.IFeatureCursor)selectionCursor;
                return featureCursor;
            }
            IDisplayTable displayTable;
            if ((displayTable = featureLayer as IDisplayTable) != null)
            {
                featureCursor = (ESRI.ArcGIS.Geodatabase.IFeatureCursor)displayTable.SearchDisplayTable(
                    queryFilter, recycling);
                return featureCursor;
            }
            featureCursor = featureLayer.Search(queryFilter, recycling);
            return featureCursor;
        }

        #endregion Util
    }
}
