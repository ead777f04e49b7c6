/*
 * Builds Thiessen polygons from a point layer, clipped to every connected part of the boundary
 * polygons, and writes them into a new polygon feature class. ConstructPolygons checks the licence
 * and the parameters, then replaces any feature class with the corrected output name. It clones
 * the input fields, plus an optional integer ID field, into the output schema and turns the field
 * index list into a mapping. Execute loads every input point into the triangle builder once, then
 * runs a build for each non-empty boundary part. It inserts each resulting polygon with attributes
 * copied from the point whose OID the builder returns. Execute uses _spatialReference, which only
 * ConstructPolygons assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Algorithms.Core;
using SoldeVik.Utils.AL;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools.BuildThiessenPolygons
{
    public class ConstrainedThiessenPolygonExecutor
    {
        /// <summary>
        /// Taken from the input point feature class; Execute projects each boundary into it and
        /// passes it to the triangle builder.
        /// </summary>
        private ISpatialReference _spatialReference;

        /// <summary>
        /// Maps non-zero Build return codes to user messages; Execute falls back to the
        /// internal-error message for any code missing here, such as -7.
        /// </summary>
        private readonly Dictionary<int, string> _algorithmContextErrorMessages
            = new Dictionary<int, string>
            {
                { -1, Resource.BuildConstrainedThiessenPolygons_InternalError },
                { -2, Resource.BuildConstrainedThiessenPolygons_InternalError },
                { -3, Resource.BuildConstrainedThiessenPolygons_DuplicatePoints },
                { -4, Resource.BuildConstrainedThiessenPolygons_PointOutOfExtentError },
                { -5, Resource.BuildConstrainedThiessenPolygons_CycleError },
                { -6, Resource.BuildConstrainedThiessenPolygons_SelfIntersectionError },
            };

        protected esriGeometryType OutputFeatureClassGeometryType => esriGeometryType.esriGeometryPolygon;
        protected virtual int FieldsMaxCount => 3;

        public string OutputFeatureClassName
        {
            get { return _outputFeatureClassName;}
            set {
                // Trimming keeps stray spaces out of the dataset name; a null value stays null.
                _outputFeatureClassName = value?.Trim();
            }
        }
        /// <summary>
        /// Accepts either a workspace or a feature dataset, whose workspace is used; any other
        /// object yields null, which ConstructPolygons rejects.
        /// </summary>
        private IWorkspace _outputWorkspace => OutputStorage as IWorkspace 
            ?? (OutputStorage as IFeatureDataset)?.Workspace;

        private string _outputFeatureClassName;

        public object OutputStorage
        {
            get { return _outputStorage; }
            set { _outputStorage = value; }
        }
        private object _outputStorage;

        public string IdFieldName
        {
            get { return _idFieldName; }
            set { _idFieldName = value; }
        }
        private string _idFieldName;

        public IFeatureLayer InputFeatureLayer
        {
            get { return _psInputFeatureLayer; }
            set { _psInputFeatureLayer = value; }
        }
        private IFeatureLayer _psInputFeatureLayer;
        public IFeatureLayer BoundaryFeatureLayer
        {
            get { return _boundaryFeatureLayer; }
            set { _boundaryFeatureLayer = value; }
        }
        private IFeatureLayer _boundaryFeatureLayer;

        public bool UseSelectedFeatures
        {
            get { return _useSelectedFeatures; }
            set { _useSelectedFeatures = value; }
        }
        private bool _useSelectedFeatures;

        public bool UseSelectedPolygonFeatures
        {
            get { return _psUseSelectedPolygonFeatures; }
            set { _psUseSelectedPolygonFeatures = value; }
        }
        private bool _psUseSelectedPolygonFeatures;

        /// <summary>
        /// Runs the licence checks and parameter validation first, prepares an empty output feature
        /// class and its field mapping, hands both to Execute, and finishes with a spatial index on
        /// the filled class.
        /// </summary>
        public IFeatureClass ConstructPolygons(ITrackCancel trackCancel = null)
        {
            var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;
            // When the licence is bound to a host, a missing or different host ID stops the run
            // before any data is touched.
            if (license.NeedHostID)
            {
                int? hostId = license.HostID;
                if (!hostId.HasValue || hostId.Value != global::IxdaVan.LicenseConstants.HostId)
                    throw new MemberAccessException();
            }

            DateTime issueDate, validFrom, validTo, machineClock;
            // Perpetual and Trial licences get a validity window that only narrows. validFrom is
            // raised to the latest of issue, creation and activation dates. validTo is lowered to
            // the earliest of activation plus ActivationLimit days, the expiration date when
            // UseExpirationDate is set, and issue plus DayLimit days. Example: issue day D with
            // DayLimit 30 and expiration D+60 gives validTo D+30.
            switch (license.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    issueDate = license.ProtectionData.IssueDate ?? new DateTime(1, 1, 1);
                    validFrom = DateTime.MinValue;
                    validTo = DateTime.MaxValue;
                    if (validFrom < issueDate)
                        validFrom = issueDate;
                    if (license.CreationDate.HasValue && validFrom < license.CreationDate.Value)
                        validFrom = license.CreationDate.Value;
                    if (license.ActivationDate.HasValue)
                    {
                        if (validFrom < license.ActivationDate.Value)
                            validFrom = license.ActivationDate.Value;
                        if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0
                            && validTo > license.ActivationDate.Value.AddDays(license.ActivationLimit.Value))
                            validTo = license.ActivationDate.Value.AddDays(license.ActivationLimit.Value);
                    }
                    if (license.ExpirationDate.HasValue && license.UseExpirationDate
                        && validTo > license.ExpirationDate.Value)
                        validTo = license.ExpirationDate.Value;
                    if (license.DayLimit.HasValue && license.DayLimit.Value > 0
                        && validTo > issueDate.AddDays(license.DayLimit.Value))
                        validTo = issueDate.AddDays(license.DayLimit.Value);
                    machineClock = DateTime.Now.ToUniversalTime();
                    // The start is checked against the UTC clock plus one day, so a validFrom up
                    // to 24 hours ahead still passes; the end has no such allowance.
                    if (!(validFrom <= machineClock + new TimeSpan(1, 0, 0, 0)) || !(machineClock <= validTo))
                        throw new OutOfMemoryException();
                    if (license.UsageType == LicenseUsageType.None)
                        throw new Exception();
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription fails only when its remaining time is known and used up and
                    // there is no positive extra time; unknown remaining time passes.
                    if (license.DaysLeftByUsageType.HasValue && license.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                    {
                        if (license.ExtraDaysLeftByUsageType.HasValue
                            && license.ExtraDaysLeftByUsageType.Value.TotalSeconds > 0)
                            break;
                        throw new SystemException();
                    }
                    break;
                // A licence with no usage type, or any type not listed above, ends the run with an
                // exception.
                case LicenseUsageType.None:
                    throw new InvalidCastException();
                default:
                    throw new OutOfMemoryException();
            }

            // Validation order: input layer present and valid, output storage present and
            // resolving to a workspace, then boundary layer present. Each check throws before
            // anything is created.
            if (InputFeatureLayer == null)
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.TheWorkspaceParameterobjOutputStorageCantNullObjOutputStorageNameOutputStorageEol);
            if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
                throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.TheWorkspaceParameterobjOutputStorageCantNullObjOutputStorageNameOutputStorageEol);
            if (OutputStorage == null)
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.PolygonUtils_ConvertPolylinesToPolygons_OutputStorageIsRequiredParameter);
            if (_outputWorkspace == null)
                throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.TablesWorkspaceObjOutputStorageMustBeGeodatabase);
            if (BoundaryFeatureLayer == null)
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.PolygonUtils_ConvertPolylinesToPolygons_OutputStorageIsRequiredParameter);

            IWorkspace targetWorkspace = _outputWorkspace;
            IFeatureWorkspace targetWorkspaceA = (IFeatureWorkspace)targetWorkspace;
            // The name is corrected for the target workspace first, so the existence check and
            // forced removal act on the name that will actually be created; an existing class of
            // that name is overwritten.
            string target_outputFeatureClassName = DatasetUtils.CorrectDatasetName(targetWorkspace, OutputFeatureClassName, true);
            if (DatasetUtils.NameExists(targetWorkspace, esriDatasetType.esriDTFeatureClass, target_outputFeatureClassName))
                DatasetUtils.RemoveDatasetForcibly(targetWorkspace, esriDatasetType.esriDTFeatureClass, target_outputFeatureClassName);

            IFeatureClass targetInputFeatureClass = InputFeatureLayer.FeatureClass;
            // Capacity covers every input field plus spare room for appended entries.
            IList<int> fieldIndexes = new List<int>(targetInputFeatureClass.Fields.FieldCount + 2);
            // fieldIndexes is filled alongside the cloned fields; Execute later reads entry i as
            // the input field index that feeds output field i.
            IFields field_outputFeatureClassFields = FieldExtensionMethods.CloneFields(targetInputFeatureClass.Fields,
                TableUtils.DetectGxTableType((IDataset)targetWorkspace), esriGeometryType.esriGeometryPolygon,
                fieldIndexes, default(bool?), new int[0]);
            FieldExtensionMethods.UpdateAliases(field_outputFeatureClassFields, InputFeatureLayer as ILayerFields);

            // Add a field that will store the ID of the input point
            // used to create the polygon
            if (!String.IsNullOrEmpty(IdFieldName))
            {
                IFieldEdit sourceIndexField = new FieldClass();
                sourceIndexField.AliasName_2 = IdFieldName;
                sourceIndexField.Editable_2 = true;
                sourceIndexField.IsNullable_2 = true;
                sourceIndexField.Name_2 = IdFieldName;
                sourceIndexField.Required_2 = false;
                sourceIndexField.Type_2 = esriFieldType.esriFieldTypeInteger;
                ((IFieldsEdit)field_outputFeatureClassFields).AddField(sourceIndexField);
                // Appending the input OID index keeps fieldIndexes aligned with the newly appended
                // ID field, one entry per output field.
                fieldIndexes.Add(FieldExtensionMethods.FindFieldByType(targetInputFeatureClass.Fields, esriFieldType.esriFieldTypeOID, 0));
            }

            // The output class is created in the input's spatial reference, so generated polygons
            // need no reprojection on insert.
            _spatialReference = ((IGeoDataset)targetInputFeatureClass).SpatialReference;
            IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, target_outputFeatureClassName,
                _spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon,
                field_outputFeatureClassFields, true);

            // For shapefiles, the output XY resolution is copied from the input and the tolerance
            // is set to ten times it; a resolution of 0.0001 gives a tolerance of 0.001. Any
            // failure here is ignored, and the output keeps its own spatial reference settings.
            if (WorkspaceExtensions.IsShapefileWorkspace(targetWorkspace))
            {
                try
                {
                    // try and fix coordinate resultion to that of original
                    ISpatialReference shapefileSpatialReference = ((IGeoDataset)outputFeatureClass).SpatialReference;
                    ((ISpatialReferenceResolution)shapefileSpatialReference).set_XYResolution(true,
                        ((ISpatialReferenceResolution)_spatialReference).get_XYResolution(true));
                    ((ISpatialReferenceTolerance)shapefileSpatialReference).XYTolerance =
                        ((ISpatialReferenceResolution)shapefileSpatialReference).get_XYResolution(true) * 10;
                }
                catch { }
            }

            // Set up the input/output field mapping
            FieldExtensionMethods.UpdateFieldMapping(field_outputFeatureClassFields, outputFeatureClass.Fields,
                targetWorkspaceA as ISQLSyntax, ref fieldIndexes);
            // Setting the output OID entry to -1 makes Execute skip it entirely, since -1 matches
            // neither the copy branch (index >= 0) nor the default branch (index < -1).
            fieldIndexes[FieldExtensionMethods.FindFieldByType(outputFeatureClass.Fields, esriFieldType.esriFieldTypeOID, 0)] = -1;
            // One ConversionInfo per output field, in output field order, matching the buffer
            // positions Execute writes.
            ConversionInfo[] fieldMappings = fieldIndexes.Select(fieldIndex => new ConversionInfo(fieldIndex)).ToArray();

            // Execute fills the class; the spatial index is built only after all inserts succeed,
            // because an exception from Execute propagates past this point.
            outputFeatureClass = this.Execute(trackCancel, outputFeatureClass, fieldMappings);
            FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
            // Done
            return (outputFeatureClass);
        }

        /// <summary>
        /// Fills outputFeatureClass inside one edit operation. All input points go into the builder
        /// first; then each connected boundary part is built and drained of polygons, which are
        /// inserted one by one. The edit operation is stopped and the builder and insert cursor are
        /// released whether or not an exception occurs.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel, IFeatureClass outputFeatureClass,
            ConversionInfo[] fieldMapping)
        {
            bool errored = false;
            IFeatureClass targetInputFeatureClass = InputFeatureLayer.FeatureClass;
            bool hasIdField = !string.IsNullOrEmpty(IdFieldName);
            // FindField returns -1 when the ID field is absent, and the hasIdField && idFieldIndex
            // >= 0 guard below then skips the write.
            int idFieldIndex = outputFeatureClass.Fields.FindField(IdFieldName);
            var editOperation = new global::IxdaVan.EditOperationScope(_outputWorkspace);

            // Get tracker
            TrackCancelHelper trackCancelHelper = new TrackCancelHelper(trackCancel);

            IFeatureBuffer targetOutputFeatureBuffer = outputFeatureClass.CreateFeatureBuffer();
            // The edit operation must be started before the insert cursor is opened, so that the
            // inserts belong to it; the finally block stops it with the errored flag.
            editOperation.Start(false);
            IFeatureCursor targetOutputFeatureCursor = outputFeatureClass.Insert(true);

            // Build the TIN
            var triangleBagBuilder = new global::IxdaVan.TriangleBagBuilder(_spatialReference);

            // Get features (selected, if any otherwise all)
            IFeatureCursor cursor = GetFeatureCursor(InputFeatureLayer, UseSelectedFeatures);
            try
            {
                // The shape field is excluded from attribute copying, because the geometry comes
                // from the builder rather than from the source point.
                int indexOfShapeField = FieldExtensionMethods.FindFieldByType(cursor.Fields, esriFieldType.esriFieldTypeGeometry, 0);
                IFeature currentPoint;
                // Cursors from GetFeatureCursor recycle their feature object, so the shape copy
                // and OID are taken before advancing. The OID tags the vertex and comes back later
                // as sourceId. Cancellation is checked after each point.
                while ((currentPoint = cursor.NextFeature()) != null)
                {
                    triangleBagBuilder.AddVertex(currentPoint.ShapeCopy, currentPoint.OID);
                    trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                }

                // A null filter means every boundary feature, or only the selected ones when
                // UseSelectedPolygonFeatures is set.
                foreach (IFeature poly in LayerUtils.GetFeatures(BoundaryFeatureLayer, (IQueryFilter)null,
                    UseSelectedPolygonFeatures, false))
                {
                    IGeometry newPolyShape = poly.ShapeCopy;
                    // Projecting the boundary into the points' spatial reference puts both inputs
                    // in the same coordinates before building.
                    newPolyShape.Project(_spatialReference);
                    global::IxdaVan.PolygonHelper.UpdatePolyBoundary(newPolyShape);

                    ITopologicalOperator topologicalOperator = newPolyShape as ITopologicalOperator;
                    if (topologicalOperator != null && !topologicalOperator.IsKnownSimple)
                    {
                        global::IxdaVan.PolygonHelper.SimplifyPolygon(newPolyShape);
                    }

                    // Each connected component becomes its own constraint, so a boundary made of
                    // two separate islands yields two builds and two sets of polygons.
                    IGeometryCollection disjointParts = (IGeometryCollection)((IPolygon4)newPolyShape).ConnectedComponentBag;
                    for (int jj = 0; jj < disjointParts.GeometryCount; jj++)
                    {
                        IGeometry part = disjointParts.get_Geometry(jj);
                        if (GeometryUtils.IsNullOrEmpty(part))
                            continue;

                        var constraint = new global::IxdaVan.BoundaryConstraint { Boundary = part };
                        // Reset runs before every Build, so each part starts from the builder's
                        // reset state, while the points added above are added only once.
                        triangleBagBuilder.Reset();
                        int errorCode = triangleBagBuilder.Build(constraint);
                        // Any non-zero code aborts the whole run through the catch below. For
                        // example, -3 reports duplicate points and an unmapped code reports an
                        // internal error.
                        if (errorCode != 0)
                        {
                            string errorMessage;
                            if (!_algorithmContextErrorMessages.TryGetValue(errorCode, out errorMessage))
                            {
                                errorMessage = Resource.BuildConstrainedThiessenPolygons_InternalError;
                            }
                            throw new XTAlgorithmException(errorCode, errorMessage);
                        }

                        int sourceId;
                        IGeometry targetEntry;
                        // NextPolygon returns null when the current part is exhausted; sourceId is
                        // the OID that was passed to AddVertex for that polygon's point.
                        while ((targetEntry = triangleBagBuilder.NextPolygon(out sourceId)) != null)
                        {
                            targetOutputFeatureBuffer.Shape = targetEntry;
                            if (hasIdField && idFieldIndex >= 0)
                                targetOutputFeatureBuffer.set_Value(idFieldIndex, sourceId);

                            // Entries at or above zero are copied from the source feature, and
                            // entries below -1 receive the default value. An entry of -1, such as
                            // the OID, is left untouched.
                            for (int i = 0; i < fieldMapping.Length; i++)
                            {
                                if (fieldMapping[i].Index >= 0 && fieldMapping[i].Index != indexOfShapeField)
                                {
                                    try
                                    {
                                        IQueryFilter queryFilter = new QueryFilterClass();
                                        // The source feature is found again by OID, once per
                                        // mapped field and polygon. If no row matches, NextFeature
                                        // returns null, the call fails, and the catch writes the
                                        // field's default value instead.
                                        queryFilter.WhereClause = string.Format("{0} = {1}", targetInputFeatureClass.OIDFieldName, sourceId);
                                        object targetValue = InputFeatureLayer.Search(queryFilter, true).NextFeature().get_Value(fieldMapping[i].Index);
                                        global::IxdaVan.RowBufferHelper.SetValue(targetOutputFeatureBuffer, i, targetValue);
                                    }
                                    catch
                                    {
                                        global::IxdaVan.RowBufferHelper.SetValue(targetOutputFeatureBuffer, i, fieldMapping[i].DefaultValue);
                                    }
                                }
                                else if (fieldMapping[i].Index < -1)
                                {
                                    global::IxdaVan.RowBufferHelper.SetValue(targetOutputFeatureBuffer, i, fieldMapping[i].DefaultValue);
                                }
                            }

                            // The buffer is reused for every polygon, and flushing after each
                            // insert writes rows out immediately instead of holding them in the
                            // buffered insert cursor.
                            targetOutputFeatureCursor.InsertFeature(targetOutputFeatureBuffer);
                            targetOutputFeatureCursor.Flush();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The flag lets the finally block stop the edit operation as failed; the exception
                // is rethrown unchanged.
                errored = true;
                throw;
            }
            finally
            {
                // Runs on success, failure and cancellation alike: the edit operation ends, the
                // COM insert cursor is released, and the builder's resources are freed.
                editOperation.Stop(errored, "");
                if (targetOutputFeatureCursor != null) Marshal.ReleaseComObject(targetOutputFeatureCursor);
                triangleBagBuilder.ReleaseResources();
                triangleBagBuilder.Dispose();
            }

            // Done
            return outputFeatureClass;
        }

        /// <summary>
        /// Returns null for a layer that is not a feature layer. With useSelectedFeatures, it
        /// searches the layer's selection set when one exists; otherwise it searches the whole
        /// display table, or the layer itself. Every cursor is recycling, so callers must copy what
        /// they need before the next fetch.
        /// </summary>
        private static IFeatureCursor GetFeatureCursor(ILayer layer, bool useSelectedFeatures)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer == null)
                return null;

            IQueryFilter queryFilter = new QueryFilterClass();
            bool recycling = true;

            // Query for the selected set of features
            if (useSelectedFeatures)
            {
                ISelectionSet selectionSet = LayerUtils.GetSelectionSet(featureLayer);
                // When no selection set is available, the code falls through and searches every
                // feature instead.
                if (selectionSet != null)
                {
                    ICursor selectionCursor;
                    selectionSet.Search(queryFilter, true, out selectionCursor);
                    return (IFeatureCursor)selectionCursor;
                }
            }

            IDisplayTable displayTable = featureLayer as IDisplayTable;
            if (displayTable != null)
                return (IFeatureCursor)displayTable.SearchDisplayTable(queryFilter, recycling);
            return featureLayer.Search(queryFilter, recycling);
        }
    }
}
