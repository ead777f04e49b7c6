/*
 * Samples raster band values at the location of each point feature in a feature layer and writes
 * them into double fields of that layer. Execute wraps the cancel tracker and logs failures, then
 * ExecuteCore checks the license state and calls AddFields for each non-empty mapping to create
 * missing fields and collect band-to-field-index pairs. Only after that does it open an edit
 * session on the layer's workspace. For each mapping with collected indexes, CreateUpdateCursor
 * picks the features, either the selection or those within the raster's area, and each point is
 * turned into a pixel whose band values are stored. The layer, mappings and selectedOnly flag are
 * fixed at construction and shared by every step.
 */
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using BriteTra.Resources;
using License = SoldeVik.Common.Licensing.License;
using Logging = SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal sealed class RasterToPointExecutor
    {
        /// <summary>
        /// Target point layer; its feature class gets the new fields and its selection or display
        /// table chooses which features are updated.
        /// </summary>
        private readonly IFeatureLayer layer;
        /// <summary>
        /// Each mapping pairs one raster layer with band-to-field-name pairs; mappings with Count 0
        /// are skipped in ExecuteCore.
        /// </summary>
        private readonly ICollection<RasterBandFieldMapping> mappings;
        /// <summary>
        /// When true, only the layer's current selection is updated instead of every feature
        /// intersecting the raster's area of interest.
        /// </summary>
        private readonly bool selectedOnly;

        public RasterToPointExecutor(IFeatureLayer layer, ICollection<RasterBandFieldMapping> mappings, bool selectedOnly)
        {
            if (layer == null) throw new ArgumentNullException(nameof(layer));
            // The layer must pass LayerChecker's validation (called with true) before anything is
            // stored, so later casts to IDataset and FeatureClass access rely on this check.
            if (!LayerChecker.IsFeatureLayerValid(layer, true))
                throw new ArgumentException(Resource.ExceptionInvalidLayer, nameof(layer));
            if (mappings == null) throw new ArgumentNullException(nameof(mappings));

            this.layer = layer;
            this.selectedOnly = selectedOnly;
            this.mappings = mappings;
        }

        public void Execute(ITrackCancel trackCancel = null)
        {
            try
            {
                // The helper wraps a possibly null tracker and is disposed when ExecuteCore
                // returns or throws.
                using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
                {
                    trackCancelHelper.HideStepProgressor();
                    this.ExecuteCore(trackCancelHelper);
                }
            }
            catch (Exception ex)
            {
                // Do NOT log an OperationCanceledException - that's something the user wanted
                if (!(ex is OperationCanceledException))
                {
                    Logging.Logger.Error(ex);
                }

                // Every exception is rethrown after logging, so callers still see cancellation and
                // failures.
                throw;
            }
        }

        private void ExecuteCore(TrackCancelHelper trackCancelHelper)
        {
            // When the license needs a host ID, it must be present and equal to this machine's
            // code, otherwise execution stops before any field is added.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!(License.TimeLimitedLicense.Lic.HostID.HasValue &&
                      License.TimeLimitedLicense.Lic.HostID.Value == MachineIdentity.MachineCode))
                {
                    throw new SystemException();
                }
            }

            LicenseUsageType usageType = License.TimeLimitedLicense.Lic.UsageType;
            switch (usageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // Allowed window: the minimum is the latest of the protection, creation and
                    // activation dates, and the maximum is the earliest of activation plus
                    // ActivationLimit days, the expiration date (when UseExpirationDate is set)
                    // and the start plus DayLimit days. Example: activation on day 10 with a limit
                    // of 30 gives a maximum of day 40.
                    DateTime startDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    DateTime minimumDateForLicense = DateTime.MinValue;
                    DateTime maximumDateForLicense = DateTime.MaxValue;
                    if (minimumDateForLicense < startDate) minimumDateForLicense = startDate;
                    if (License.TimeLimitedLicense.Lic.CreationDate.HasValue &&
                        minimumDateForLicense < License.TimeLimitedLicense.Lic.CreationDate.Value)
                        minimumDateForLicense = License.TimeLimitedLicense.Lic.CreationDate.Value;

                    if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (minimumDateForLicense < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            minimumDateForLicense = License.TimeLimitedLicense.Lic.ActivationDate.Value;

                        if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue &&
                            License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 &&
                            maximumDateForLicense > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                            maximumDateForLicense = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                    }

                    if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue &&
                        License.TimeLimitedLicense.Lic.UseExpirationDate &&
                        maximumDateForLicense > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                        maximumDateForLicense = License.TimeLimitedLicense.Lic.ExpirationDate.Value;

                    if (License.TimeLimitedLicense.Lic.DayLimit.HasValue &&
                        License.TimeLimitedLicense.Lic.DayLimit.Value > 0 &&
                        maximumDateForLicense > startDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                        maximumDateForLicense = startDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);

                    // One day of slack is given on the start side only: the check passes if the
                    // minimum is no later than now plus one day.
                    TimeSpan protectionSpan = new TimeSpan(1, 0, 0, 0);
                    DateTime dtNow = DateTime.Now;
                    DateTime currentDate = dtNow.ToUniversalTime();
                    // Execution stops if the current UTC time is outside the window.
                    if (!(minimumDateForLicense <= currentDate + protectionSpan) || !(currentDate <= maximumDateForLicense))
                        throw new NullReferenceException();

                    if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new OutOfMemoryFault128();
                    break;

                case LicenseUsageType.Subscription:
                    // A subscription with no DaysLeftByUsageType passes; with zero or negative
                    // days left it passes only if extra days remain above zero.
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue)
                    {
                        TimeSpan daysLeftByUsageType = License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                        if (daysLeftByUsageType.TotalSeconds <= 0)
                        {
                            if (!License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue ||
                                License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                                throw new NullRefFault129();
                        }
                    }
                    break;

                case LicenseUsageType.None:
                    throw new NullReferenceException();

                default:
                    throw new SysFault130();
            }

            // With no mappings there is nothing to add or write, so the workspace is never put
            // into editing.
            if (this.mappings.Count == 0)
                return;
            // Fields are added before the edit session starts, because AddFields takes an
            // exclusive schema lock on the feature class. Each pair holds the mapping in Min and
            // its band-to-field-index dictionary in Max.
            List<BoundPair<RasterBandFieldMapping, Dictionary<int, int>>> bandMappings = this.mappings
                .Where(bandFieldMapping => bandFieldMapping.Count > 0)
                .Select(bandFieldMapping =>
                {
                    Dictionary<int, int> fieldIndexes;
                    trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                    trackCancelHelper.Message = Resource.RasterToPointExecutor_ProgressDescription1;
                    // AddFields leaves the dictionary null for a mapping without pairs, and
                    // records an index only for fields it actually created, so a field that
                    // already exists gets no entry.
                    this.AddFields(bandFieldMapping, out fieldIndexes);
                    return new BoundPair<RasterBandFieldMapping, Dictionary<int, int>>(bandFieldMapping, fieldIndexes);
                })
                .ToList();
            trackCancelHelper.VerifyCancellation<OperationCanceledException>();

            // If no field was created by any mapping, no values are written and the method returns
            // without editing.
            if (!bandMappings.Any(x => x.Max != null && x.Max.Count > 0))
                return;
            bool operationFailed = false;
            var editHelper = new ShapefileWorkspaceEditor(((IDataset)this.layer).Workspace);
            // The editor is switched with false before the writes and called again in finally with
            // whether the loop threw, so it hears the outcome on both the success and failure
            // paths.
            editHelper.SetEditingState(false);

            try
            {
                foreach (BoundPair<RasterBandFieldMapping, Dictionary<int, int>> bandMapping in bandMappings)
                {
                    trackCancelHelper.VerifyCancellation<OperationCanceledException>();

                    if (bandMapping.Max != null && bandMapping.Max.Count > 0)
                    {
                        trackCancelHelper.Message = Resource.RasterToPointExecutor_ProgressDescription2;

                        IFeatureCursor featureCursor = null;

                        try
                        {
                            featureCursor = this.CreateUpdateCursor(bandMapping.Min);

                            // A mapping with no cursor is skipped; the finally below still runs
                            // because continue leaves the try block.
                            if (featureCursor == null)
                                continue;

                            IRaster2 raster = (IRaster2)bandMapping.Min.RasterLayer.Raster;

                            trackCancelHelper.Message = Resource.RasterToPointExecutor_ProgressDescription3;

                            IFeature featureToUpdate;

                            while ((featureToUpdate = featureCursor.NextFeature()) != null)
                            {
                                trackCancelHelper.VerifyCancellation<OperationCanceledException>();

                                try
                                {
                                    // Features whose shape is not a point are skipped, but the
                                    // finally still advances the progressor.
                                    if (!(featureToUpdate.Shape is IPoint shape))
                                        continue;

                                    // Coordinates come back in the raster's spatial reference
                                    // because the cursor's filter sets that output reference,
                                    // which MapToPixel needs to find the right cell.
                                    shape.QueryCoords(out double x, out double y);

                                    raster.MapToPixel(x, y, out int column, out int row);

                                    // Key is the band index and Value the field index, as filled
                                    // by AddFields.
                                    foreach (KeyValuePair<int, int> keyValuePair2 in bandMapping.Max)
                                    {
                                        object pixelValue = raster.GetPixelValue(keyValuePair2.Key, column, row);
                                        featureToUpdate.set_Value(keyValuePair2.Value, pixelValue);
                                    }

                                    featureCursor.UpdateFeature(featureToUpdate);
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one feature is logged and the loop moves on, so
                                    // one bad point does not abort the whole run.
                                    Logging.Logger.Error(ex);
                                }
                                finally
                                {
                                    trackCancelHelper.Step();
                                }
                            }
                        }
                        finally
                        {
                            if (featureCursor != null)
                            {
                                // The cursor is released explicitly so its hold on the feature
                                // class ends at once rather than when the runtime collects it.
                                if (Marshal.IsComObject(featureCursor))
                                    Marshal.ReleaseComObject(featureCursor);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure outside the per-feature handler, including cancellation, is reported
                // to the editor in finally before it propagates.
                operationFailed = true;
                throw;
            }
            finally
            {
                editHelper.SetEditingState(operationFailed, "");
            }

            trackCancelHelper.Message = Resource.OperationComplete;
        }

        private IFeatureCursor CreateUpdateCursor(RasterBandFieldMapping mapping)
        {
            // The filter keeps features that intersect the raster's area of interest and returns
            // their shapes in the raster's spatial reference.
            ISpatialReference spatialReference = ((IGeoDataset)mapping.RasterLayer).SpatialReference;
            IGeometry extent = mapping.RasterLayer.AreaOfInterest;
            IFeatureClass featureClass = this.layer.FeatureClass;

            ISpatialFilter spatialFilter = new SpatialFilterClass();
            spatialFilter.Geometry = extent;
            spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            spatialFilter.set_OutputSpatialReference(featureClass.ShapeFieldName, spatialReference);
            spatialFilter.GeometryField = featureClass.ShapeFieldName;

            ISelectionSet selectionSet = null;
            IDisplayTable displayTable = this.layer as IDisplayTable;

            // For a selection, the display table's selection set is tried first, then the layer's
            // feature selection; if neither gives one, selectionSet stays null.
            if (this.selectedOnly)
            {
                if (displayTable != null)
                {
                    selectionSet = displayTable.DisplaySelectionSet;
                }

                if (selectionSet == null)
                {
                    IFeatureSelection featureSelection = this.layer as IFeatureSelection;

                    if (featureSelection != null)
                    {
                        selectionSet = featureSelection.SelectionSet;
                    }
                }
            }
            else
            {
                if (displayTable != null)
                {
                    // Without selectedOnly, the display table is queried with the spatial filter
                    // to build an ID-set selection.
                    selectionSet = displayTable.SelectDisplayTable(spatialFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                }
            }

            IRelQueryTableSelectionSet relQueryTableSelectionSet = selectionSet as IRelQueryTableSelectionSet;
            if (relQueryTableSelectionSet != null)
            {
                // A selection on a joined table is unwrapped to the base table's selection so the
                // cursor updates the layer's own feature class.
                selectionSet = relQueryTableSelectionSet.BaseTableSelectionSet;
            }

            if (!(selectionSet is ISelectionSet2 selectionSet2))
            {
                // When no usable selection exists (null or not ISelectionSet2), every feature of
                // the class matching the filter is updated, even if selectedOnly was requested.
                // The true argument asks for a recycling cursor, which suits the loop because each
                // feature is updated before the next one is fetched.
                return featureClass.Update(spatialFilter, true);
            }
            else
            {
                // Only features in the selection that also match the spatial filter are returned.
                selectionSet2.Update(spatialFilter, true, out ICursor cursor);
                return (IFeatureCursor)cursor;
            }
        }

        private void AddFields(RasterBandFieldMapping mapping, out Dictionary<int, int> fieldIndexes)
        {
            Dictionary<int, int> returnVar1 = null;
            // The out value stays null when the mapping has no pairs, which ExecuteCore treats as
            // nothing to write.
            fieldIndexes = returnVar1;

            IEnumerator<RasterBandFieldPair> enumerator = mapping.GetEnumerator();

            try
            {
                if (!enumerator.MoveNext())
                {
                    return;
                }

                fieldIndexes = new Dictionary<int, int>(mapping.Count);
                IFeatureClass featureClass = this.layer.FeatureClass;
                ISchemaLock schemaLock = featureClass as ISchemaLock;

                try
                {
                    if (schemaLock != null)
                    {
                        // An exclusive schema lock is taken while fields are added and is set back
                        // to shared in finally, whether adding succeeds or fails.
                        schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                    }
                    do
                    {
                        RasterBandFieldPair current = enumerator.Current;
                        // FindField returns a negative value when the name is absent; only then is
                        // a double field created and its new index recorded under the band.
                        if (featureClass.FindField(current.FieldName) < 0)
                        {
                            IFieldEdit fieldEdit = new FieldClass();
                            fieldEdit.Type = esriFieldType.esriFieldTypeDouble;

                            fieldEdit.Name = current.FieldName;

                            fieldEdit.AliasName = current.FieldName;

                            featureClass.AddField(fieldEdit);

                            fieldIndexes[current.Band] = featureClass.FindField(current.FieldName);
                        }
                    }
                    while (enumerator.MoveNext());
                }
                catch (Exception ex)
                {
                    IDataset dataset = featureClass as IDataset;
                    if (dataset != null)
                    {
                        // The dataset name is added to the log message when the feature class
                        // exposes one; the rethrow then stops ExecuteCore before any edit session
                        // starts.
                        Logging.Logger.Error(ex, Resource.ExceptionFieldAddingFailedFormat, dataset.Name);
                    }
                    else
                    {
                        Logging.Logger.Error(ex, Resource.ExceptionFieldAddingFailed);
                    }
                    throw;
                }
                finally
                {
                    if (schemaLock != null)
                        schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                }

            }
            finally
            {
                if (enumerator != null)
                    enumerator.Dispose();
            }
        }
    }
}
