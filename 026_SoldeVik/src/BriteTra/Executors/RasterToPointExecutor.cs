/*
 * Copies raster pixel values into numeric attribute fields of point features. For each
 * RasterBandFieldMapping, PrepareExecuteFor adds missing double fields under an exclusive schema
 * lock and builds a band-to-field-index dictionary. BuildFeatureCursorFor then opens an update
 * cursor over target features that intersect the raster layer's area of interest. Each point's map
 * coordinates are converted to a pixel position, and the values of the mapped bands are written
 * into the feature. Execute runs this through a ProgessableWorker, via RunWork when ShowProgress
 * is true or by a direct call otherwise. Cancellation is checked before each mapping and each
 * feature.
 */
namespace BriteTra.Executors
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.DataSourcesRaster;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ObriNo.UI.Controls;
    using SoldeVik.IxdaVan.UI.WinFormsControls;
    using SoldeVik.IxdaVan.Core;
    using ObriNo.UI.Controls.Dialogs;
    using System.Windows.Forms;
    using SoldeVik.Utils.Logging;
    using BriteTra.Resources;

    public class RasterToPointExecutor
    {
        /// <summary>
        /// Checked in the constructor to be non-null, Valid, and to have a FeatureClass; every
        /// mapping writes into this one feature class.
        /// </summary>
        private readonly IFeatureLayer _targetFeatureLayer;
        private readonly ICollection<RasterBandFieldMapping> _bandFieldMappingCollection;

        /// <summary>
        /// This is optional; when it is null, Execute creates a SingleProgressDialog for that run.
        /// </summary>
        private IProgessableViewer _progressViewer;
        private bool _showProgress = true;

        public RasterToPointExecutor(IFeatureLayer targetFeatureLayer, ICollection<RasterBandFieldMapping> bandFieldMappingCollection)
        {
            if (targetFeatureLayer == null)
            {
                throw new ArgumentNullException("targetFeatureLayer");
            }
            if (! targetFeatureLayer.Valid || targetFeatureLayer.FeatureClass == null)
            {
                throw new ArgumentException("FeatureLayer.FeatureClass is not valid.", "targetFeatureLayer");
            }
            if (bandFieldMappingCollection == null)
            {
                throw new ArgumentNullException("bandFieldMappingCollection");
            }
            _targetFeatureLayer = targetFeatureLayer;
            _bandFieldMappingCollection = bandFieldMappingCollection;
        }

        public bool ShowProgress
        {
            get { return _showProgress; }
            set { _showProgress = value; }
        }
        
        public IProgessableViewer ProgressViewer
        {
            get { return _progressViewer; }
            set { _progressViewer = value; }
        }

        public void Execute()
        {
            // A local is used so a supplied viewer is used as-is, while a created dialog is never
            // stored in the field; each run without a set viewer therefore creates a new dialog.
            IProgessableViewer confirmViewer = _progressViewer;

            if (confirmViewer == null)
            {
                var viewer = new SingleProgressDialog {StartPosition = FormStartPosition.CenterParent};
                confirmViewer = viewer;
            }
            confirmViewer.Caption = Resource.ExtractRasterValuesCmd_Caption;
            // Marquee style is used because the work reports descriptions only, never a
            // percentage.
            confirmViewer.ProgressStyle = ProgressBarStyle.Marquee;

            SimpleWorkHandler run = null;
            
            using (var bgWorker = new ProgessableWorker())
            {
                bgWorker.ProgressViewer = confirmViewer;

                try
                {
                    if (_showProgress)
                    {
                        if (run == null)
                        {
                            // The delegate captures bgWorker so the work can poll
                            // CancellationPending and update the viewer's description.
                            run = delegate { PerformExtractValues(bgWorker); };
                        }
                        bgWorker.RunWork(run);
                    }
                    else
                    {
                        // Even without the progress path, bgWorker is passed in, because
                        // PerformExtractValues writes to worker.ProgressViewer.
                        this.PerformExtractValues(bgWorker);
                    }
                }
                catch (Exception x)
                {
                    // The exception is logged here and rethrown with its stack intact.
                    Logger.Error(x);
                    throw;
                }
            }
        }

        private void PerformExtractValues(ProgessableWorker worker)
        {
            // With no mappings, the method returns before the completion description is set.
            if (_bandFieldMappingCollection.Count == 0)
            {
                return;
            }
            
            foreach (RasterBandFieldMapping bandFieldMapping in _bandFieldMappingCollection)
            {
                // Cancelling before a mapping ends the whole run and skips the OperationComplete
                // description.
                if (worker.CancellationPending)
                {
                    return;
                }

                if (bandFieldMapping.Count == 0)
                {
                    continue;
                }
                worker.ProgressViewer.Description = Resource.RasterToPointExecutor_ProgressDescription1;
                
                Dictionary<int, int> bandFieldIndexMapping;
                // Keys are zero-based band indexes and values are field positions in the target
                // feature class; a mapping that yields no entries is skipped.
                PrepareExecuteFor(bandFieldMapping, out bandFieldIndexMapping);
                if (bandFieldIndexMapping == null || bandFieldIndexMapping.Count == 0)
                {
                    continue;
                }
                
                worker.ProgressViewer.Description = Resource.RasterToPointExecutor_ProgressDescription2;
                
                IFeatureCursor cursor = null;
                
                try
                {
                    cursor = BuildFeatureCursorFor(bandFieldMapping);

                    // This cast is outside the per-feature try, so a raster without IRaster2
                    // throws out of the method after the finally releases the cursor.
                    IRaster2 raster = (IRaster2) bandFieldMapping.RasterLayer.Raster;
                    
                    worker.ProgressViewer.Description = Resource.RasterToPointExecutor_ProgressDescription3;
                    
                    IFeature feature = null;
                    while ((feature = cursor.NextFeature()) != null)
                    {
                        // Returning here still runs the finally below, so the cursor is released.
                        if (worker.CancellationPending)
                        {
                            return;
                        }

                        try
                        {
                            // Features whose shape is not a point are skipped.
                            IPoint point = feature.Shape as IPoint;
                            if (point == null)
                            {
                                continue;
                            }

                            int row, col;
                            // MapToPixel returns the column first and the row second, and
                            // GetPixelValue below takes band, column, row in that order.
                            raster.MapToPixel(point.X, point.Y, out col, out row);
                            
                            foreach (KeyValuePair<int, int> pair in bandFieldIndexMapping)
                            {
                                object value = raster.GetPixelValue(pair.Key, col, row);

                                feature.set_Value(pair.Value, value);

                                cursor.UpdateFeature(feature);
                            }
                        }
                        catch (Exception x)
                        {
                            // Errors for a single feature are logged and the loop moves on, so one
                            // bad feature does not stop the rest.
                            Logger.Error(x);
                        }
                    }
                }
                finally
                {
                    if (cursor != null)
                    {
                        // The COM cursor is released explicitly so the update cursor on the
                        // feature class does not stay held until garbage collection.
                        Marshal.ReleaseComObject(cursor);
                    }
                }
            }

            worker.ProgressViewer.Description = Resource.OperationComplete;
        }

        private IFeatureCursor BuildFeatureCursorFor(RasterBandFieldMapping bandFieldMapping)
        {
            IFeatureClass fc = _targetFeatureLayer.FeatureClass;

            // Only features intersecting the raster layer's AreaOfInterest are visited, using the
            // feature class's own shape field.
            ISpatialFilter spatialFilter = new SpatialFilterClass
            {
                Geometry = (IGeometry) bandFieldMapping.RasterLayer.AreaOfInterest,
                GeometryField = fc.ShapeFieldName,
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
            };

            // The second argument (recycling = true) lets the cursor reuse one feature object, so
            // a feature must not be kept after the next NextFeature call.
            return fc.Update(spatialFilter, true);
        }

        /// <summary>
        /// 判断要提取的字段是否存在，如果不存在则新建该字段并获取字段在FeatureClass中的位置。
        /// <para>返回一个字典，条目的键为波段号，值为字段index</para>
        /// <para>Add fields to TargetFeatureLayer if necessary.</para>
        /// </summary>
        private void PrepareExecuteFor(RasterBandFieldMapping mapping, out Dictionary<int, int> bandFieldIndexMapping)
        {
            // The output is null when the mapping has no pairs, and the caller skips it.
            bandFieldIndexMapping = null;

            using (IEnumerator<RasterBandFieldPair> enumerator = mapping.GetEnumerator())
            {
                if (! enumerator.MoveNext())
                {
                    return;
                }

                // The dictionary is sized to the pair count, since each band appears at most once
                // in a mapping.
                bandFieldIndexMapping = new Dictionary<int, int>(mapping.Count);

                IFeatureClass featureClass = _targetFeatureLayer.FeatureClass;

                // An exclusive schema lock is requested because AddField changes the feature class
                // schema.
                var lockable = featureClass as ISchemaLock;

                try
                {
                    lockable.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

                    do
                    {
                        var pair = enumerator.Current;
                        // FindField returns -1 for a name that does not exist; such a field is
                        // created as a double with its alias set to its name.
                        if (featureClass.FindField(pair.FieldName) == -1)
                        {
                            IFieldEdit newField = new FieldClass
                            {
                                Type = esriFieldType.esriFieldTypeDouble,
                                Name = pair.FieldName,
                                AliasName = pair.FieldName,
                            };
                            featureClass.AddField(newField);
                            // The index is looked up again after AddField, because the feature
                            // class assigns the new field's position.
                            bandFieldIndexMapping[pair.Band] = featureClass.FindField(pair.FieldName);
                        }
                    }
                    while (enumerator.MoveNext());
                }
                catch (Exception x)
                {
                    IDataset ds = featureClass as IDataset;
                    if (ds != null)
                    {
                        // The dataset name is added to the log entry when the feature class
                        // exposes IDataset; the exception is then rethrown.
                        Logger.Error(x, "Failed to add new field or get field index from feature layer: {0}", ds.Name);
                    }
                    else
                    {
                        Logger.Error(x, "Failed to add new field or get field index from feature layer.");
                    }
                    throw;
                }
                finally
                {
                    // In the finally, the lock drops back to shared after success or failure, so
                    // the exclusive lock is not left in place.
                    lockable.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                }
            }
        }
    }
}
