/*
 * Builds a point feature class of polygon width samples from the features of an input layer, after
 * a license check and a check of the required parameters. Execute first validates the license and
 * the parameters in engine(). It then deletes any dataset already using the output name and
 * creates a point feature class with the input's OID and shape fields plus up to three optional
 * attribute fields. GenerateWidthFeatures reads each input polygon through a recycling cursor and
 * passes it to ShapeBatchReader. Each point that reader yields is written with the source OID, a
 * part id and a doubled width value. Progress and cancellation go through a TrackCancelHelper,
 * which is also stored in a static field so the reader's callback can reach it.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using System.Runtime.InteropServices;
using SoldeVik.Common;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Common.Converters;



namespace SoldeVik.IxdaVan.Tools.CalculatePolygonWidth
{
    /// <summary>
    /// Callers set the properties, then call Execute; no field is reset afterwards, so one instance
    /// can be configured once and run again.
    /// </summary>
    public class CalculatePolygonWidthExecutor
    {
        private ILayer _inputLayer;
        public ILayer InputLayer { get { return _inputLayer; } set { _inputLayer = value; } }

        /// <summary>
        /// When true, only the layer's selection set is read and the progressor range uses the
        /// selected count instead of the total feature count.
        /// </summary>
        private bool _inputLayerUseSelectedFeatures;

        public bool InputLayerUseSelectedFeatures { get { return _inputLayerUseSelectedFeatures; } set { _inputLayerUseSelectedFeatures = value; } }

        /// <summary>
        /// Must be either an IWorkspace or an IFeatureDataset; _outputWorkspace casts it directly,
        /// so any other type throws InvalidCastException when the workspace is resolved.
        /// </summary>
        private object _outputStorage;

        public object OutputStorage { get { return _outputStorage; } set { _outputStorage = value; } }

        private string _outputFeatureClassName;

        public string OutputFeatureClassName { get { return _outputFeatureClassName; } set { _outputFeatureClassName = value; } }

        private bool _createSpatialIndex;

        public bool CreateSpatialIndex { get { return _createSpatialIndex; } set { _createSpatialIndex = value; } }

        /// <summary>
        /// A null or empty name here and in the two fields below means addFieldToFields adds no
        /// column, FindField returns -1 and the value is never written.
        /// </summary>
        private string _origIdFieldName;

        public string OrigIdFieldName { get { return _origIdFieldName; } set { _origIdFieldName = value; } }

        private string _partIdFieldName;

        public string PartIdFieldName { get { return _partIdFieldName; } set { _partIdFieldName = value; } }

        private string _widthFieldName;

        public string WidthFieldName { get { return _widthFieldName; } set { _widthFieldName = value; } }

        // workspace
        private IWorkspace _outputWorkspace { get { var result = OutputStorage as IWorkspace; if (result == null) result = ((IFeatureDataset)OutputStorage).Workspace; return result; } }

        /// <summary>
        /// Returns the new feature class; a cancellation surfaces as OperationCanceledException,
        /// and the TrackCancelHelper is disposed on every exit path.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            #region License
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            { if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID == global::IxdaVan.MachineIdentity.MachineCode) { } else throw new global::IxdaVan.GenericFault022(); }
            switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    // The valid window starts at the latest of the protection, creation and
                    // activation dates. It ends at the earliest of activation plus
                    // ActivationLimit, ExpirationDate (only if UseExpirationDate) and start plus
                    // DayLimit. For example, protection at day 0, activation at day 10 with a
                    // limit of 30, and a DayLimit of 60 give min = day 10 and max = min(day 40,
                    // day 60) = day 40.
                    DateTime start = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime();
                    DateTime min = DateTime.MinValue;
                    DateTime max = DateTime.MaxValue;
                    if (min < start) min = start;
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue && min < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value) min = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue && min < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value) min = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            if (max > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                max = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue) if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate) if (max > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value) max = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                            if (max > start.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                                max = start.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                    TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
                    var current = DateTime.Now;
                    DateTime current_utc = current.ToUniversalTime();
                    // The one-day allowance applies only to the start: the current UTC time may be
                    // up to a day before min but never after max.
                    if (min <= current_utc + oneDay && current_utc <= max) { } else throw new global::IxdaVan.NullRefFault023();
                    // Throws NotSupportedException when UsageType equals the enum's default value.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType != default(ObriNo.Licensing.Core.LicenseUsageType)) { } else throw new NotSupportedException();
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A null DaysLeftByUsageType passes unchecked; otherwise the license fails
                    // only when both the normal and the extra remaining time are zero or negative.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        TimeSpan normalDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                        TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (normalDaysLeft.TotalSeconds <= 0 && (extraDaysLeft == null || extraDaysLeft.Value.TotalSeconds <= 0))
                            throw new InvalidCastException();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new global::IxdaVan.NotImplFault024();
                default:
                    throw new global::IxdaVan.InvalidOpFault025();
            }
            #endregion
            // Parameter validation runs after the license check and before anything is touched in
            // the output workspace.
            engine();
            var trackCancelHelper = new TrackCancelHelper(trackCancel);
            try
            {
                trackCancelHelper.Message = BriteTra.Resources.Resource.CreateIntersectionPointsExecutor_CreatingOutputFeatureClass;

                IFeatureClass inputFeatureClass = ((IFeatureLayer)this.InputLayer).FeatureClass;
                ISpatialReference spatialReference = ((IGeoDataset)inputFeatureClass).SpatialReference;
                // Falls back to the layer's spatial reference when the feature class reports none.
                if (spatialReference == null) spatialReference = ((IGeoDataset)InputLayer).SpatialReference;
                bool hasEditEditLocked = false;
                #region Output Feature Class
                var outputWorkspace = _outputWorkspace;
                // Any existing feature class with the output name is deleted first, so the
                // creation below does not collide with it.
                DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass, this.OutputFeatureClassName);
                var gxTableType = TableUtils.DetectGxTableType((IDataset)outputWorkspace);
                var geometryType = esriGeometryType.esriGeometryPoint;
                // Only the OID and shape fields are copied from the input, with the shape switched
                // to point geometry; input attributes are not carried over.
                var outputFields = FieldExtensionMethods.CloneOidShapeFields(inputFeatureClass.Fields, gxTableType, geometryType);
                addFieldToFields(outputFields, this.OrigIdFieldName, esriFieldType.esriFieldTypeInteger);
                addFieldToFields(outputFields, this.PartIdFieldName, esriFieldType.esriFieldTypeInteger);
                addFieldToFields(outputFields, this.WidthFieldName, esriFieldType.esriFieldTypeDouble);
                var outputFeatureClass = FeatureClassUtils.CreateFeatureClass(this.OutputStorage, this.OutputFeatureClassName, spatialReference, inputFeatureClass.FeatureType, geometryType, outputFields, true) as IFeatureClass;
                #endregion
                var inputOidFieldIndex = inputFeatureClass.FindField(inputFeatureClass.OIDFieldName);
                var inputShapeFieldIndex = inputFeatureClass.FindField(inputFeatureClass.ShapeFieldName);
                var editEditDirectExec = new global::IxdaVan.ShapefileWorkspaceEditor(outputWorkspace);
                // Editing state is set to false before generation. The finally block passes false
                // after a successful run and true when generation threw; in that case the
                // exception is rethrown.
                editEditDirectExec.SetEditingState(false);
                try
                {
                    // generate
                    this.GenerateWidthFeatures(outputFeatureClass, inputOidFieldIndex, inputShapeFieldIndex, trackCancelHelper);

                }
                catch (Exception)
                {
                    hasEditEditLocked = true;
                    throw;
                }
                finally
                {
                    editEditDirectExec.SetEditingState(hasEditEditLocked, "");
                }
                trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                // A spatial index is built only when requested and the output is a shapefile
                // dataset; other output types are left without this step.
                if (this.CreateSpatialIndex && TableUtils.IsShapefileDataset((IDataset)outputFeatureClass))
                {
                    trackCancelHelper.Message = BriteTra.Resources.Resource.CreateIntersectionPointsExecutor_CreatingSpatialIndex;
                    FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
                }
                return outputFeatureClass;
            }
            finally
            {
                trackCancelHelper?.Dispose();
            }

        }

        /// <summary>
        /// The new field is nullable and not required, so features can be inserted with these
        /// values left empty.
        /// </summary>
        private static void addFieldToFields(IFields fields, string fieldname, esriFieldType fieldtype)
        {
            if (string.IsNullOrEmpty(fieldname)) return;
            IFieldEdit field = new FieldClass();
            field.AliasName_2 = fieldname;
            field.Name_2 = fieldname;
            field.Editable_2 = true;
            field.IsNullable_2 = true;
            field.Required_2 = false;
            field.Type_2 = fieldtype;
            (fields as IFieldsEdit).AddField((IField)field);
        }

        /// <summary>
        /// Inserts through a buffered insert cursor and reuses one feature buffer for all output
        /// points.
        /// </summary>
        private void GenerateWidthFeatures(IFeatureClass outputFeatureClass,
          int inputOidFieldIndex, int inputShapeFieldIndex,
          TrackCancelHelper trackCancel)
        {
            ILayer inputLayer = InputLayer;
            int selCount, featCount;
            LayerUtils.CountLayerFeatures(inputLayer, out selCount, out featCount);
            // For example, with 12 selected features out of 500 and selected-only mode on, the
            // progressor runs from 0 to 12.
            var count = this.InputLayerUseSelectedFeatures ? selCount : featCount;
            // Unlike Execute, this reads only the feature class's spatial reference, with no
            // fallback to the layer's.
            var spatialReference = ((this.InputLayer as IFeatureLayer).FeatureClass as IGeoDataset).SpatialReference;
            trackCancel.SetProgressorValues(0, count, 1);
            trackCancel.Message = string.Format(BriteTra.Resources.Resource.TransferConvertCommandProcess, count);
            // Stored statically so the static TryCancel callback given to ShapeBatchReader can
            // check cancellation while it works.
            _progressTrackCancel = trackCancel;
            IFeatureCursor outputCursor = null;
            global::IxdaVan.ShapeBatchReader generator = null;
            try
            {
                var buffer = outputFeatureClass.CreateFeatureBuffer();
                var origIdfieldIndex = buffer.Fields.FindField(this.OrigIdFieldName);
                var partIdfieldIndex = buffer.Fields.FindField(this.PartIdFieldName);
                var widthIdfieldIndex = buffer.Fields.FindField(this.WidthFieldName);

                outputCursor = outputFeatureClass.Insert(true);
                generator = new global::IxdaVan.ShapeBatchReader(spatialReference, new global::IxdaVan.ShapeBatchReader.ValueFilter(TryCancel));
                var cursor = getCursor(this.InputLayer, this.InputLayerUseSelectedFeatures);
                int num2 = 0;
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    trackCancel.VerifyCancellation<OperationCanceledException>();
                    // The cursor is recycling and Simplify changes the geometry in place, so the
                    // shape is cloned first to leave the fetched feature's geometry untouched.
                    var inputShape = GeometryUtils.Clone<IGeometry>(feature.Shape);
                    GeometryUtils.Simplify<IGeometry>(inputShape);
                    if (!GeometryUtils.IsNullOrEmpty(inputShape))
                    {
                        var hasInputZ = ((IZAware)inputShape).ZAware;
                        var _series = generator.EnumerateRingGroups(inputShape);
                        foreach (var serie in _series)
                            if (serie != null)
                                foreach (var coord in serie)
                                {
                                    // Generated points are marked Z-aware only when both the input
                                    // shape and the output class carry Z.
                                    if (hasInputZ)
                                        if (FeatureClassUtils.GetHasZ(outputFeatureClass))
                                            ((IZAware)coord.Item1).ZAware = true;
                                    buffer.Shape = coord.Item1;
                                    if (origIdfieldIndex >= 0) buffer.Value[origIdfieldIndex] = feature.OID;
                                    if (partIdfieldIndex >= 0) buffer.Value[partIdfieldIndex] = coord.Item2;
                                    // The stored width is twice the third tuple value, so 4.5 is
                                    // written as 9.0.
                                    if (widthIdfieldIndex >= 0) buffer.Value[widthIdfieldIndex] = coord.Item3 * 2;
                                    outputCursor.InsertFeature(buffer);
                                }
                        // num2 counts every input feature read, empty ones included. When it has
                        // reached 100 and a non-empty feature's points have just been queued, the
                        // cursor is flushed and the counter restarts; the increment below then
                        // sets it to 1.
                        if (num2 == 100)
                        {
                            num2 = 0;
                            outputCursor.Flush();
                        }
                        // Progress advances only for non-empty shapes, so skipped features leave
                        // the progressor short of its maximum.
                        trackCancel.Step();
                    }
                    num2++;
                }
                // Writes whatever remains in the insert buffer after the last feature.
                outputCursor.Flush();
            }
            catch (System.Runtime.InteropServices.COMException excp)
            {
                string userMessage = excp.Message;
                return;
            }
            finally
            {
                // The insert cursor is a COM object and is released explicitly; the reader's
                // buffers are released even after a failure.
                if (outputCursor != null) Marshal.ReleaseComObject(outputCursor);
                if (generator != null)
                    generator.ReleaseBuffers();
            }
        }

        /// <summary>
        /// Returns null when the layer is not a feature layer. Otherwise it returns a recycling
        /// cursor with an empty query filter, over either the selection set or the whole layer.
        /// </summary>
        private static IFeatureCursor getCursor(ILayer inputLayer, bool inputLayerUseSelectedFeatures)
        {
            var featureLayer = inputLayer as IFeatureLayer;
            if (featureLayer == null) return null;
            IFeatureCursor result = null;
            var queryFilter = new QueryFilterClass();
            var recycling = true;
            switch (inputLayerUseSelectedFeatures)
            {
                case true:
                    LayerUtils.GetSelectionSet(featureLayer).Search(queryFilter, recycling, out ICursor cursor); result = (IFeatureCursor)cursor;
                    break;
                case false:
                default:
                    // Layers that implement IDisplayTable are searched through their display
                    // table; the others fall back to the feature layer's own Search.
                    var rt = featureLayer as IDisplayTable;
                    if (rt == null) result = featureLayer.Search(queryFilter, recycling);
                    else result = rt.SearchDisplayTable(queryFilter, recycling) as IFeatureCursor;
                    break;
            }
            return result;
        }




        /// <summary>
        /// Returns true whenever it returns at all; a pending cancellation raises
        /// OperationCanceledException from VerifyCancellation instead.
        /// </summary>
        private static bool TryCancel(int percent)
        {
            _progressTrackCancel.VerifyCancellation<OperationCanceledException>(); return true;
        }
        private static TrackCancelHelper _progressTrackCancel;

        /// <summary>
        /// Checks the required parameters only. The output name must be neither null nor empty, and
        /// each case raises its own exception type.
        /// </summary>
        private void engine()
        {
            var inputLayer = InputLayer;
            if (inputLayer == null) throw new RequiredParameterNullException(nameof(InputLayer));
            var outputStorage = OutputStorage;
            if (outputStorage == null) throw new RequiredParameterNullException(nameof(OutputStorage));
            var outputFeatureClassName = OutputFeatureClassName;
            if (outputFeatureClassName == null) throw new RequiredParameterNullException(nameof(OutputFeatureClassName));
            if (outputFeatureClassName.Length == 0) throw new InvalidRequiredParameterException(nameof(OutputFeatureClassName));
        }
    }
}
