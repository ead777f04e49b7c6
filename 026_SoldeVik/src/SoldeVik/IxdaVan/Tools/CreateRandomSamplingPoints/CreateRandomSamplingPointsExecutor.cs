/*
 * Generates random sampling points into an output feature class from settings held on one executor
 * object, and provides the small helpers the sampling code relies on. Execute chooses a sampler
 * from whether a reference layer is set, validates the settings, runs the sampling and reports
 * progress through a cancel tracker. FeatureWriter wraps an edit session and a buffered insert
 * cursor: Start must come before any Insert, and Stop ends the edit and flushes whatever is still
 * buffered. SamplingLayer gathers a layer's feature class, selection, spatial reference and shape
 * type, while SimplePoint is a plain coordinate pair whose empty value is NaN, NaN.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.Common.Converters;
using LayerChecker = SoldeVik.Utils.AL.LayerChecker;
using EditSession = IxdaVan.EditSession;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
    public sealed partial class CreateRandomSamplingPointsExecutor
    {
        /// <summary>
        /// Backing fields for the public settings below; the samplers built in Execute receive this
        /// executor and read their inputs from it.
        /// </summary>
        private string outputFeatureClassName;
        private object outputStorage;
        private ISpatialReference outputSpatialReference;
        private IEnvelope constrainingExtent;
        private ILayer constrainingExtentLayer;
        private bool skipNoDataCells;
        private IFeatureLayer referenceLayer;
        private bool useReferenceLayerSelection;
        private bool useConstrainingLayersSelection;
        private IFeatureLayer[] constrainingLayers;
        private RandomizationType randomizationMethod;
        private double randomizationLevel;
        private double pointNumberValue;
        private string pointNumberFieldName;
        private PointNumberUnits pointNumberUnit;
        private double minAllowedDistanceValue;
        private string minAllowedDistanceFieldName;
        private esriUnits minAllowedDistanceUnits;
        private bool createSpatialIndex;

        /// <summary>
        /// Only CreateSpatialIndex gets a non-default starting value; every other setting stays
        /// null, false or zero until a caller assigns it.
        /// </summary>
        public CreateRandomSamplingPointsExecutor()
        {
            CreateSpatialIndex = true;
        }

        /// <summary>
        /// The properties store values without checks; Execute calls the sampler's Validate before
        /// any sampling is done.
        /// </summary>
        public string OutputFeatureClassName { get => outputFeatureClassName; set => outputFeatureClassName = value; }
        public object OutputStorage { get => outputStorage; set => outputStorage = value; }
        public ISpatialReference OutputSpatialReference { get => outputSpatialReference; set => outputSpatialReference = value; }
        public IEnvelope ConstrainingExtent { get => constrainingExtent; set => constrainingExtent = value; }
        public ILayer ConstrainingExtentLayer { get => constrainingExtentLayer; set => constrainingExtentLayer = value; }
        public bool SkipNoDataCells { get => skipNoDataCells; set => skipNoDataCells = value; }

        public IFeatureLayer ReferenceLayer { get => referenceLayer; set => referenceLayer = value; }
        public bool UseReferenceLayerSelection { get => useReferenceLayerSelection; set => useReferenceLayerSelection = value; }

        public bool UseConstrainingLayersSelection { get => useConstrainingLayersSelection; set => useConstrainingLayersSelection = value; }
        public IFeatureLayer[] ConstrainingLayers { get => constrainingLayers; set => constrainingLayers = value; }

        public RandomizationType RandomizationMethod { get => randomizationMethod; set => randomizationMethod = value; }
        public double RandomizationLevel { get => randomizationLevel; set => randomizationLevel = value; }

        public double PointNumberValue { get => pointNumberValue; set => pointNumberValue = value; }
        public string PointNumberFieldName { get => pointNumberFieldName; set => pointNumberFieldName = value; }
        public PointNumberUnits PointNumberUnit { get => pointNumberUnit; set => pointNumberUnit = value; }

        public double MinAllowedDistanceValue { get => minAllowedDistanceValue; set => minAllowedDistanceValue = value; }
        public string MinAllowedDistanceFieldName { get => minAllowedDistanceFieldName; set => minAllowedDistanceFieldName = value; }
        public esriUnits MinAllowedDistanceUnits { get => minAllowedDistanceUnits; set => minAllowedDistanceUnits = value; }

        public bool CreateSpatialIndex { get => createSpatialIndex; set => createSpatialIndex = value; }

        /// <summary>
        /// The progressor runs from 0 to 100 in steps of 1. It sits at 5 after validation, the
        /// sampler moves it during sampling, and it is set to 100 only when sampling returns
        /// without being cancelled.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // The helper is disposed however Execute exits, including when Validate, RunSampling
            // or the cancellation check throws.
            using (var progressorHelper = new TrackCancelHelper(trackCancel))
            {
                progressorHelper.SetProgressorValues(0, 100, 1);

                // With no reference layer, sampling is driven by the constraining layers alone;
                // otherwise FeatureSampler samples against the reference layer. Both get this
                // executor as their source of settings.
                var sampler = ReferenceLayer == null
                    ? (SamplingBase)new ConstrainingLayerValidation(this)
                    : new FeatureSampler(this);

                progressorHelper.Message = BriteTra.Resources.Resource.Executor_ValidatingParameters;
                sampler.Validate();
                progressorHelper.Position = 5;

                var outputFeatureClass = sampler.RunSampling(progressorHelper);

                // Checked once more after sampling, so a cancel request made near the end still
                // keeps the new feature class from being returned.
                ThrowIfCancelled(progressorHelper);

                progressorHelper.Position = 100;
                return outputFeatureClass;
            }
        }

        private static void ThrowIfCancelled(TrackCancelHelper progressorHelper)
        {
            progressorHelper.VerifyCancellation<OperationCanceledException>();
        }

        /// <summary>
        /// Returns null both for a null layer and for one that fails the LayerChecker test, so
        /// callers must handle a null result. For a geo feature layer the display feature class is
        /// preferred, and the base feature class is used only when it is null.
        /// </summary>
        private static IFeatureClass GetFeatureClass(IFeatureLayer featureLayer)
        {            
            if (featureLayer == null)
            {
                return null;
            }
            
            if (!LayerChecker.IsLayerValid((ILayer)featureLayer, true))
            {
                return null;
            }
            
            var geoFeatureLayer = featureLayer as IGeoFeatureLayer;
            if (geoFeatureLayer == null)
            {
                return featureLayer.FeatureClass;
            }

            var displayFeatureClass = geoFeatureLayer.DisplayFeatureClass;
            if (displayFeatureClass == null)
            {
                displayFeatureClass = geoFeatureLayer.FeatureClass;
            }

            return displayFeatureClass;
        }

        /// <summary>
        /// Lazy enumeration that stops at the first null from NextFeature. It never releases the
        /// cursor, so the caller still owns it and must dispose of it.
        /// </summary>
        private static IEnumerable<IFeature> EnumerateFeatures(IFeatureCursor featureCursor)
        {
            for (; ; )
            {
                var value = featureCursor.NextFeature();
                if (value == null)
                {
                    yield break;
                }

                yield return value;
            }
        }

        /// <summary>
        /// Same lazy pattern as EnumerateFeatures, but for a row cursor.
        /// </summary>
        private static IEnumerable<IRow> EnumerateRows(ICursor cursor)
        {
            for (; ; )
            {
                var value = cursor.NextRow();
                if (value == null)
                {
                    yield break;
                }

                yield return value;
            }
        }


        [Serializable]
        private struct SimplePoint : IEquatable<SimplePoint>
        {
            /// <summary>
            /// NaN coordinates mark the empty point. IsEmpty works because double.Equals treats NaN
            /// as equal to NaN, while the == operator on doubles would not.
            /// </summary>
            public static readonly SimplePoint Empty = new SimplePoint(double.NaN, double.NaN);
            public readonly double X;
            public readonly double Y;


            public SimplePoint(double x, double y)
            {
                X = x;
                Y = y;
            }

            public bool IsEmpty => Equals(Empty);


            public override bool Equals(object obj)
            {
                return obj is SimplePoint && Equals((SimplePoint)obj);
            }


            /// <summary>
            /// Equal points give equal hashes because both coordinates feed the XOR and equality
            /// compares the same two values.
            /// </summary>
            public override int GetHashCode()
            {
                return X.GetHashCode() ^ Y.GetHashCode();
            }

            public override string ToString()
            {
                return "SimplePoint [" + X + ", " + Y + "]";
            }


            /// <summary>
            /// Uses double.Equals rather than ==, so Empty equals itself and IsEmpty is true for
            /// any point whose coordinates are both NaN.
            /// </summary>
            public bool Equals(SimplePoint other)
            {
                return X.Equals(other.X) && Y.Equals(other.Y);
            }

            public static bool operator ==(SimplePoint left, SimplePoint right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(SimplePoint left, SimplePoint right)
            {
                return !(left == right);
            }

            public static bool Equals(SimplePoint left, SimplePoint right)
            {
                return left.Equals(right);
            }

        }

        /// <summary>
        /// Writes features through one buffered insert cursor inside an edit session on the feature
        /// class's workspace. The order is Start, any number of Insert calls, then Stop.
        /// </summary>
        private class FeatureWriter
        {
            private IFeatureCursor insertCursor;
            private IFeatureBuffer featureBuffer;
            private ISpatialReference spatialReference;
            private int insertedCount;
            private EditSession editSession;
            private bool started;
            private IFeatureClass featureClass;

            public FeatureWriter(IFeatureClass featureClass)
            {
                if (featureClass == null)
                {
                    throw new ArgumentNullException(nameof(featureClass));
                }

                FeatureClass = featureClass;
                // The spatial reference is worked out once here, so a class with no usable shape
                // field fails in the constructor and not on first use.
                spatialReference = GetSpatialReference();
            }

            public ISpatialReference SpatialReference => spatialReference;

            public IFeatureClass FeatureClass
            {
                get => featureClass;
                private set => featureClass = value;
            }

            public int InsertedCount => insertedCount;

            /// <summary>
            /// A second Start without a Stop throws. Starting again after Stop resets the count and
            /// opens a new edit session and a new cursor.
            /// </summary>
            public void Start()
            {
                if (started)
                {
                    throw new InvalidOperationException("PointCreator already started.");
                }

                editSession = new EditSession(((IDataset)FeatureClass).Workspace);

                // Passing true asks for a buffered insert cursor, so features can stay in memory
                // until Flush runs.
                insertCursor = FeatureClass.Insert(true);
                // This single buffer is reused by every Insert, so attribute values set for one
                // feature stay in the buffer unless the next callback overwrites them.
                featureBuffer = FeatureClass.CreateFeatureBuffer();
                started = true;

                insertedCount = 0;
            }

            /// <summary>
            /// The callback fills the shared buffer. Its shape is then checked to be present and
            /// non-empty before it is inserted, so a bad callback throws and nothing is written.
            /// </summary>
            public void Insert(Action<IFeatureBuffer> assignShape)
            {
                if (!started)
                {
                    throw new InvalidOperationException("PointCreator already started.");
                }

                if (assignShape == null)
                {
                    throw new ArgumentNullException(nameof(assignShape));
                }

                var localFeatureBuffer = featureBuffer;
                assignShape(localFeatureBuffer);
                if (featureBuffer.Shape == null)
                {
                    throw new InvalidOperationException("FeatureBuffer Shape must be assigned.");
                }

                if (featureBuffer.Shape.IsEmpty)
                {
                    throw new InvalidOperationException("FeatureBuffer Shape must not be empty.");
                }

                insertCursor.InsertFeature(featureBuffer);

                insertedCount++;
                // Counts the feature first, then lets Flush decide whether this insert reaches the
                // batch boundary.
                Flush(false);
            }

            /// <summary>
            /// Works even if Start never ran: with no cursor and no edit session it only clears the
            /// started flag. A pending buffer is always flushed before the cursor is released and
            /// the edit is ended with saveEdits.
            /// </summary>
            public void Stop(bool saveEdits)
            {
                var featureCursor = insertCursor;
                if (featureCursor != null)
                {
                    bool defaultFlush = true;
                    Flush(defaultFlush);
                    Marshal.ReleaseComObject(insertCursor);
                }

                if (editSession != null)
                {
                    editSession.EndEdit(saveEdits);
                }                

                started = false;
            }

            /// <summary>
            /// When not forced, it flushes only when insertedCount + 1 is a multiple of 300.
            /// Because Insert counts before calling this, the flushes come after the 299th, 599th,
            /// 899th insert and so on; Stop forces one for the rest.
            /// </summary>
            private void Flush(bool force)
            {
                if (!force && (insertedCount + 1) % 300 != 0)
                {
                    return;
                }

                insertCursor.Flush();
            }

            /// <summary>
            /// Tries the feature class as a geo dataset first, then its feature dataset, then the
            /// geometry definition of its shape field. It throws if none of these gives a result,
            /// including when the field exists but has no geometry definition.
            /// </summary>
            private ISpatialReference GetSpatialReference()
            {
                var geoDataset = FeatureClass as IGeoDataset;
                if (geoDataset != null)
                {
                    return geoDataset.SpatialReference;
                }

                var featureDataset = FeatureClass.FeatureDataset;
                if (featureDataset != null)
                {
                    return ((IGeoDataset)featureDataset).SpatialReference;
                }

                var i = FeatureClass.FindField(FeatureClass.ShapeFieldName);
                if (i >= 0)
                {
                    var geometryDef = FeatureClass.Fields.Field[i].GeometryDef;
                    if (geometryDef != null)
                    {
                        return geometryDef.SpatialReference;
                    }
                }

                throw new InvalidOperationException("Shape field is missing");
            }
        }

        private partial class SamplingLayer
        {
            private IGeoFeatureLayer layer;
            private int cachedFeatureCount;
            private bool selectionOnly;
            private IFeatureLayer featureLayer;
            private IFeatureClass featureClass;
            private esriGeometryType shapeType;
            private ISpatialReference spatialReference;

            public SamplingLayer(IFeatureLayer featureLayer, bool selectionOnly)
            {
                // Set before the null check, so -1 is the count's starting value whichever path
                // the constructor takes.
                cachedFeatureCount = -1;
                if (featureLayer == null)
                {
                    throw new ArgumentNullException(nameof(featureLayer));
                }

                FeatureLayer = featureLayer;
                this.selectionOnly = selectionOnly;
                // Null when the layer is not a geo feature layer. FeatureClass can also be null
                // here when GetFeatureClass finds the layer invalid.
                layer = FeatureLayer as IGeoFeatureLayer;
                FeatureClass = GetFeatureClass(FeatureLayer);
                // A direct cast, so a layer that does not implement IGeoDataset throws at this
                // point instead of leaving the spatial reference null.
                SpatialReference = ((IGeoDataset)FeatureLayer).SpatialReference;
                ShapeType = GetShapeType();
            }

            public IFeatureLayer FeatureLayer
            {
                get => featureLayer;
                private set => featureLayer = value;
            }

            public IFeatureClass FeatureClass
            {
                get => featureClass;
                private set => featureClass = value;
            }

            /// <summary>
            /// Null when the layer does not support feature selection; otherwise the layer's
            /// current selection set is read fresh on each access.
            /// </summary>
            public ISelectionSet SelectionSet => FeatureLayer as IFeatureSelection != null ? ((IFeatureSelection)FeatureLayer).SelectionSet : null;

            public esriGeometryType ShapeType
            {
                get => shapeType;
                private set => shapeType = value;
            }

            public ISpatialReference SpatialReference
            {
                get => spatialReference;
                private set => spatialReference = value;
            }
        }
    }
}
