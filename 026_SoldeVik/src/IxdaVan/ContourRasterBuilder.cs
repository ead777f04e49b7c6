/*
 * Builds a single-band float raster from contour lines. It checks the license, works out a
 * cell-aligned extent from the contour features and an optional mask layer, and creates a
 * temporary raster dataset. The points of each usable contour go to a GeometryPinner, while
 * _intervals records which run of point indices came from which contour value. InterpolateRaster
 * then visits every cell centre in row chunks, maps the pinner's nearby records back to heights
 * through GetValue, and writes an interpolated value or NoData. The result is optionally clipped
 * to the mask, saved under OutputName and given the contour spatial reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Properties;
using BriteTra;
using BriteTra.Resources;

namespace IxdaVan
{
    internal sealed partial class ContourRasterBuilder
    {
        /// <summary>
        /// Created fresh for each interpolation pass inside a using block; InterpolateRaster
        /// queries it and is only called while it is alive.
        /// </summary>
        private GeometryPinner _pinner;
        /// <summary>
        /// Contiguous, ascending index ranges, one per accepted contour, each holding that
        /// contour's height value; GetValue relies on this ordering for its binary search.
        /// </summary>
        private readonly List<PointRange> _intervals = new List<PointRange>();
        private IFeatureLayer _contourLayer;
        private bool _useSelection;
        private IField _valueField;
        private double _cellSize;
        private ILayer _maskLayer;
        private bool _maskUseSelection;
        private IWorkspace _workspace;
        private string _name;
        private double _bufferDistance;
        private XtRasterType _rasterType;
        /// <summary>
        /// Starts at MinValue so the first PauseAppUpdate call always passes the 100 ms throttle
        /// and reads the cancel flag.
        /// </summary>
        private DateTime _lastProgressUpdate = DateTime.MinValue;

        public IFeatureLayer FeatureLayer
        {
            get { return _contourLayer; }
            set { _contourLayer = value; }
        }

        public bool UseSelection
        {
            get { return _useSelection; }
            set { _useSelection = value; }
        }

        public IField ValueField
        {
            get { return _valueField; }
            set { _valueField = value; }
        }

        public double CellSize
        {
            get { return _cellSize; }
            set { _cellSize = value; }
        }

        /// <summary>
        /// Mask layer whose geometries both limit the extent and, when present, filter and clip the
        /// contours.
        /// </summary>
        public ILayer Layer
        {
            get { return _maskLayer; }
            set { _maskLayer = value; }
        }

        /// <summary>
        /// Stored in _maskUseSelection and passed wherever mask geometries are read, so it governs
        /// use of the mask layer's selection rather than whether clipping happens.
        /// </summary>
        public bool ClipToLayer
        {
            get { return _maskUseSelection; }
            set { _maskUseSelection = value; }
        }

        public IWorkspace Workspace
        {
            get { return _workspace; }
            set { _workspace = value; }
        }

        public string OutputName
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Read in Execute as a percentage of each mask geometry's envelope diagonal, not as a map
        /// distance.
        /// </summary>
        public double BufferPercent
        {
            get { return _bufferDistance; }
            set { _bufferDistance = value; }
        }

        public XtRasterType RasterType
        {
            get { return _rasterType; }
            set { _rasterType = value; }
        }

        /// <summary>
        /// Delegates to FitDimensions with int.MaxValue as the limit argument, so callers can size
        /// the grid before Execute runs.
        /// </summary>
        public static bool GetGridDimensions(double width, double height, double cellSize, out int columns, out int rows)
        {
            return LayerGeometryHelpers.FitDimensions(width, height, cellSize, int.MaxValue, out columns, out rows);
        }

        /// <summary>
        /// Uses the same extent rule as Execute: non-empty contour features combined with the mask
        /// geometries the helper returns.
        /// </summary>
        public static IEnvelope GetClipEnvelope(IFeatureLayer featureLayer, bool useSelection, ILayer layer, bool layerUseSelection)
        {
            IEnumerable<IFeature> features = LayerUtils.GetFeatures(featureLayer, null, useSelection, true);
            return LayerGeometryHelpers.GetFeaturesExtent(features.Where(x => !x.Shape.IsNullOrEmpty()),
                LayerGeometryHelpers.FilterGeometriesWithoutFeatures(featureLayer, useSelection, layer, layerUseSelection));
        }

        /// <summary>
        /// Throttles cancel checks: calls within 100 ms of the last check report "not cancelled"
        /// without reading the flag, and later calls reset the timer and return
        /// CancellationPending.
        /// </summary>
        private bool PauseAppUpdate(TrackCancelHelper trackCancel)
        {
            TimeSpan timeSpan = DateTime.UtcNow - _lastProgressUpdate;
            if (timeSpan.TotalMilliseconds < 100)
            {
                return false;
            }
            _lastProgressUpdate = DateTime.UtcNow;
            return trackCancel.CancellationPending;
        }

        public IRasterDataset Execute(ITrackCancel trackCancel = null, IGPMessages messages = null)
        {
            #region Licensing

            #region MyRegion

            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code aborts before any work is done.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                if (TimeLimitedLicense.Lic.HostID != null)
                {
                    if (TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                        throw new InvalidCastFault090();
                }
                else
                    throw new InvalidCastFault090();
            }

            #endregion MyRegion

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // A missing protection date falls back to year 1, so the validity window
                        // then starts from the other dates and DayLimit counts from that early
                        // start.
                        DateTime start = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null) ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
                        DateTime validFrom = DateTime.MinValue, validTo = DateTime.MaxValue;
                        // validFrom becomes the latest of the protection, creation and activation
                        // dates; validTo becomes the earliest of activation plus ActivationLimit
                        // days, the expiration date when UseExpirationDate is set, and start plus
                        // DayLimit days.
                        validFrom = (validFrom > start) ? validFrom : start;

                        if (TimeLimitedLicense.Lic.CreationDate != null)
                            validFrom = (validFrom > TimeLimitedLicense.Lic.CreationDate.Value) ? validFrom : TimeLimitedLicense.Lic.CreationDate.Value;
                        if (TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            validFrom = (validFrom > TimeLimitedLicense.Lic.ActivationDate.Value) ? validFrom : TimeLimitedLicense.Lic.ActivationDate.Value;
                            if (TimeLimitedLicense.Lic.ActivationLimit != null)
                            {
                                if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                                    validTo = (validTo > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value)) ? TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value) : validTo;
                            }
                        }
                        if (TimeLimitedLicense.Lic.ExpirationDate != null)
                        {
                            if (TimeLimitedLicense.Lic.UseExpirationDate)
                                validTo = (validTo > TimeLimitedLicense.Lic.ExpirationDate.Value) ? TimeLimitedLicense.Lic.ExpirationDate.Value : validTo;
                        }
                        if (TimeLimitedLicense.Lic.DayLimit != null)
                        {
                            if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                                validTo = (validTo > start.AddDays(TimeLimitedLicense.Lic.DayLimit.Value)) ? start.AddDays(TimeLimitedLicense.Lic.DayLimit.Value) : validTo;
                        }

                        // The current UTC time passes if it is no more than one day before
                        // validFrom and not after validTo; for example validFrom tomorrow at noon
                        // still passes tonight.
                        TimeSpan ts1Day = new TimeSpan(ticks: TimeSpan.TicksPerDay);
                        DateTime maxDate = DateTime.Now.ToUniversalTime();
                        if ((validFrom > maxDate + ts1Day) || !(maxDate <= validTo))
                            throw new InvalidOperationException();

                        if (TimeLimitedLicense.Lic.UsageType != ObriNo.Licensing.Core.LicenseUsageType.Perpetual)
                            throw new NullRefFault091();
                        break;
                    }

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    {
                        // A missing DaysLeftByUsageType lets the subscription through; otherwise
                        // it fails only when both the regular and extra remaining time are zero or
                        // less, or extra time is absent.
                        if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                        {
                            if (TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                            {
                                if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                                {
                                    if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                                        throw new NotImplFault092();
                                }
                                else
                                    throw new NotImplFault092();
                            }
                        }

                        break;
                    }

                case ObriNo.Licensing.Core.LicenseUsageType.None: throw new NotSupportedException();
                default: throw new NotImplFault093();
            }

            #endregion Licensing

            using (var tch = new TrackCancelHelper(trackCancel))
            {
                // Validating parameters
                tch.SetProgressorValues(0, 6, 1);
                tch.Message = Resource.CreateGridFromContoursExecutor_ValidatingParameters;
                Validate();
                // A value field not present in the contour feature class makes Execute return null
                // instead of throwing.
                int heightField = _contourLayer.FeatureClass.FindField(_valueField.Name);
                if (heightField < 0)
                    return null;

                tch.Step();

                // Calculate the extent of the output raster
                tch.Message = Resource.CreateGridFromContoursExecutor_CalculatingRasterExtent;

                // Mask geometries are projected into the contour layer's spatial reference so they
                // can be compared with the contours.
                List<IGeometry> buffer = LayerGeometryHelpers.GetLayerGeometries(_maskLayer, _maskUseSelection, ((IGeoDataset)_contourLayer).SpatialReference);

                List<IGeometry> buff = LayerGeometryHelpers.YieldUnmatchedGeometries(_contourLayer, _useSelection, buffer).ToList();

                // A mask that yields geometries but leaves none after matching against the
                // contours is treated as an error instead of silently ignoring the mask.
                if (buffer != null && buffer.Count > 0 && buff.Count <= 0)
                    throw new Exception(Resources.LocalizedText516);

                var clippedEnvelope = LayerGeometryHelpers.GetFeaturesExtent(
                    LayerUtils.GetFeatures(_contourLayer, null, _useSelection, true).Where(x => !x.Shape.IsNullOrEmpty()), buff);

                tch.Step();

                // Create Grid in the temp folder
                tch.Message = Resource.CreateGridFromContoursExecutor_CreatingRasterDataset;

                // Calculate the number of rows and columns
                int columns, rows;
                GetGridDimensions(clippedEnvelope.Width, clippedEnvelope.Height, CellSize, out columns, out rows);
                // The grid is rounded to whole cells and centred on the extent; if width 95 with
                // cell 10 gives 10 columns, newWidth is 100 and the origin moves 2.5 left of XMin.
                double newWidth = columns * CellSize;
                double newHeight = rows * CellSize;

                IPoint point = new PointClass { SpatialReference = clippedEnvelope.SpatialReference };
                point.PutCoords(clippedEnvelope.XMin - ((newWidth - clippedEnvelope.Width) / 2.0),
                    clippedEnvelope.YMin - ((newHeight - clippedEnvelope.Height) / 2.0));
                ISpatialReference spatialReference = ((IGeoDataset)_contourLayer.FeatureClass).SpatialReference;

                var workspaceFactory = WorkspaceExtensions.GetRasterWorkspaceFactory();

                // In-memory workspaces use the PNG store type, geodatabases always use the GDB
                // raster type, and any other workspace uses the chosen RasterType.
                string storeType = _workspace.IsInMemoryWorkspace()
                    ? NativeMethods.PngStoreType
                    : _workspace.IsGdbWorkspace()
                        ? LayerGeometryHelpers.GetRasterTypeName(XtRasterType.Gdb)
                        : LayerGeometryHelpers.GetRasterTypeName(_rasterType);

                IRasterDataset rasterDataset;
                {
                    // The working dataset is a one-band float raster in the temp folder with a
                    // unique name taken from a temp file, and is later saved to the real
                    // workspace.
                    string lTemppath = Path.GetTempPath();
                    string lFilename = Path.GetFileNameWithoutExtension(Path.GetTempFileName());
                    rasterDataset = ((IRasterWorkspace2) workspaceFactory.OpenFromFile(lTemppath, 0)).CreateRasterDataset(lFilename,
                        storeType, point, columns, rows, CellSize, CellSize, 1, rstPixelType.PT_FLOAT, spatialReference,
                        false);
                }
                string name = _name;
                // Only file-based formats get an extension appended; GDB and PNG store names stay
                // as given.
                if (storeType != RasterFormats.GDB)
                {
                    if (storeType != NativeMethods.PngStoreType)
                    {
                        name += "." + LayerGeometryHelpers.GetRasterTypeExtension(_rasterType);
                    }
                }

                #region Filter FIELDs

                IGeometry contourMask = null;
                IGeometry clipGeometry = null;
                IQueryFilter filter = null;
                if (_maskLayer != null && buff.Any())
                {
                    {
                        // contourMask is the unbuffered union used at the end to cut the raster;
                        // clipGeometry may be larger and limits which contour parts feed the
                        // interpolation.
                        contourMask = LayerGeometryHelpers.Union2(buff);
                        if (_bufferDistance > 0)
                        {
                            // Each mask is buffered by its own envelope diagonal times the
                            // percentage; a 30 by 40 envelope has diagonal 50, so 10 percent
                            // buffers it by 5.
                            IEnumerable<IGeometry> buff2 = buff.Select(mask => new { mask, width = mask.Envelope.Width })
                                .Select(@add => new { @add, height = @add.mask.Envelope.Height })
                                .Select(arg => new { arg, diag = Math.Sqrt((arg.@add.width * arg.@add.width) + (arg.height * arg.height)) })
                                .Select(arg => ((ITopologicalOperator)arg.arg.@add.mask).Buffer(arg.diag * _bufferDistance / 100.0));
                            clipGeometry = LayerGeometryHelpers.Union2(buff2);
                        }
                        else
                        {
                            clipGeometry = contourMask;
                        }

                        clipGeometry.Simplify();

                        filter = new SpatialFilterClass
                        {
                            Geometry = clipGeometry,
                            SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                        };
                    }
                }

                tch.Step();

                #endregion Filter FIELDs

                tch.Message = Resource.CreateGridFromContoursExecutor_BuildingTriangulation;
                if (filter == null)
                    filter = new QueryFilterClass();

                // Replaces any where clause so features with a null height are excluded whether
                // the filter is spatial or plain.
                filter.WhereClause = _valueField.Name + " IS NOT NULL";

                IFeatureCursor cursor = null;
                try
                {
                    // This cursor only checks that at least one feature matches; it is released in
                    // the finally block before the features are read again below.
                    cursor = (IFeatureCursor)
                        new SelectionInputCursorCreator { Table = (IAttributeTable)_contourLayer, UseSelection = _useSelection, Recycling = true, Filter = filter }.
                            CreateCursor(tch, out int _);
                    if (cursor.NextFeature() == null)
                        throw new Exception(Resources.LocalizedText234);
                }
                finally
                {
                    if (cursor != null)
                        Marshal.ReleaseComObject(cursor);
                }

                var features = LayerUtils.GetFeatures(_contourLayer, filter, _useSelection, true);
                using (_pinner = new GeometryPinner(count => !PauseAppUpdate(tch)))
                {
                    // The Select is deferred, so the value, clipping and _intervals work for each
                    // feature runs only as the sequence is enumerated, and the range order follows
                    // that enumeration order.
                    IEnumerable<IGeometry> features2 = features.Select(
                    gc =>
                        {
                            object v;
                            var f = gc.get_Value(heightField);
                            // Features with a null value or an empty shape are dropped and add no
                            // range, so indices stay contiguous.
                            if (f == null || Convert.IsDBNull(f))
                                return null;
                            v = Convert.ToDouble(f);
                            IGeometry shape;
                            if ((shape = gc.ShapeCopy).IsNullOrEmpty())
                                return null;

                            ShapeReader.DensifyCurves(shape);
                            if (clipGeometry != null)
                            {
                                shape.Simplify();
                                shape = ((ITopologicalOperator)shape).Intersect(clipGeometry, esriGeometryDimension.esriGeometry1Dimension);
                            }
                            if (shape.IsNullOrEmpty() || !(shape is IPointCollection pointCollection))
                                return null;

                            // Each new range starts right after the previous one; shapes of 4 then
                            // 3 points give ranges 0 to 3 and 4 to 6.
                            if (_intervals.Count > 0)
                            {
                                _intervals.Add(new PointRange { RangeStart = _intervals[_intervals.Count - 1].RangeEnd + 1, RangeEnd = (_intervals[_intervals.Count - 1].RangeEnd + 1) + pointCollection.PointCount - 1, Value = v });
                            }
                            else
                            {
                                _intervals.Add(new PointRange { RangeStart = 0, RangeEnd = pointCollection.PointCount - 1, Value = v });
                            }

                            return shape;
                        }).Where(x => x != null);

                    _pinner.Begin(features2);

                    IRasterBand rasterBand = Rasters.GetBands((IRasterBandCollection)rasterDataset).First();
                    ((IRasterProps)rasterBand).NoDataValue = float.MinValue;
                    _pinner.QueryEnvelope(clippedEnvelope);

                    tch.Step();

                    tch.Message = Resource.CreateGridFromContoursExecutor_InterpolatingRaster;
                    // Runs inside the using block because it queries _pinner, which is disposed
                    // when the block ends.
                    InterpolateRaster(rasterBand, tch, columns, rows);
                }

                IRaster raster = rasterDataset.CreateDefaultRaster();

                if (contourMask != null)
                {
                    // Cuts the output to the unbuffered mask union, while interpolation could
                    // still use contours inside the wider buffered area.
                    var clipFilter = new ClipFilterClass();
                    clipFilter.Add(contourMask);
                    ((IPixelOperation)raster).PixelFilter = clipFilter;
                }
                var ds = Rasters.Save((ISaveAs)raster, name, _workspace, storeType, true) as IRasterDataset;
                XtGpUtilities.CorrectDirectoryName(ds, _workspace);
                // The saved dataset is given the contour feature class's spatial reference when
                // its schema allows it.
                if (ds is IGeoDatasetSchemaEdit geoDatasetEdit)
                {
                    if (geoDatasetEdit.CanAlterSpatialReference)
                    {
                        geoDatasetEdit.AlterSpatialReference(spatialReference);
                    }
                }

                tch.Step();

                return ds;
            }
        }

        /// <summary>
        /// Returns the rows per chunk: starting at 1024 and halving while width times rows times 4
        /// bytes exceeds 48 MiB, never going below 64; width 20000 gives 512.
        /// </summary>
        private int ComputeChunkSize(int width)
        {
            const int maximumChunckSize = 1024;
            int height = maximumChunckSize;
            const int maxSize = 48 * 1024 * 1024;
            const int minHeight = maximumChunckSize/16;
            int currentSize = width*height * 4;
            while (currentSize > maxSize && height > minHeight)
            {
                height /= 2;
                currentSize = width*height * 4;
            }
            return height;
        }

        /// <summary>
        /// Fills the band top to bottom in chunks of rows, so memory stays bounded by
        /// ComputeChunkSize whatever the raster height.
        /// </summary>
        private void InterpolateRaster(IRasterBand rasterBand, TrackCancelHelper tch, int width, int height)
        {
            var rawPixels = (IRawPixels) rasterBand;
            var properties = (IRasterProps) rasterBand;
            IEnvelope envelope = properties.Extent;
            IPnt cellSize = properties.MeanCellSize();
            float noDataValue = (float) properties.NoDataValue;
            // Samples are taken at cell centres, starting half a cell in from the top-left corner,
            // with y decreasing as the row grows.
            double initX = envelope.XMin + (0.5 * cellSize.X);
            double initY = envelope.YMax - (0.5 * cellSize.Y);
            int chunkSize = ComputeChunkSize(width);
            // The chunk count is rounded up; a height of 1500 with 1024-row chunks gives two
            // chunks of 1024 and 476 rows.
            int chunkCount = height / chunkSize;
            int remainder = height % chunkSize;
            if (remainder != 0)
            {
                chunkCount++;
            }
            int row = 0;
            int writeRow = 0;
            int chunk = 0;
            while (chunk < chunkCount)
            {
                int chunkRows = chunkSize;
                if ((chunk == chunkCount - 1) && (remainder != 0))
                {
                    chunkRows = remainder;
                }
                // Indexed [column, row] to match the x-by-y layout of the pixel block it is
                // written into.
                float[,] pixels = new float[width, chunkRows];
                for (int chunkRow = 0; chunkRow < chunkRows; chunkRow++, row++)
                {
                    double y = initY - (row*cellSize.Y);
                    for (int column = 0; column < width; column++)
                    {
                        double x = initX + (column*cellSize.X);
                        float value = noDataValue;
                        CoordinateCodec.CoordinateRecord[] records = _pinner.Query(x, y);
                        // A cell gets a value only when the pinner returns records and none has a
                        // negative Timestamp; otherwise it keeps NoData.
                        if (records != null && !records.Any(v => v.Timestamp < 0L))
                        {
                            List<Point3D> points = records.Select(GetValue).ToList();
                            value = (float) PlaneInterpolator.InterpolateHeight(points, new Point2D { X = x, Y = y });
                        }

                        pixels[column, chunkRow] = value;
                    }

                    // Cancellation is checked once per row, throwing OperationCanceledException to
                    // abort the whole Execute call.
                    tch.VerifyCancellation<OperationCanceledException>();
                }
                var rawPixelsBlock = (IPixelBlock3) rawPixels.CreatePixelBlock(new PntClass {X = width, Y = chunkRows});
                rawPixelsBlock.set_PixelData(0, pixels);
                // Each chunk is written at the running row offset, so chunks tile the band without
                // gaps or overlap.
                rawPixels.Write(new PntClass {X = 0, Y = writeRow}, (IPixelBlock) rawPixelsBlock);
                writeRow += chunkRows;
                chunk++;
            }
        }

        /// <summary>
        /// Binary-searches _intervals with the record's Timestamp as a point index to find the
        /// owning contour's height; an index in no range gives Z = 0. For ranges 0 to 3 and 4 to 6,
        /// index 5 resolves to the second contour.
        /// </summary>
        private Point3D GetValue(CoordinateCodec.CoordinateRecord a)
        {
            long index = a.Timestamp;
            double retVal = 0;
            int low = 0;
            int high = _intervals.Count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                PointRange range = _intervals[middle];
                if (range.RangeEnd < index)
                {
                    low = middle + 1;
                }
                else if (range.RangeStart > index)
                {
                    high = middle - 1;
                }
                else
                {
                    retVal = Convert.ToDouble(range.Value);
                    break;
                }
            }
            // X and Y are taken from the record's Latitude and Longitude fields as they stand;
            // only Z comes from the range lookup.
            return new Point3D { X = a.Latitude, Y = a.Longitude, Z = retVal };
        }

        /// <summary>
        /// An inclusive run of point indices from one contour and its height value, kept as the raw
        /// field object and converted when looked up.
        /// </summary>
        private class PointRange
        {
            public int RangeStart { get; set; }

            public int RangeEnd { get; set; }

            public object Value { get; set; }
        }
    }
}
