/*
 * Generates random sampling points and writes them into a new point feature class created in a
 * workspace or feature dataset. The public Execute method validates the settings and then picks
 * one of two strategies. When a reference layer is set, points are drawn inside polygons, along
 * polylines, or as a subsample of existing points. Otherwise points are drawn uniformly inside the
 * constraining envelope. Each candidate passes the filters that the shared Executor base builds
 * lazily: exclusion by a constraining feature layer, rejection of raster NoData cells, and a
 * minimum spacing check. FeatureClassBuilder then inserts the surviving points between Begin and
 * End, while StepProgressor reports progress from 0 to 100 and polls for cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using BriteTra.Resources;
using rstPixelType = ESRI.ArcGIS.Geodatabase.rstPixelType;

namespace BriteTra.Executors
{
    /// <summary>
    /// Configured through the public properties at the bottom of the class and then run once
    /// through Execute(ITrackCancel). The nested types are private helpers that Execute wires
    /// together for that single run.
    /// </summary>
    public sealed class CreateRandomSamplingPointsExecutor
    {
        /// <summary>
        /// ReferenceLayerExecutor.Validate accepts MaxPerFeature only for line and polygon
        /// reference layers, and Percentage or Total only for point reference layers.
        /// ConstrainingExtentExecutor reads PointNumberValue as a plain total and looks at the unit
        /// only through the base enum check.
        /// </summary>
        public enum PointNumberUnits { MaxPerFeature, Percentage, Total }
        /// <summary>
        /// Coordinate pair used to buffer accepted points as plain doubles, so they can be held in
        /// a list or array and shuffled without keeping COM point objects alive.
        /// </summary>
        [Serializable]
        private struct SimplePoint : IEquatable<SimplePoint>
        {
            /// <summary>
            /// NaN marks the empty value. IsEmpty still works because double.Equals treats two NaNs
            /// as equal, whereas the == operator on NaN doubles would return false.
            /// </summary>
            public static readonly SimplePoint Empty = new SimplePoint(Double.NaN, Double.NaN);
            public readonly double X;
            public readonly double Y;
            public SimplePoint(double x, double y)
            {
                X = x;
                Y = y;
            }
            public bool IsEmpty { get { return Equals(Empty); } }
            public override bool Equals(object obj) { return (obj is SimplePoint) && Equals((SimplePoint)obj); }
            /// <summary>
            /// XOR of the two hashes is consistent with Equals, but swapped coordinates collide:
            /// (1, 2) and (2, 1) get the same hash.
            /// </summary>
            public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
            public override string ToString() { return "(" + X + ", " + Y + ")"; }

            #region IEquatable<SimplePoint> Members
            public bool Equals(SimplePoint other) { return X.Equals(other.X) && Y.Equals(other.Y); }
            public static bool operator ==(SimplePoint left, SimplePoint right) { return left.Equals(right); }
            public static bool operator !=(SimplePoint left, SimplePoint right) { return !(left == right); }
            public static bool Equals(SimplePoint a, SimplePoint b) { return a.Equals(b); }
            #endregion
        }
        /// <summary>
        /// Keeps title, message, range, position and step in its own fields so they can be set
        /// before Show and replayed into the real progressor at that moment. While no progressor is
        /// attached, the setters only update these fields.
        /// </summary>
        private class StepProgressor : IStepProgressor
        {
            private ITrackCancel trackCancel;
            private IProgressor progressor;
            private string title;
            private string message;
            private int maxRange;
            private int minRange;
            private int position;
            private int stepValue;
            private IntPtr hwnd;
            /// <summary>
            /// Latches the first observed cancellation. Nothing in this class clears it, so once
            /// true, every later IsAbortPressed call returns true without polling again.
            /// </summary>
            private bool isAbortPressed;
            public StepProgressor(IntPtr hwnd, ITrackCancel trackCancel)
            {
                this.hwnd = hwnd;
                this.trackCancel = trackCancel;
            }
            /// <summary>
            /// Polls the tracker's Continue on each call until a cancel is seen. The generation
            /// loops call it once per attempt, so cancellation is noticed between candidate points
            /// rather than inside an ArcObjects call.
            /// </summary>
            public bool IsAbortPressed
            {
                get
                {
                    if (isAbortPressed)
                        return true;
                    ITrackCancel trackCancel = this.trackCancel;
                    if ((trackCancel != null) && (!this.trackCancel.Continue()))
                        isAbortPressed = true;
                    return isAbortPressed;
                }
            }

            /// <summary>
            /// The title reaches the screen only when the progressor is a progress dialog. A null
            /// value is stored as an empty string.
            /// </summary>
            public string Title { get { return this.title; } set { this.title = (value != null) ? value : String.Empty; if (progressor is IProgressDialog2) ((IProgressDialog2)progressor).Title = this.title; } }
            public bool Visible { get; private set; }
            public string Message { get { return message; } set { message = (value != null) ? value : String.Empty; if (progressor != null) progressor.Message = message; } }
            public int MaxRange { get { return maxRange; } set { maxRange = value; if (progressor is IStepProgressor) ((IStepProgressor)progressor).MaxRange = maxRange; } }
            public int MinRange { get { return minRange; } set { minRange = value; if (progressor is IStepProgressor) ((IStepProgressor)progressor).MinRange = minRange; } }
            /// <summary>
            /// Pumps the Windows message queue after each position change while visible, so the
            /// dialog repaints and its cancel button responds during long loops on the UI thread.
            /// </summary>
            public int Position { get { return position; } set { position = value; if (progressor is IStepProgressor) { ((IStepProgressor)progressor).Position = position; if (Visible) DoEvents(); } } }
            public int StepValue { get { return stepValue; } set { stepValue = value; if (progressor is IStepProgressor) ((IStepProgressor)progressor).StepValue = stepValue; } }
            /// <summary>
            /// If the tracker still reports Continue, it is cancelled before being dropped, so a
            /// tracker handed in by the caller is left in the cancelled state. The position resets
            /// to 0, and a later Show creates a fresh tracker and dialog because trackCancel is now
            /// null.
            /// </summary>
            public void Hide()
            {
                if (this.trackCancel != null)
                {
                    if (this.trackCancel.Continue())
                        this.trackCancel.Cancel();
                    this.trackCancel = null;
                }
                if (progressor != null)
                {
                    if (progressor is IProgressDialog2) ((IProgressDialog2)progressor).HideDialog();
                    progressor.Hide();
                    progressor = null;
                }
                position = 0;
                Visible = false;
            }
            /// <summary>
            /// Has two paths. Without a tracker, it creates its own CancelTracker and a progress
            /// dialog whose cancel button is the only way to cancel; key presses and clicks are
            /// disabled, and the window handle is the parent (Zero when started from Execute). With
            /// a caller's tracker, it resets the tracker and adopts the tracker's own progressor.
            /// In both cases the buffered range, step, position and message are then pushed into
            /// the progressor.
            /// </summary>
            public void Show()
            {
                IStepProgressor sp = null;
                if (trackCancel == null)
                {
                    trackCancel = new CancelTrackerClass();
                    trackCancel.CancelOnKeyPress = false;
                    trackCancel.CancelOnClick = false;
                    this.progressor = sp = new ProgressDialogFactoryClass().Create(this.trackCancel, hwnd.ToInt32());
                    IProgressDialog2 pd2 = (IProgressDialog2)sp;
                    pd2.CancelEnabled = true;
                    pd2.Title = title;
                    pd2.Animation = esriProgressAnimationTypes.esriProgressSpiral;
                }
                else
                {
                    trackCancel.Reset();
                    this.progressor = trackCancel.Progressor;
                    sp = progressor as IStepProgressor;
                }
                sp.MinRange = minRange;
                sp.MaxRange = maxRange;
                sp.StepValue = stepValue;
                sp.Position = position;
                sp.Message = message;
                // The progressor stays referenced through this.progressor and is detached from the
                // tracker, so later updates go through this wrapper's setters only.
                trackCancel.Progressor = null;
                Visible = true;
                DoEvents();
            }
            public void Step() { if (progressor != null) progressor.Step(); }
            /// <summary>
            /// Returns the position before the move. For example, at position 10 with offset 5 it
            /// returns 10 and leaves Position at 15, going through the setter so the dialog
            /// updates.
            /// </summary>
            public int OffsetPosition(int offsetValue) { int p = Position; Position += offsetValue; return p; }
            private static void DoEvents() { System.Windows.Forms.Application.DoEvents(); }
        }
        /// <summary>
        /// Writes features through one buffered insert cursor inside an editing scope opened by
        /// Utilities.SchemaModifier. The calls must run in the order Begin, any number of Put, then
        /// End. End commits or rolls back, and Begin may be called again afterwards.
        /// </summary>
        private class FeatureClassBuilder
        {
            private IFeatureCursor cursor;
            private IFeatureBuffer buffer;
            private ISpatialReference sr;
            private int count;
            private Utilities.SchemaModifier modifier;
            private bool transactionBegan;
            private IFeatureClass fc;
            public FeatureClassBuilder(IFeatureClass featureClass)
            {
                if (featureClass == null)
                    throw new ArgumentNullException("featureClass");
                this.FeatureClass = featureClass;
                // The spatial reference is resolved once here. Construction fails with
                // InvalidOperationException when none of the fallbacks in GetSpatialReference
                // yields one.
                this.sr = GetSpatialReference();
            }
            public ISpatialReference SpatialReference { get { return this.sr; } }
            public IFeatureClass FeatureClass { get { return fc; } private set { fc = value; } }
            public int Count { get { return count; } }
            /// <summary>
            /// Calling Begin twice without End throws. The insert cursor is opened with buffering
            /// enabled, so inserted rows reach the table only on Flush, which DoPeekOperation and
            /// End perform.
            /// </summary>
            public void Begin()
            {
                if (transactionBegan)
                    throw new InvalidOperationException();
                this.modifier = new Utilities.SchemaModifier(((IDataset)FeatureClass).Workspace);
                cursor = FeatureClass.Insert(true);
                this.buffer = this.FeatureClass.CreateFeatureBuffer();
                this.transactionBegan = true;
                count = 0;
            }
            /// <summary>
            /// One feature buffer is reused for every insert. The initializer sets the shape on it,
            /// and any field the initializer does not set keeps whatever the previous feature left
            /// there. A null or empty shape throws before anything is inserted, so count only grows
            /// for written features.
            /// </summary>
            public void Put(Action<IFeatureBuffer> bufferInitializer)
            {
                if (!this.transactionBegan)
                    throw new InvalidOperationException();
                if (bufferInitializer == null)
                    throw new ArgumentNullException(nameof(bufferInitializer));
                bufferInitializer(this.buffer);
                if (this.buffer.Shape == null)
                    throw new InvalidOperationException();
                if (this.buffer.Shape.IsEmpty)
                    throw new InvalidOperationException();
                this.cursor.InsertFeature(this.buffer);
                count++;
                this.DoPeekOperation(false);
            }
            /// <summary>
            /// Flushes any rows still buffered, releases the cursor, and then lets the modifier
            /// commit or, when rollbackTransaction is true, roll back. Executor.Execute calls this
            /// from a finally block, so a cancelled run still commits the points inserted so far.
            /// </summary>
            public void End(bool rollbackTransaction)
            {
                IFeatureCursor c = this.cursor;
                if (c != null)
                {
                    this.DoPeekOperation(true);
                    Marshal.ReleaseComObject(this.cursor);
                }
                if (modifier != null)
                    modifier.CommitEditing(rollbackTransaction);
                this.transactionBegan = false;
            }

            /// <summary>
            /// Flushes when forced or when count + 1 is a multiple of 300. Because count is
            /// incremented before the call, this flushes after the 299th insert, then after the
            /// 599th, and so on.
            /// </summary>
            private void DoPeekOperation(bool forceFlag)
            {
                if (forceFlag || (this.count + 1) % 300 == 0)
                    cursor.Flush();
            }
            /// <summary>
            /// Tries the class as an IGeoDataset first, then its feature dataset, then the
            /// GeometryDef of the shape field. If all three give nothing, it throws.
            /// </summary>
            private ISpatialReference GetSpatialReference()
            {
                IGeoDataset gds = this.FeatureClass as IGeoDataset;
                if (gds != null)
                    return gds.SpatialReference;
                IFeatureDataset fds = this.FeatureClass.FeatureDataset;
                if (fds != null)
                    return ((IGeoDataset)fds).SpatialReference;
                int i = this.FeatureClass.FindField(this.FeatureClass.ShapeFieldName);
                if (i >= 0)
                {
                    IField f = this.FeatureClass.Fields.get_Field(i);
                    IGeometryDef gd = f.GeometryDef;
                    if (gd != null)
                        return gd.SpatialReference;
                }
                throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Wraps a feature layer so that counting, field lookup and searching work on either the
        /// layer's current selection or all of its features. Which one is fixed by
        /// processSelectionFlag at construction.
        /// </summary>
        private class FeatureLayerManager
        {
            private IGeoFeatureLayer gfl;
            private int count;
            private bool processSelectionFlag;
            private IFeatureLayer featureLayer;
            private IFeatureClass featureClass;
            private esriGeometryType featureType;
            private ISpatialReference sr;
            public FeatureLayerManager(IFeatureLayer featureLayer, bool processSelectionFlag)
            {
                // The value -1 means TotalCount has not been computed yet.
                this.count = -1;
                if (featureLayer == null)
                    throw new ArgumentNullException("featureLayer");
                this.FeatureLayer = featureLayer;
                this.processSelectionFlag = processSelectionFlag;
                this.gfl = this.FeatureLayer as IGeoFeatureLayer;
                FeatureClass = CreateRandomSamplingPointsExecutor.GetFeatureClassFrom(this.FeatureLayer);
                SpatialReference = ((IGeoDataset)FeatureLayer).SpatialReference;
                FeatureType = GetFeatureType();
            }
            public IFeatureLayer FeatureLayer { get { return featureLayer; } private set { featureLayer = value; } }
            public IFeatureClass FeatureClass { get { return featureClass; } private set { featureClass = value; } }
            public ISelectionSet SelectionSet { get { return (FeatureLayer as IFeatureSelection) is IFeatureSelection fs ? fs.SelectionSet : null; } }
            public esriGeometryType FeatureType { get { return featureType; } private set { featureType = value; } }
            public ISpatialReference SpatialReference { get { return sr; } private set { sr = value; } }
            /// <summary>
            /// Computed on first read and then cached, so later changes to the selection are not
            /// seen. In selection mode with no selection set the count is 0, even though Count and
            /// Search fall back to the whole class in that case.
            /// </summary>
            public int TotalCount
            {
                get
                {
                    if (this.count < 0)
                    {
                        if (this.processSelectionFlag)
                        {
                            ISelectionSet selSet = this.SelectionSet;
                            this.count = selSet != null ? selSet.Count : 0;
                        }
                        else
                            this.count = this.FeatureClass.FeatureCount(null);
                    }
                    return this.count;
                }
            }
            /// <summary>
            /// In selection mode, it runs the filter against the selection and counts rows by
            /// iterating them; AsSized releases the cursor when iteration ends. Without a selection
            /// set, or outside selection mode, it asks the class for FeatureCount with the filter.
            /// </summary>
            public int Count(IQueryFilter queryFilter)
            {
                if (this.processSelectionFlag)
                {
                    ISelectionSet selSet = this.SelectionSet;
                    if (selSet != null)
                    {
                        ICursor cursor = null;
                        selSet.Search(queryFilter, true, out cursor);
                        return AsSized(cursor).Count();
                    }
                }
                return this.FeatureClass.FeatureCount(queryFilter);
            }
            /// <summary>
            /// Looks in the layer's field list first and falls back to the feature class when the
            /// name is not found there. An empty or null name returns null without searching.
            /// </summary>
            public IField FindField(string name)
            {
                if (string.IsNullOrEmpty(name))
                    return null;
                ILayerFields flds = this.FeatureLayer as ILayerFields;
                if (flds != null)
                {
                    int i = flds.FindField(name);
                    if (i >= 0)
                        return flds.get_Field(i);
                }
                int j = this.FeatureClass.FindField(name);
                if (j >= 0)
                    return this.FeatureClass.Fields.get_Field(j);
                return null;
            }
            /// <summary>
            /// Unlike FindField, when the layer exposes ILayerFields its answer is final, including
            /// -1; the class is consulted only when the layer lacks ILayerFields. The returned
            /// index is later used with IFeature.get_Value on features that Search returns.
            /// </summary>
            public int FindFieldIndex(string name)
            {
                if (string.IsNullOrEmpty(name))
                    return -1;
                ILayerFields flds = this.FeatureLayer as ILayerFields;
                if (flds != null)
                    return flds.FindField(name);
                return this.FeatureClass.FindField(name);
            }
            /// <summary>
            /// Chooses the source in this order: the selection set in selection mode; otherwise the
            /// geo feature layer's display features when a display class exists, else its plain
            /// search. The layer's own Search is the last resort when no cursor came back. Cursors
            /// are opened with recycling on, so a returned IFeature is only valid until the next
            /// NextFeature call, and callers read its shape inside the loop.
            /// </summary>
            public IFeatureCursor Search(IQueryFilter queryFilter, bool recycling)
            {
                IFeatureCursor cursor = null;
                if (this.processSelectionFlag)
                {
                    IFeatureSelection featureSelection = this.FeatureLayer as IFeatureSelection;
                    if (featureSelection != null && featureSelection.SelectionSet != null)
                    {
                        ICursor cur;
                        featureSelection.SelectionSet.Search(queryFilter, true, out cur);
                        cursor = (IFeatureCursor)cur;
                    }
                }
                else if (this.gfl != null)
                {
                    if (this.gfl.DisplayFeatureClass != null)
                        cursor = this.gfl.SearchDisplayFeatures(queryFilter, true);
                    else
                        cursor = this.gfl.Search(queryFilter, true);
                }
                if (cursor == null)
                    cursor = this.FeatureLayer.Search(queryFilter, true);
                return cursor;
            }
            /// <summary>
            /// Prefers the layer's reported shape type and uses the feature class's shape type only
            /// when the layer does not implement IFeatureLayer2.
            /// </summary>
            private esriGeometryType GetFeatureType()
            {
                IFeatureLayer2 fl2 = this.FeatureLayer as IFeatureLayer2;
                if (fl2 != null)
                    return fl2.ShapeType;
                return this.FeatureClass.ShapeType;
            }
        }
        /// <summary>
        /// Tells whether a point falls on a NoData pixel of the raster layer. The check is switched
        /// off, always answering true, when noDataCheckContext is false or no usable raster was
        /// obtained.
        /// </summary>
        private class RasterManager
        {
            private IRaster2 raster;
            private int bandCount;
            private ISpatialReference sr;
            private bool noDataCheckContext;
            private Array noDataValues;
            /// <summary>
            /// The value -1 matches no rstPixelType case, so until the raster properties are read,
            /// RasterValueEquals falls through to object.Equals.
            /// </summary>
            private rstPixelType pixelType = (rstPixelType)(-1);
            public RasterManager(IRasterLayer rasterLayer, bool noDataCheckContext)
            {
                if ((rasterLayer != null) && rasterLayer.Valid)
                {
                    this.sr = ((IGeoDataset)rasterLayer).SpatialReference;
                    this.bandCount = rasterLayer.BandCount;
                    this.raster = rasterLayer.Raster as IRaster2;
                    IRasterProps rp = rasterLayer.Raster as IRasterProps;
                    if (rp != null)
                    {
                        this.pixelType = rp.PixelType;
                        this.noDataValues = (Array)rp.NoDataValue;
                    }
                }
                this.noDataCheckContext = noDataCheckContext;
            }
            /// <summary>
            /// Projects a clone of the point into the raster's spatial reference and converts it to
            /// a column and row with MapToPixel. It then compares each band's pixel with that
            /// band's NoData value, up to the smaller of the band count and the NoData array
            /// length. A match in any band rejects the point.
            /// </summary>
            public bool RespectsNoDataCells(IPoint point)
            {
                if (!this.noDataCheckContext)
                    return true;
                if (this.raster == null)
                    return true;
                IPoint prprdPpt = GeometryUtils.CloneAndProject<IPoint>(point, this.sr);
                double x, y;
                prprdPpt.QueryCoords(out x, out y);
                int col, row;
                raster.MapToPixel(x, y, out col, out row);
                for (int i = 0, l = Math.Min(bandCount, noDataValues.Length); i < l; i++)
                {
                    object v = raster.GetPixelValue(i, col, row);
                    object noval = noDataValues.GetValue(i);
                    if (RasterValueEquals(v, noval))
                        return false;
                }
                return true;
            }
            /// <summary>
            /// Converts both boxed values to one numeric type chosen by the pixel type before
            /// comparing them. Without this, a pixel boxed as int 0 and a NoData value boxed as
            /// double 0.0 would be unequal under object.Equals.
            /// </summary>
            private bool RasterValueEquals(object x, object y)
            {
                switch (pixelType)
                {
                    case rstPixelType.PT_U1:
                    case rstPixelType.PT_U2:
                    case rstPixelType.PT_U4: return Convert.ToSByte(x) == Convert.ToSByte(y);
                    case rstPixelType.PT_UCHAR: return Convert.ToUInt16(x) == Convert.ToUInt16(y);
                    case rstPixelType.PT_CHAR: return Convert.ToInt16(x) == Convert.ToInt16(y);
                    case rstPixelType.PT_USHORT: return Convert.ToUInt32(x) == Convert.ToUInt32(y);
                    case rstPixelType.PT_SHORT: return Convert.ToInt32(x) == Convert.ToInt32(y);
                    case rstPixelType.PT_ULONG: return Convert.ToSingle(x) == Convert.ToSingle(y);
                    case rstPixelType.PT_LONG: return Convert.ToSingle(x) == Convert.ToSingle(y);
                    case rstPixelType.PT_FLOAT: return Convert.ToSingle(x) == Convert.ToSingle(y);
                    case rstPixelType.PT_DOUBLE: return Convert.ToDouble(x) == Convert.ToDouble(y);
                    default: return object.Equals(x, y);
                }
            }
        }
        /// <summary>
        /// Uses the constraining layer's features as exclusion zones: IsAllowedPoint accepts a
        /// point only when no indexed feature intersects it. Until ApplyExtent has built the index,
        /// or when the layer is null or invalid, every point is allowed.
        /// </summary>
        private class ConstrainingLayerManager
        {
            private FeatureLayerManager flm;
            private bool processSelectedFlag;
            private IIndexQuery2 indexQuery;
            private ISpatialReference sr;
            public ConstrainingLayerManager(IFeatureLayer constrainingFeatureLayer, bool processSelected)
            {
                if ((constrainingFeatureLayer != null) && constrainingFeatureLayer.Valid)
                {
                    this.flm = new FeatureLayerManager(constrainingFeatureLayer, processSelected);
                    this.sr = this.flm.SpatialReference;
                }
                this.processSelectedFlag = processSelected;
            }
            /// <summary>
            /// Builds an in-memory feature index over flm.FeatureClass, limited only by the extent
            /// projected into the layer's spatial reference; cnstrngExt stays null when no extent
            /// is given. Executor.Execute calls this once, before any point is generated, so
            /// IsAllowedPoint queries a ready index.
            /// </summary>
            public void ApplyExtent(IEnvelope constrainingExtentOrNull)
            {
                if (this.flm == null)
                    return;
                IEnvelope cnstrngExt = null;
                if (!GeometryUtils.IsNullOrEmpty(constrainingExtentOrNull))
                    cnstrngExt = GeometryUtils.CloneAndProject<IEnvelope>(constrainingExtentOrNull, this.sr);
                IFeatureIndex2 fi = new FeatureIndexClass();
                fi.FeatureClass = this.flm.FeatureClass;
                fi.set_OutputSpatialReference(this.flm.FeatureClass.ShapeFieldName, this.flm.SpatialReference);
                fi.Index((ITrackCancel)null, cnstrngExt);
                this.indexQuery = (IIndexQuery2)fi;
            }
            /// <summary>
            /// A clone of the point is projected into the layer's spatial reference before
            /// querying. The query yields an array of intersected feature ids: an empty array or a
            /// null result allows the point, and any hit rejects it.
            /// </summary>
            public bool IsAllowedPoint(IPoint point)
            {
                if (this.indexQuery == null)
                    return true;
                object intFeat;
                this.indexQuery.IntersectedFeatures(GeometryUtils.CloneAndProject<IPoint>(point, this.sr), out intFeat);
                if (intFeat != null)
                    return ((Array)intFeat).Length == 0;
                return true;
            }
        }
        /// <summary>
        /// Enforces a minimum distance between accepted points. It keeps them in a multipoint that
        /// has a spatial index and uses the multipoint's proximity operator for the nearest
        /// distance. Distances and points are in the output spatial reference given at
        /// construction.
        /// </summary>
        private class MinAllowedDistanceManager
        {
            private esriUnits distanceUnits;
            private ISpatialReference sr;
            private IPointCollection5 pointCollection;
            private ISpatialIndex spatialIndex;
            private IProximityOperator proxOp;
            private int pointCapacity;
            private double minAllowedDistance;
            public MinAllowedDistanceManager(esriUnits distanceUnits, ISpatialReference sr)
            {
                this.distanceUnits = distanceUnits;
                this.sr = sr;
            }
            public int PointCapacity { get { return pointCapacity; } private set { pointCapacity = value; } }
            public double MinAllowedDistance { get { return minAllowedDistance; } private set { minAllowedDistance = value; } }
            /// <summary>
            /// Converts the distance from the user's units into units of the spatial reference.
            /// With a null or empty extent it clears all state, so the spacing check is disabled.
            /// Otherwise it projects the passed envelope itself into the output spatial reference
            /// and starts a new, empty multipoint. Points added before this call are therefore not
            /// compared with points added after it.
            /// </summary>
            public void StartMaintenance(IEnvelope searchExtent, double minAllowedDistance)
            {
                if (minAllowedDistance > 0.0)
                    this.MinAllowedDistance = CreateRandomSamplingPointsExecutor.ConvertTo(minAllowedDistance, this.distanceUnits, this.sr);
                if (GeometryUtils.IsNullOrEmpty(searchExtent))
                {
                    this.PointCapacity = 0;
                    this.pointCollection = null;
                    this.spatialIndex = null;
                    this.proxOp = null;
                    return;
                }
                searchExtent.Project(this.sr);
                if (!(minAllowedDistance > 0.0D))
                    return;
                // Counts grid cells whose side equals the minimum distance. For example, a 1000 by
                // 500 extent with a distance of 100 gives c = 11, r = 6 and a capacity of 66.
                int c = (int)Math.Floor(searchExtent.Width / MinAllowedDistance) + 1;
                int r = (int)Math.Floor(searchExtent.Height / MinAllowedDistance) + 1;
                this.PointCapacity = c * r;
                this.pointCollection = new MultipointClass { SpatialReference = this.sr };
                this.spatialIndex = (ISpatialIndex)this.pointCollection;
                this.spatialIndex.AllowIndexing = true;
                this.proxOp = (IProximityOperator)this.pointCollection;
            }
            /// <summary>
            /// Returns true while nothing has been recorded. Otherwise it compares the distance to
            /// the nearest recorded point with the minimum, and a distance exactly equal to the
            /// minimum is allowed; with a minimum of 100, a nearest distance of 100 passes.
            /// </summary>
            public bool IsAllowedPoint(IPoint point)
            {
                if (this.pointCollection == null)
                    return true;
                if (pointCollection.PointCount == 0)
                    return true;
                return this.proxOp.ReturnDistance(point) >= this.MinAllowedDistance;
            }
            /// <summary>
            /// Type.Missing for both positions appends the point at the end. Invalidate then makes
            /// the spatial index rebuild, so the next ReturnDistance also considers this point.
            /// Without a collection, that is when spacing is disabled, the point is not recorded.
            /// </summary>
            public void AddAllowedPoint(IPoint point)
            {
                if (this.pointCollection == null)
                    return;
                object before = Type.Missing;
                object after = Type.Missing;
                this.pointCollection.AddPoint(point, ref before, ref after);
                this.spatialIndex.Invalidate();
            }
        }
        /// <summary>
        /// Holds the shared run logic. Validate checks the owner's settings, and Execute creates
        /// the output, opens the builder, prepares the constraining index and hands over to
        /// ExecuteInternally. The subclasses produce the points. Random, the NoData check and the
        /// constraining-layer check are created lazily on first use and shared by both subclasses.
        /// </summary>
        private abstract class Executor
        {
            private Random random;
            private RasterManager noDataRasterManager;
            private ConstrainingLayerManager constrainingLayerManager;
            private CreateRandomSamplingPointsExecutor owner;
            private StepProgressor stepProag;
            protected abstract void ExecuteInternally(FeatureClassBuilder builder);
            protected Executor(CreateRandomSamplingPointsExecutor owner) { this.Owner = owner; }
            protected CreateRandomSamplingPointsExecutor Owner { get { return this.owner; } private set { this.owner = value; } }
            /// <summary>
            /// Seeded from the tick count on first use, so two runs started within the same tick
            /// draw the same sequence.
            /// </summary>
            protected Random Random { get { if (this.random == null) this.random = new Random(Environment.TickCount); return this.random; } }
            /// <summary>
            /// Only a raster layer set as ConstrainingExtentLayer enables the NoData check. Any
            /// other layer type is passed as null, which leaves the raster unset and the check
            /// always true.
            /// </summary>
            protected RasterManager NoDataRasterManager
            {
                get
                {
                    if (this.noDataRasterManager == null)
                        this.noDataRasterManager = new RasterManager(this.Owner.ConstrainingExtentLayer as IRasterLayer, this.Owner.SkipNoDataCells);
                    return this.noDataRasterManager;
                }
            }
            protected ConstrainingLayerManager ConstrainingLayerManager
            {
                get
                {
                    return constrainingLayerManager ?? (constrainingLayerManager = new ConstrainingLayerManager(
                        this.Owner.ConstrainingLayer, 
                        this.Owner.ProcessSelectedFeaturesFromConstrainingLayer));
                }
            }
            public StepProgressor StepProgressor { get { return this.stepProag; } set { stepProag = value; } }
            /// <summary>
            /// Checks the output location, the output name (null and whitespace are rejected
            /// separately), the unit enums, and that some spatial reference can be found for the
            /// output. esriUnitsLast is a defined member that Enum.IsDefined accepts, so it is
            /// rejected on its own.
            /// </summary>
            public virtual void Validate()
            {
                if (this.Owner.OutputStorage == null)
                    throw new SoldeVik.Common.RequiredParameterNullException("OutputStorage");
                if (!(this.Owner.OutputStorage is IFeatureDataset) && !(this.Owner.OutputStorage is IWorkspace))
                    throw new SoldeVik.Common.InvalidRequiredParameterException("OutputStorage", "targeting not a workspace object");
                if (this.Owner.OutputFeatureClassName == null)
                    throw new SoldeVik.Common.RequiredParameterNullException("OutputFeatureClassName");
                if (this.Owner.OutputFeatureClassName.Trim().Length == 0)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("OutputFeatureClassName");
                if (!Enum.IsDefined(typeof(PointNumberUnits), this.Owner.PointNumberUnit))
                    throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberUnit", "Invalid enum value.");
                if (this.GetSpatialReferenceFrom() == null)
                    throw new SoldeVik.Common.RequiredParameterNullException("SpatialReference");
                if (!Enum.IsDefined(typeof(esriUnits), this.Owner.MinAllowedDistanceUnits) || this.Owner.MinAllowedDistanceUnits == esriUnits.esriUnitsLast)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("MinAllowedDistanceUnit", "Invalid enum value.");
            }
            /// <summary>
            /// Moves the progress to 10 once the output class exists. If cancel is already pressed,
            /// the empty class is returned without opening the builder. Any exception from Begin
            /// through ExecuteInternally sets the flag, so End rolls back and the exception is
            /// rethrown. A normal return, including one caused by cancelling, commits.
            /// </summary>
            public IFeatureClass Execute()
            {
                this.StepProgressor.Message = Resource.CreateRandomSamplingPointsExecutor_CreatingOutputFeatureClass;
                var fc = this.CreateOutputFeatureClass();
                this.StepProgressor.Position = 10;
                if (this.StepProgressor.IsAbortPressed)
                    return fc;
                var fcBldr = new FeatureClassBuilder(fc);
                var isErrorOccured = false;
                try
                {
                    fcBldr.Begin();
                    this.ConstrainingLayerManager.ApplyExtent(this.Owner.ConstrainingExtent);
                    StepProgressor.Message = Resource.CreateRandomSamplingPointsExecutor_GeneratingRandomPoints;
                    this.ExecuteInternally(fcBldr);
                }
                catch { isErrorOccured = true; throw; }
                finally
                {
                    fcBldr.End(isErrorOccured);
                }
                return fc;
            }
            /// <summary>
            /// With a usable geometry it builds an intersects filter in spatial search order on the
            /// given shape field. Otherwise it returns an empty query filter, which matches every
            /// row.
            /// </summary>
            protected IQueryFilter CreateGeometryFilter(IGeometry constrainingGeometry, string geometryFieldName)
            {
                if (!GeometryUtils.IsNullOrEmpty(constrainingGeometry))
                {
                    ISpatialFilter outFilter = new SpatialFilterClass();
                    outFilter.Geometry = constrainingGeometry;
                    outFilter.GeometryField = geometryFieldName;
                    outFilter.SearchOrder = esriSearchOrder.esriSearchOrderSpatial;
                    outFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                    return outFilter;
                }
                return new QueryFilterClass();
            }
            /// <summary>
            /// Drops Z and M values and turns off both awareness flags, so the written point
            /// carries only X and Y. A null point is ignored.
            /// </summary>
            protected void NormalizePoint(IPoint point)
            {
                if (point == null)
                    return;
                var zAware = point as IZAware;
                if (zAware != null && zAware.ZAware)
                {
                    zAware.DropZs();
                    zAware.ZAware = false;
                }
                var mAware = point as IMAware;
                if (mAware != null && mAware.MAware)
                {
                    mAware.DropMs();
                    mAware.MAware = false;
                }
            }
            /// <summary>
            /// Creates a simple point feature class named OutputFeatureClassName in OutputStorage,
            /// using the spatial reference picked by GetSpatialReferenceFrom; no custom field set
            /// is passed.
            /// </summary>
            private IFeatureClass CreateOutputFeatureClass()
            {
                var fc = FeatureClassUtils.CreateFeatureClass(
                    this.Owner.OutputStorage,
                    this.Owner.OutputFeatureClassName,
                    this.GetSpatialReferenceFrom(),
                    esriFeatureType.esriFTSimple,
                    esriGeometryType.esriGeometryPoint,
                    (IFields)null);
                return fc;
            }
            /// <summary>
            /// Picks the output spatial reference in a fixed priority: the target feature dataset's
            /// reference (which wins even over an explicit OutputSpatialReference), then
            /// OutputSpatialReference, the reference layer's class, the constraining extent, and
            /// the constraining layer's class. The last option is the first entry of the
            /// workspace's spatial reference list. A null result makes Validate throw.
            /// </summary>
            private ISpatialReference GetSpatialReferenceFrom()
            {
                if (this.Owner.OutputStorage is IFeatureDataset)
                    return ((IGeoDataset)this.Owner.OutputStorage).SpatialReference;
                if (this.Owner.OutputSpatialReference != null)
                    return this.Owner.OutputSpatialReference;
                if (this.Owner.ReferenceLayer != null && this.Owner.ReferenceLayer.Valid)
                {
                    var cls = CreateRandomSamplingPointsExecutor.GetFeatureClassFrom(this.Owner.ReferenceLayer);
                    return ((IGeoDataset)cls).SpatialReference;
                }
                if (!GeometryUtils.IsNullOrEmpty(this.Owner.ConstrainingExtent))
                    return this.Owner.ConstrainingExtent.SpatialReference;
                if ((this.Owner.ConstrainingLayer != null) && this.Owner.ConstrainingLayer.Valid)
                {
                    var cls = CreateRandomSamplingPointsExecutor.GetFeatureClassFrom(this.Owner.ConstrainingLayer);
                    return ((IGeoDataset)cls).SpatialReference;
                }
                if (!(this.Owner.OutputStorage is IWorkspace))
                    return null;
                var wspi = this.Owner.OutputStorage as IWorkspaceSpatialReferenceInfo;
                if (wspi == null)
                    return null;
                var src = wspi.SpatialReferenceInfo;
                src.Reset();
                int id;
                ISpatialReference sr = src.Next(out id);
                if (sr != null)
                    return sr;
                return null;
            }
        }
        /// <summary>
        /// Generates points from the features of ReferenceLayer: random positions inside polygons
        /// or along polylines, or a subset of the existing points of a point layer.
        /// </summary>
        private class ReferenceLayerExecutor : Executor
        {
            private FeatureLayerManager referenceLayerManager;
            public ReferenceLayerExecutor(CreateRandomSamplingPointsExecutor owner) : base(owner) { }
            private FeatureLayerManager ReferenceLayerManager
            {
                get
                {
                    return referenceLayerManager ?? (referenceLayerManager = new FeatureLayerManager(
                        Owner.ReferenceLayer,
                        Owner.ProcessSelectedFeaturesFromReferenceLayer));
                }
            }
            /// <summary>
            /// Adds the rules that depend on the reference layer's geometry type. Point layers need
            /// Percentage within (0, 100] or Total; a Percentage of 150 is rejected. Line and
            /// polygon layers need MaxPerFeature and either a numeric count field, where OID is
            /// accepted, or a positive value. A distance field must be numeric, and OID is not
            /// accepted there. The constraining layer must not be the same layer or class as the
            /// reference layer.
            /// </summary>
            public override void Validate()
            {
                base.Validate();
                if (Owner.ReferenceLayer == null)
                    throw new SoldeVik.Common.RequiredParameterNullException("ReferenceLayer");
                if (!Owner.ReferenceLayer.Valid)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("ReferenceLayer");
                if (ReferenceLayerManager.FeatureType != esriGeometryType.esriGeometryPolyline &&
                    ReferenceLayerManager.FeatureType != esriGeometryType.esriGeometryPolygon &&
                    ReferenceLayerManager.FeatureType != esriGeometryType.esriGeometryPoint)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("ReferenceLayer", "Unsupported feature type. Only point, line and polygon feature layer are supported.");
                if (Owner.ConstrainingLayer != null)
                {
                    if (ReferenceLayerManager.FeatureLayer == Owner.ConstrainingLayer ||
                        ReferenceLayerManager.FeatureClass == CreateRandomSamplingPointsExecutor.GetFeatureClassFrom(Owner.ConstrainingLayer))
                        throw new SoldeVik.Common.InvalidRequiredParameterException("ConstrainingLayer", "targeting the same layer as the reference layer");
                }
                if (ReferenceLayerManager.FeatureType == esriGeometryType.esriGeometryPoint)
                {
                    if (Owner.PointNumberUnit == PointNumberUnits.Percentage)
                    {
                        if (Owner.PointNumberValue <= 0D || Owner.PointNumberValue > 100.0D)
                            throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberValue", "Should be from (0, 100]");
                    }
                    else if (Owner.PointNumberUnit != PointNumberUnits.Total)
                        throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberUnit", "Invalid enum value. Percentage(1) or total(2) expected.");
                }
                else
                {
                    if (Owner.PointNumberUnit != PointNumberUnits.MaxPerFeature)
                        throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberUnit", "Invalid enum value. MaxPerFeature(0) expected.");
                    if (!string.IsNullOrEmpty(Owner.PointNumberFieldName))
                    {
                        var fld = ReferenceLayerManager.FindField(Owner.PointNumberFieldName);
                        if (fld == null)
                            throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberFieldName", string.Format("The field with name \"{0}\" isn't found.", Owner.PointNumberFieldName));
                        if (fld.Type != esriFieldType.esriFieldTypeSmallInteger &&
                            fld.Type != esriFieldType.esriFieldTypeInteger &&
                            fld.Type != esriFieldType.esriFieldTypeDouble &&
                            fld.Type != esriFieldType.esriFieldTypeSingle &&
                            fld.Type != esriFieldType.esriFieldTypeOID)
                            throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberFieldName", string.Format("The type of the field with name \"{0}\" must be integral or floating-point.", Owner.PointNumberFieldName));
                    }
                    else if (Owner.PointNumberValue <= 0.0D)
                        throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberValue", "Should be positive. ");
                }
                if (!string.IsNullOrEmpty(Owner.MinAllowedDistanceFieldName))
                {
                    var fld = ReferenceLayerManager.FindField(Owner.MinAllowedDistanceFieldName);
                    if (fld == null)
                        throw new SoldeVik.Common.InvalidRequiredParameterException("MinAllowedDistanceFieldName", string.Format("The field with name \"{0}\" isn't found.", Owner.MinAllowedDistanceFieldName));
                    if (fld.Type != esriFieldType.esriFieldTypeSmallInteger &&
                        fld.Type != esriFieldType.esriFieldTypeInteger &&
                        fld.Type != esriFieldType.esriFieldTypeDouble &&
                        fld.Type != esriFieldType.esriFieldTypeSingle)
                        throw new SoldeVik.Common.InvalidRequiredParameterException("MinAllowedDistanceFieldName", string.Format("The type of the field with name \"{0}\" must be integral or floating-point.", Owner.MinAllowedDistanceFieldName));
                }
                else if (Owner.MinAllowedDistanceValue < 0.0)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("MinAllowedDistanceValue", "Should be zero or greater.");
            }
            /// <summary>
            /// Point layers take the subsampling path. Validate has already limited the type to
            /// point, line or polygon, so the other path only sees lines and polygons.
            /// </summary>
            protected override void ExecuteInternally(FeatureClassBuilder builder)
            {
                if (this.ReferenceLayerManager.FeatureType == esriGeometryType.esriGeometryPoint)
                {
                    this.ExecuteWithPointFeatureType(builder);
                    return;
                }
                this.ExecuteWithLinearAndPolygonFeatureType(builder);
            }
            /// <summary>
            /// Walks the reference features within the optional extent. For each one it takes the
            /// target count from the count field or from PointNumberValue, and the spacing from the
            /// distance field or from MinAllowedDistanceValue. It clips the shape to the extent and
            /// draws candidates until the target is met or three times the target attempts are used
            /// up, so a feature can end with fewer points than asked. Progress moves from the
            /// current position to 98 across the features.
            /// </summary>
            private void ExecuteWithLinearAndPolygonFeatureType(FeatureClassBuilder builder)
            {
                var msp = new MinAllowedDistanceManager(Owner.MinAllowedDistanceUnits, builder.SpatialReference);
                var mindFieldIndex = ReferenceLayerManager.FindFieldIndex(Owner.MinAllowedDistanceFieldName);
                var numbFieldIndex = ReferenceLayerManager.FindFieldIndex(Owner.PointNumberFieldName);
                // Fractional values are floored, so 2.9 asks for 2 points per feature.
                var numbValue = (int)Math.Floor(Owner.PointNumberValue);
                // Reused for every candidate. Its coordinates are in the reference layer's spatial
                // reference until a copy is projected into the output reference.
                var ipnt = new PointClass { SpatialReference = ReferenceLayerManager.SpatialReference };
                var minDist = Owner.MinAllowedDistanceValue;
                var maxPosition = this.StepProgressor.Position;
                var stepRange = 98 - maxPosition;
                IEnvelope extent = null;
                if (!GeometryUtils.IsNullOrEmpty(Owner.ConstrainingExtent))
                    extent = GeometryUtils.CloneAndProject<IEnvelope>(Owner.ConstrainingExtent, ReferenceLayerManager.SpatialReference);
                var filter = CreateGeometryFilter(extent, ReferenceLayerManager.FeatureClass.ShapeFieldName);
                var cnt = ReferenceLayerManager.Count(filter);
                var position = 0;
                // Returning from inside this foreach disposes the AsSized iterator, which runs its
                // finally block and releases the cursor even on cancel.
                foreach (IFeature feature in AsSized(ReferenceLayerManager.Search(filter, true)))
                {
                    if (StepProgressor.IsAbortPressed)
                        return;
                    try
                    {
                        var shp = feature.Shape;
                        if (GeometryUtils.IsNullOrEmpty(shp))
                            continue;
                        if (numbFieldIndex >= 0)
                        {
                            // Convert.ToInt32 rounds floating values to the nearest even integer,
                            // so 2.5 becomes 2 and 3.5 becomes 4. Features whose count comes out 0
                            // or negative are skipped.
                            numbValue = Convert.ToInt32(feature.get_Value(numbFieldIndex));
                            if (numbValue <= 0)
                                continue;
                        }
                        if (mindFieldIndex >= 0)
                            minDist = Convert.ToDouble(feature.get_Value(mindFieldIndex));
                        if (!GeometryUtils.IsNullOrEmpty(extent))
                        {
                            // ShapeCopy gives a separate geometry, so clipping it leaves the
                            // feature's own shape untouched.
                            shp = feature.ShapeCopy;
                            ((ITopologicalOperator)shp).Clip(extent);
                        }
                        // The attempt budget is three times the target: a target of 4 allows 12
                        // draws, and the loop ends early once 4 points are accepted.
                        long num = numbValue * 3;
                        // The spacing state restarts for each feature, sized on the clipped
                        // shape's envelope. Points of different features are therefore never
                        // checked against each other.
                        msp.StartMaintenance(shp.Envelope, minDist);
                        if (ReferenceLayerManager.FeatureType == esriGeometryType.esriGeometryPolygon)
                        {
                            // Rejection sampling: candidates are drawn uniformly in the polygon's
                            // bounding box and kept only if they touch the polygon. Enabling the
                            // polygon's spatial index speeds up the repeated Disjoint tests on the
                            // same shape.
                            var gwv = default(ESRI.ArcGIS.esriSystem.WKSEnvelope);
                            ((IGeometry3)shp).QueryWKSEnvelope(ref gwv);
                            var spatialIndex = shp as ISpatialIndex;
                            if (spatialIndex != null)
                            {
                                spatialIndex.AllowIndexing = true;
                                spatialIndex.Invalidate();
                            }
                            var polygon = (IRelationalOperator)shp;

                            for (int i = 0; num > 0 && i < numbValue; num--)
                            {
                                if (StepProgressor.IsAbortPressed)
                                    return;
                                var x = Lerp(Random.NextDouble(), gwv.XMin, gwv.XMax);
                                var y = Lerp(Random.NextDouble(), gwv.YMin, gwv.YMax);
                                ipnt.PutCoords(x, y);
                                // The checks run in the reference layer's spatial reference. Only
                                // then is a copy projected into the output reference and stripped
                                // of Z and M, because the spacing check and the stored shape both
                                // work in output coordinates.
                                if (!polygon.Disjoint(ipnt) && ConstrainingLayerManager.IsAllowedPoint(ipnt) && NoDataRasterManager.RespectsNoDataCells(ipnt))
                                {
                                    var ipnt2 = GeometryUtils.CloneAndProject<IPoint>(ipnt, builder.SpatialReference);
                                    NormalizePoint(ipnt2);
                                    if (msp.IsAllowedPoint(ipnt2))
                                    {
                                        msp.AddAllowedPoint(ipnt2);
                                        // The lambda captures ipnt2, a fresh clone made for this
                                        // accepted point.
                                        builder.Put(bufr => bufr.Shape = ipnt2);
                                        i++;
                                    }
                                }
                            }
                        }
                        else if (ReferenceLayerManager.FeatureType == esriGeometryType.esriGeometryPolyline)
                        {
                            // QueryPoint with asRatio true treats r in [0, 1) as a fraction of the
                            // total length, so points are uniform along the line. For example, r =
                            // 0.25 on a 200 m line lands 50 m from its start, and no extension
                            // beyond the ends is allowed.
                            var polyline = (IPolyline)shp;
                            for (int i = 0; num > 0 && i < numbValue; num--)
                            {
                                if (StepProgressor.IsAbortPressed)
                                    return;
                                var r = Random.NextDouble();
                                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, r, true, ipnt);
                                if (ConstrainingLayerManager.IsAllowedPoint(ipnt) && NoDataRasterManager.RespectsNoDataCells(ipnt))
                                {
                                    var ipnt2 = GeometryUtils.CloneAndProject<IPoint>(ipnt, builder.SpatialReference);
                                    NormalizePoint(ipnt2);
                                    if (msp.IsAllowedPoint(ipnt2))
                                    {
                                        msp.AddAllowedPoint(ipnt2);
                                        builder.Put(bufr => bufr.Shape = ipnt2);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs for skipped features too, so progress advances once per feature.
                        // The product is taken before dividing: with maxPosition 10, stepRange is
                        // 88, and with cnt 44, after 11 features the position is 10 + 11 * 88 / 44
                        // = 32.
                        position++;
                        if (!StepProgressor.IsAbortPressed)
                            StepProgressor.Position = maxPosition + position * stepRange / cnt;
                    }
                }
            }
            /// <summary>
            /// Copies existing points instead of drawing new ones. When the requested number nop is
            /// at least the number of candidates in the extent, every qualifying point is copied.
            /// Otherwise the qualifying points are collected, shuffled, and the first nop are
            /// written. For example, TotalCount 200 at 25 percent gives nop 50; if 40 features lie
            /// in the extent, all 40 go through the filters and none are shuffled.
            /// </summary>
            private void ExecuteWithPointFeatureType(FeatureClassBuilder builder)
            {
                IEnvelope extent = null;
                if (!GeometryUtils.IsNullOrEmpty(Owner.ConstrainingExtent))
                    extent = GeometryUtils.CloneAndProject<IEnvelope>(Owner.ConstrainingExtent, ReferenceLayerManager.SpatialReference);
                var msp = new MinAllowedDistanceManager(Owner.MinAllowedDistanceUnits, builder.SpatialReference);
                // The spacing check spans all points here, using one multipoint for the whole run.
                // With no constraining extent, StartMaintenance receives null and spacing is not
                // enforced at all.
                msp.StartMaintenance(extent, Owner.MinAllowedDistanceValue);
                int maxPosition = this.StepProgressor.Position;
                var stepRange = 98 - maxPosition;
                var qf = CreateGeometryFilter(extent, this.ReferenceLayerManager.FeatureClass.ShapeFieldName);
                var count = ReferenceLayerManager.Count(qf);
                // Percentage is applied to TotalCount, which covers the whole class or selection
                // without the extent filter, whereas count below honours the filter.
                var nop = (int)(this.Owner.PointNumberUnit == PointNumberUnits.Percentage ? Math.Floor(ReferenceLayerManager.TotalCount * Owner.PointNumberValue / 100.0) : Math.Floor(Owner.PointNumberValue));
                if (nop >= count)
                {
                    var c = 0;
                    foreach (IFeature intPnt in AsSized(ReferenceLayerManager.Search(qf, true)))
                    {
                        if (StepProgressor.IsAbortPressed)
                            return;
                        var ipnt = (IPoint)intPnt.Shape;
                        if (!GeometryUtils.IsNullOrEmpty(ipnt) && NoDataRasterManager.RespectsNoDataCells(ipnt) && ConstrainingLayerManager.IsAllowedPoint(ipnt))
                        {
                            var ipnt2 = GeometryUtils.CloneAndProject<IPoint>(ipnt, builder.SpatialReference);
                            // Z and M are dropped before writing. The subsampling branch below
                            // instead keeps only X and Y through SimplePoint.
                            NormalizePoint(ipnt2);
                            if (msp.IsAllowedPoint(ipnt2))
                            {
                                msp.AddAllowedPoint(ipnt2);
                                builder.Put(bufr => bufr.Shape = ipnt2);
                                // The counter advances only for written points, against count
                                // qualifying candidates, so rejected points leave the bar short of
                                // 98.
                                StepProgressor.Position = maxPosition + (++c) * stepRange / count;
                            }
                        }
                    }
                }
                else
                {
                    // Candidates pass the NoData, constraining-layer and spacing filters before
                    // buffering, so the shuffle picks only among points that are already
                    // acceptable.
                    var intPnts = new List<SimplePoint>(count);
                    foreach (IFeature intPnt in AsSized(ReferenceLayerManager.Search(qf, true)))
                    {
                        if (StepProgressor.IsAbortPressed)
                            return;
                        var ipnt = (IPoint)intPnt.Shape;
                        if (!GeometryUtils.IsNullOrEmpty(ipnt) && NoDataRasterManager.RespectsNoDataCells(ipnt) && ConstrainingLayerManager.IsAllowedPoint(ipnt))
                        {
                            var ipnt2 = GeometryUtils.CloneAndProject<IPoint>(ipnt, builder.SpatialReference);
                            if (msp.IsAllowedPoint(ipnt2))
                            {
                                msp.AddAllowedPoint(ipnt2);
                                double x, y;
                                ipnt2.QueryCoords(out x, out y);
                                intPnts.Add(new SimplePoint(x, y));
                                // Collection fills the first third of the range. stepRange / 3 is
                                // integer division done first, so 88 gives 29.
                                this.StepProgressor.Position = maxPosition + intPnts.Count * (stepRange / 3) / count;
                            }
                        }
                    }
                    // After the shuffle, the bar advances by a sixth of the range, and the
                    // remaining half is spread over the writes below.
                    this.ShuffleInPlace(intPnts);
                    StepProgressor.Position += stepRange / 6;
                    maxPosition = this.StepProgressor.Position;
                    var buffPnt = new PointClass { SpatialReference = builder.SpatialReference };
                    // Writes min(nop, collected) points, and u is that same number so the last
                    // write reaches the end of the range. buffPnt is reused, and each Put reads
                    // its coordinates at insert time.
                    for (int i = 0, u = Math.Min(nop, intPnts.Count); nop > 0 && i < intPnts.Count; nop--)
                    {
                        if (StepProgressor.IsAbortPressed)
                            return;
                        buffPnt.PutCoords(intPnts[i].X, intPnts[i].Y);
                        builder.Put((bufr) => bufr.Shape = buffPnt);
                        StepProgressor.Position = maxPosition + (i + 1) * (stepRange / 2) / u;
                        i++;
                    }
                }
            }

            /// <summary>
            /// Fisher–Yates shuffle: walking from the end, each slot i swaps with a random j in [0,
            /// i], which gives every order of the list the same chance. A cancel leaves the list
            /// partly shuffled, and the caller stops at its next abort check.
            /// </summary>
            private void ShuffleInPlace<T>(IList<T> arr)
            {
                for (int i = arr.Count - 1; i >= 1; i--)
                {
                    if (this.StepProgressor.IsAbortPressed)
                        return;
                    int j = this.Random.Next(i + 1);
                    T obj = arr[i];
                    arr[i] = arr[j];
                    arr[j] = obj;
                }
            }
        }
        /// <summary>
        /// Draws points uniformly inside ConstrainingExtent without a reference layer. The target
        /// is floor(PointNumberValue), with at most three times that many draws. Accepted points
        /// are first buffered in an array and then written in a second pass.
        /// </summary>
        private class ConstrainingExtentExecutor : Executor
        {
            public ConstrainingExtentExecutor(CreateRandomSamplingPointsExecutor owner) : base(owner) { }
            /// <summary>
            /// IsEmpty rejects envelopes with no area, and PointNumberValue must be positive. A
            /// zero distance is allowed and disables the spacing check.
            /// </summary>
            public override void Validate()
            {
                base.Validate();
                if (this.Owner.ConstrainingExtent == null)
                    throw new SoldeVik.Common.RequiredParameterNullException("ConstrainingExtent");
                if (this.Owner.ConstrainingExtent.IsEmpty)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("ConstrainingExtent", "Both dimensions should be greater than zero.");
                if (this.Owner.PointNumberValue <= 0.0)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("PointNumberValue", "Should be positive.");
                if (this.Owner.MinAllowedDistanceValue < 0.0)
                    throw new SoldeVik.Common.InvalidRequiredParameterException("MinAllowedDistanceValue", "Should be zero or greater.");
            }
            protected override void ExecuteInternally(FeatureClassBuilder builder)
            {
                double xmin, xmax, ymin, ymax;
                // Working in the output spatial reference from the start means candidates need no
                // projection before the spacing check or the write.
                IEnvelope extent = GeometryUtils.CloneAndProject<IEnvelope>(this.Owner.ConstrainingExtent, builder.SpatialReference);
                extent.QueryCoords(out xmin, out ymin, out xmax, out ymax);
                var msp = new MinAllowedDistanceManager(Owner.MinAllowedDistanceUnits, builder.SpatialReference);
                msp.StartMaintenance(extent, Owner.MinAllowedDistanceValue);
                int maxPosition = this.StepProgressor.Position;
                var stepRange = 98 - maxPosition;
                var n = (int)Math.Floor(Owner.PointNumberValue);
                var ipntAll = new SimplePoint[n];
                var ipnt = new PointClass { SpatialReference = builder.SpatialReference };
                // With n = 100, up to 300 draws are made. The loop stops early once 100 points are
                // accepted, and the array may stay partly filled.
                long times = n * 3;
                int i = 0;
                while (times-- > 0 && i < n)
                {
                    if (StepProgressor.IsAbortPressed)
                        return;
                    var x = Lerp(Random.NextDouble(), xmin, xmax);
                    var y = Lerp(Random.NextDouble(), ymin, ymax);
                    ipnt.PutCoords(x, y);
                    // The filters run in order: NoData cells, constraining-layer features, then
                    // spacing. The cheaper spacing test on accepted points is reached only by
                    // candidates that pass both layer checks.
                    if (NoDataRasterManager.RespectsNoDataCells(ipnt) && ConstrainingLayerManager.IsAllowedPoint(ipnt) && msp.IsAllowedPoint(ipnt))
                    {
                        // The reused ipnt is cloned before it goes to the spacing manager, since
                        // ipnt is overwritten on the next draw.
                        msp.AddAllowedPoint(GeometryUtils.Clone<IPoint>(ipnt));
                        ipntAll[i++] = new SimplePoint(ipnt.X, ipnt.Y);
                        this.StepProgressor.Position = maxPosition + (i + 1) * (stepRange / 2) / n;
                    }
                }
                // accepted can be below n when draws run out. The write loop uses it as its bound,
                // while progress still divides by n.
                var accepted = i;
                maxPosition = this.StepProgressor.Position;
                // ipnt is reused to write the buffered coordinates. Each PutCoords fills it again,
                // so Put never sees it empty.
                ipnt.SetEmpty();
                for (i = 0; i < accepted; i++)
                {
                    if (StepProgressor.IsAbortPressed)
                        return;
                    ipnt.PutCoords(ipntAll[i].X, ipntAll[i].Y);
                    builder.Put((bufr) => bufr.Shape = ipnt);
                    this.StepProgressor.Position = maxPosition + (i + 1) * (stepRange / 2) / n;
                }
            }
        }
        /// <summary>
        /// Turns a feature cursor into a lazy sequence and releases the COM cursor when iteration
        /// completes or the foreach is left early. A null cursor yields nothing. The body, and thus
        /// the release, runs only once enumeration starts.
        /// </summary>
        private static IEnumerable<IFeature> AsSized(IFeatureCursor downstreamCursor)
        {
            if (downstreamCursor == null)
                yield break;
            try
            {
                IFeature feature;
                while ((feature = downstreamCursor.NextFeature()) != null)
                    yield return feature;
            }
            finally
            {
                Marshal.ReleaseComObject(downstreamCursor);
            }
        }
        /// <summary>
        /// Row version used by FeatureLayerManager.Count, where Count() walks every row to count a
        /// selection. The cursor is released once the count finishes.
        /// </summary>
        private static IEnumerable<IRow> AsSized(ICursor downstreamCursor)
        {
            if (downstreamCursor == null)
                yield break;
            try
            {
                IRow row;
                while ((row = downstreamCursor.NextRow()) != null)
                    yield return row;
            }
            finally
            {
                Marshal.ReleaseComObject(downstreamCursor);
            }
        }

        /// <summary>Performs a linear interpolation of a value from [0, 1] onto a specified range.</summary>
        /// <param name="x">The value to be interpolated.</param>
        /// <param name="newMin">The new minimum value in the range.</param>
        /// <param name="newMax">The new maximum value in the range.</param>
        /// <returns>The new interpolated value.</returns>
        private static double Lerp(double x, double newMin, double newMax) { return x * (newMax - newMin) + newMin; }
        /// <summary>
        /// Controls only whether the dialog is shown. The progressor is still created and polled
        /// for cancellation through the tracker when this is false.
        /// </summary>
        public bool ShowProgress { get; set; }
        public bool AddOutputPointFeatureClassToMap { get; set; }
        /// <summary>
        /// Needed for adding the output to the map; without it the add step is skipped. Map is
        /// passed on to the add-data step unchanged.
        /// </summary>
        public IApplication Application { get; set; }
        public IMap Map { get; set; }
        public string OutputFeatureClassName { get; set; }
        /// <summary>
        /// Must be an IFeatureDataset or an IWorkspace, as Validate checks. A feature dataset also
        /// fixes the output spatial reference.
        /// </summary>
        public object OutputStorage { get; set; }
        public ISpatialReference OutputSpatialReference { get; set; }
        /// <summary>
        /// Serves as the sampling area when there is no reference layer. With a reference layer it
        /// filters and clips the reference features. It also bounds the constraining layer's index.
        /// </summary>
        public IEnvelope ConstrainingExtent { get; set; }
        /// <summary>
        /// Only its raster form is used, to reject points on NoData cells when SkipNoDataCells is
        /// true.
        /// </summary>
        public ILayer ConstrainingExtentLayer { get; set; }
        public bool SkipNoDataCells { get; set; }
        public IFeatureLayer ReferenceLayer { get; set; }
        public bool ProcessSelectedFeaturesFromReferenceLayer { get; set; }
        /// <summary>
        /// Its features act as exclusion zones: a point touching any of them is rejected.
        /// </summary>
        public IFeatureLayer ConstrainingLayer { get; set; }
        public bool ProcessSelectedFeaturesFromConstrainingLayer { get; set; }
        /// <summary>
        /// Read as points per feature for lines and polygons, as a percentage or a total for point
        /// layers, and as a total for the extent mode. Fractions are floored.
        /// </summary>
        public double PointNumberValue { get; set; }
        public string PointNumberFieldName { get; set; }
        public PointNumberUnits PointNumberUnit { get; set; }
        /// <summary>
        /// Converted from MinAllowedDistanceUnits into units of the output spatial reference before
        /// use. A per-feature field, when named, replaces it for line and polygon layers.
        /// </summary>
        public double MinAllowedDistanceValue { get; set; }
        public string MinAllowedDistanceFieldName { get; set; }
        public esriUnits MinAllowedDistanceUnits { get; set; }
        /// <summary>
        /// Chooses the reference-layer strategy whenever ReferenceLayer is set, and the extent
        /// strategy otherwise. Progress reaches 5 after validation, 10 once the output exists, up
        /// to 98 during generation and 100 at the end. A cancel leaves the output class in place
        /// but skips adding it to the map. Exceptions are logged and rethrown, and the dialog is
        /// hidden in every case if it was shown.
        /// </summary>
        public void Execute(ITrackCancel trackCancel)
        {
            // IntPtr.Zero is passed as the window handle that Show gives the dialog it creates.
            var progressor = new StepProgressor(System.IntPtr.Zero, trackCancel);
            if (this.ShowProgress)
            {
                progressor.Title = Resource.CreateRandomSamplingPointsCmd_Caption;
                progressor.MinRange = 0;
                progressor.MaxRange = 100;
                progressor.Position = 0;
                progressor.Show();
            }
            try
            {
                Executor executor;
                if (this.ReferenceLayer != null)
                    executor = new ReferenceLayerExecutor(this);
                else
                    executor = new ConstrainingExtentExecutor(this);
                executor.StepProgressor = progressor;
                executor.StepProgressor.Message = Resource.Executor_ValidatingParameters;
                executor.Validate();
                progressor.Position = 5;
                var output = executor.Execute();
                if (progressor.IsAbortPressed)
                    return;
                if (this.AddOutputPointFeatureClassToMap && this.Application != null)
                {
                    progressor.Message = Resource.CreateRandomSamplingPointsExecutor_AddingOutputFeatureClassToMap;
                    // The dataset's full name identifies the new class to the add-data step, which
                    // puts it in the top-level group of the map.
                    CreateRandomSamplingPointsExecutor.AddFeatureClassToMap(this.Application, this.Map, ((IDataset)output).FullName);
                }
                progressor.Position = 100;
                progressor.Message = Resource.OperationComplete;
            }
            catch (Exception ex)
            {
                SoldeVik.Utils.Logging.Logger.Error(ex);
                throw;
            }
            finally
            {
                if (progressor.Visible)
                    progressor.Hide();
            }

        }
        /// <summary>
        /// Both the application and the name are required, while map may be null and is passed on
        /// as is. The operation name shown is the command's caption.
        /// </summary>
        private static void AddFeatureClassToMap(IApplication application, IMap map, IName name)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            new SmartAddDataExecutor()
            {
                Application = application,
                SelectedNames = NameUtils.ToEnumName(name),
                AddLayerIn = SmartAddDataExecutor.AddInGroup.TopLevelGroup,
                Map = map,
                OperationName = Resource.CreateRandomSamplingPointsCmd_Caption
            }.Execute();
        }
        /// <summary>
        /// Returns null for a null or invalid layer. For a geo feature layer, its display feature
        /// class is preferred when one is set; otherwise the layer's plain feature class is used.
        /// </summary>
        private static IFeatureClass GetFeatureClassFrom(IFeatureLayer featureLayer)
        {
            if (featureLayer == null || !featureLayer.Valid)
                return null;
            var gfl = featureLayer as IGeoFeatureLayer;
            if (gfl != null)
                return gfl.DisplayFeatureClass ?? gfl.FeatureClass;
            return featureLayer.FeatureClass;
        }
        /// <summary>
        /// For a geographic reference, it converts to decimal degrees and divides by degrees per
        /// coordinate unit (RadiansPerUnit * 180 / π); with degree units that factor is 1, so the
        /// degree value is returned. For a projected reference, it converts to meters and divides
        /// by MetersPerUnit, so 100 m with a 0.3048 m unit gives about 328.08. Any other reference
        /// returns the value unchanged.
        /// </summary>
        private static double ConvertTo(double dist, esriUnits fromUnit, ISpatialReference sr)
        {
            IUnitConverter conv = new UnitConverterClass();
            var gcs = sr as IGeographicCoordinateSystem;
            if (gcs != null)
            {
                var d = conv.ConvertUnits(dist, fromUnit, esriUnits.esriDecimalDegrees);
                var radfac = gcs.CoordinateUnit.RadiansPerUnit;
                return d / (radfac * 180 / Math.PI);
            }
            var pcs = sr as IProjectedCoordinateSystem;
            if (pcs != null)
            {
                var d1 = conv.ConvertUnits(dist, fromUnit, esriUnits.esriMeters);
                var metfac = pcs.CoordinateUnit.MetersPerUnit;
                return d1 / metfac;
            }
            return dist;
        }
    }
}
