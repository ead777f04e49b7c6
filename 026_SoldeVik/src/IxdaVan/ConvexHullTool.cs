/*
 * Produces a polygon output feature class from one or more input layers, either through a grouped
 * per-row buffer operator or, in ExecuteBuffer, as a single combined hull over every feature.
 * ExecuteBuffer first checks the current license and throws if the host, the date window or the
 * subscription does not allow use. It then recreates the output class, streams each layer's
 * non-empty shapes into a geometry buffer, reads back one geometry and inserts it as the only
 * feature. The buffer, the load-only scope and the cursors are scoped so that they are released or
 * closed even when reading or insertion throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools;
using License = SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    internal sealed class ConvexHullTool : GroupedConverter<ConvexHullParams>
    {
        public ConvexHullTool(ConvexHullParams parameters) : base(parameters) { }
        /// <summary>
        /// Drives both the output field geometry definition and the feature class creation, so
        /// every output is a polygon class.
        /// </summary>
        protected override esriGeometryType GeometryType
        {
            get
            {
                return esriGeometryType.esriGeometryPolygon;
            }
        }
        protected override GroupedRowOperation ConvertFeatures(IFeatureClass outputClass, GroupConverterData data)
        {
            // Grouped conversion buffers rows from the first input layer by BufferSize; no query
            // filter is passed, so only the UseSelected flag limits the rows.
            return new GroupBufferOperator(Parameters.InputLayer as IAttributeTable, Parameters.UseSelected, null, outputClass, data, Parameters.BufferSize);
        }
        public IFeatureClass ExecuteBuffer(ITrackCancel trackCancel)
        {
            bool needHostId = License.TimeLimitedLicense.Lic.NeedHostID;
            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code aborts with a plain Exception.
            if (needHostId)
            {
                if (License.TimeLimitedLicense.Lic.HostID == null || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new Exception();
                }
            }
            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    DateTime protectionDate;
                    // A missing protection date becomes year 1, which sets no real lower bound; a
                    // DayLimit is then counted from year 1 too.
                    protectionDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate == null ? new DateTime(1, 1, 1) : (DateTime)License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                    // The allowed window starts as unbounded and is narrowed below: the start
                    // becomes the latest of the protection, creation and activation dates, and the
                    // end becomes the earliest applicable limit.
                    var startDate = DateTime.MinValue;
                    var endDate = DateTime.MaxValue;
                    if (startDate < protectionDate)
                    {
                        startDate = protectionDate;
                    }
                    if (License.TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        if (startDate < (DateTime)License.TimeLimitedLicense.Lic.CreationDate)
                        {
                            startDate = (DateTime)License.TimeLimitedLicense.Lic.CreationDate;
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (startDate < (DateTime)License.TimeLimitedLicense.Lic.ActivationDate)
                        {
                            startDate = (DateTime)License.TimeLimitedLicense.Lic.ActivationDate;
                        }
                        // An activation limit only applies when it is positive: activation day D
                        // with a limit of 30 gives an end of D plus 30 days, unless an earlier end
                        // is already set.
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null && (int)License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                        {
                            if (endDate > ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((int)License.TimeLimitedLicense.Lic.ActivationLimit))
                            {
                                endDate = ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((int)License.TimeLimitedLicense.Lic.ActivationLimit);
                            }
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        // The expiration date is ignored unless the license says to use it.
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (endDate > (DateTime)License.TimeLimitedLicense.Lic.ExpirationDate)
                            {
                                endDate = (DateTime)License.TimeLimitedLicense.Lic.ExpirationDate;
                            }
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        if (License.TimeLimitedLicense.Lic.DayLimit > 0)
                        {
                            if (endDate > protectionDate.AddDays((int)License.TimeLimitedLicense.Lic.DayLimit))
                            {
                                endDate = protectionDate.AddDays((int)License.TimeLimitedLicense.Lic.DayLimit);
                            }
                        }
                    }
                    var oneDay = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now;
                    var utcNow = now.ToUniversalTime();
                    // The start is compared with now plus one day, so a start up to a day in the
                    // future still passes; the end has no such allowance. With a start at noon
                    // tomorrow UTC and now at noon today, start equals now plus a day and the
                    // check passes.
                    if (!(startDate <= utcNow + oneDay) || !(utcNow <= endDate))
                    {
                        throw new InvalidCastFault039();
                    }
                    if (License.TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                    {
                        throw new SysFault040();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A null remaining-days value lets a subscription through. Only zero or
                    // negative remaining time fails, and even then it passes if extra days remain.
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        if (((TimeSpan)License.TimeLimitedLicense.Lic.DaysLeftByUsageType).TotalSeconds <= 0)
                        {
                            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || ((TimeSpan)License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType).TotalSeconds <= 0)
                            {
                                throw new InvalidOpFault041();
                            }
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new NotImplFault042();
                // Any usage type not listed above is rejected.
                default:
                    throw new MemberAccessException();
            }
            // Fields and the fallback spatial reference come only from the first input layer, even
            // though features are read from all layers.
            var sourceClass = GeoHelpers.GetFeatureClass(Parameters.InputLayers[0]);
            IFields outputFields; ISpatialReference spatialReference; string outputName; IWorkspace workspace; GxTableType tableType;
            var sourceFields = sourceClass.Fields;
            workspace = Parameters.OutputStorage.Workspace;
            tableType = Parameters.OutputStorage.TableType;
            outputName = Parameters.OutputStorage.FeatureClassName;
            // Output inside a feature dataset takes that dataset's spatial reference; otherwise it
            // inherits the source class's.
            spatialReference = Parameters.OutputStorage.Dataset.Type == esriDatasetType.esriDTFeatureDataset
                ? GeoHelpers.GetSpatialReference(Parameters.OutputStorage.Dataset)
                : GeoHelpers.GetSpatialReference(sourceClass as IDataset);
            IList<int> fieldMap;
            outputFields = BuildOutputFields(sourceFields, null, GeometryType, spatialReference, out fieldMap);
            // An existing class with the same name is deleted first, so a rerun overwrites earlier
            // output instead of failing on the name.
            if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputName))
            {
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputName);
            }
            var outputClass = FeatureClassUtils.CreateFeatureClass(Parameters.OutputStorage.Dataset, outputName, spatialReference, esriFeatureType.esriFTSimple, GeometryType, outputFields, true);
            using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
            {
                using (var geometryBuffer = new GeometryBuffer2())
                {
                    using (var loadOnlyScope = new LoadOnlyScope(outputClass))
                    {
                        var editor = new ShapefileWorkspaceEditor(workspace);
                        // The editor is told at the start that no failure has happened, and the
                        // finally block reports the real outcome through the same flag.
                        editor.SetEditingState(false);
                        var failed = false;
                        IFeatureCursor insertCursor = null;
                        try
                        {
                            // The count runs across all layers and is never reset. It also counts
                            // features whose shape is null or empty, but the periodic cancel check
                            // only fires on non-empty ones, so a 100th feature with an empty shape
                            // skips that check.
                            int count = 0;
                            foreach (var layer in Parameters.InputLayers)
                            {
                                IFeatureCursor featureCursor = null;
                                try
                                {
                                    // Layers that are not feature layers yield a null cursor and
                                    // are passed over.
                                    featureCursor = CreateSearchCursor(layer);
                                    if (featureCursor == null)
                                    {
                                        continue;
                                    }
                                    IFeature feature; IGeometry shape;
                                    while ((feature = featureCursor.NextFeature()) != null)
                                    {
                                        ++count;
                                        // A copy is taken because the cursor is opened with
                                        // recycling, which reuses one feature object, so its shape
                                        // would be overwritten by the next row.
                                        shape = feature.ShapeCopy;
                                        if (!GeometryUtils.IsNullOrEmpty(shape))
                                        {
                                            geometryBuffer.AddGeometry(shape);
                                            if (count % 100 == 0)
                                            {
                                                trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (featureCursor != null)
                                    {
                                        // Each layer's cursor is released as soon as that layer is
                                        // finished rather than at the end, so only one search
                                        // cursor is held at a time.
                                        Marshal.ReleaseComObject(featureCursor);
                                    }
                                }
                                // Cancellation is also checked after every layer, which covers
                                // layers with fewer than 100 features.
                                trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                            }
                            // The buffer is registered, transmitted and then read in this order;
                            // the single geometry it returns becomes the one output feature.
                            geometryBuffer.RegisterNativeHandler();
                            geometryBuffer.Transmit();
                            IGeometry hull;
                            hull = geometryBuffer.ReadGeometry();
                            insertCursor = outputClass.Insert(true);
                            IFeatureBuffer featureBuffer;
                            featureBuffer = outputClass.CreateFeatureBuffer();
                            featureBuffer.Shape = hull;
                            insertCursor.InsertFeature(featureBuffer);
                        }
                        catch (Exception)
                        {
                            // The flag is set before rethrowing so that the finally block reports
                            // the failure to the editor; the exception itself still reaches the
                            // caller.
                            failed = true;
                            throw;
                        }
                        finally
                        {
                            editor.SetEditingState(failed, "");
                            if (insertCursor != null)
                            {
                                Marshal.ReleaseComObject(insertCursor);
                            }
                            // The buffer is disconnected on both success and failure, before its
                            // using block disposes it.
                            geometryBuffer.Disconnect();
                        }
                    }
                }
            }
            if (Parameters.CreateSpatialIndex)
            {
                // A spatial index is built only when it is requested and the output is a
                // shapefile; other storage types get none here.
                if (tableType == GxTableType.Shapefile)
                {
                    FeatureClassUtils.CreateSpatialIndex(outputClass);
                }
            }
            return outputClass;
        }
        private static IFeatureCursor CreateSearchCursor(ILayer layer)
        {
            // A null return tells the caller to skip the layer.
            var featureLayer = layer as IFeatureLayer;
            if (featureLayer == null)
            {
                return null;
            }
            // An empty query filter selects every row.
            var filter = new QueryFilterClass();
            bool recycling = true;
            IDisplayTable displayTable;
            // The layer's display table is searched when it is available, so rows are read through
            // the layer's display table rather than its base feature class.
            if ((displayTable = featureLayer as IDisplayTable) != null)
            {
                return (IFeatureCursor)displayTable.SearchDisplayTable(filter, recycling);
            }
            return featureLayer.Search(filter, recycling);
        }
    }
}
