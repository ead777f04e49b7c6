/*
 * Writes a rotation angle, in degrees, into a double field for each feature, taken from the
 * nearest feature of a second layer. FeatureLabelCalculator holds the settings and, in
 * CreateCalculator, checks the license state before it builds a FeatureCalculation. The
 * FeatureCalculation constructor finds or adds the output field and builds a quad tree of that
 * layer's feature envelopes. For each feature, StoreGeometry asks GetAngle for an angle. GetAngle
 * uses FindNearestLine and FindSegmentIndex to pick a line and segment, and loads line shapes
 * through a cache keyed by object ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SoldeVik.Algorithms.Core;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
    internal sealed class FeatureLabelCalculator : SoldeVik.IxdaVan.Tools.InplaceCalculator
    {
        private readonly ESRI.ArcGIS.Carto.IFeatureLayer _featureLayer;
        private readonly string _fieldName;
        /// <summary>
        /// A null value means no distance limit, so every indexed line is a candidate.
        /// </summary>
        private readonly Nullable<double> _searchDistance;
        private readonly double _rotationOffset;
        /// <summary>
        /// When this equals the enum's default value, StoreGeometry re-maps the raw angle; any
        /// other value keeps it.
        /// </summary>
        private readonly SoldeVik.IxdaVan.Core.Enums.RotationStyle _rotation;
        private readonly bool _invertOrder;

        public FeatureLabelCalculator(ESRI.ArcGIS.Carto.IAttributeTable attributeTable, ESRI.ArcGIS.Carto.IFeatureLayer featureLayer, string fieldName, Nullable<double> searchDistance, double rotationOffset, SoldeVik.IxdaVan.Core.Enums.RotationStyle rotation, bool useSelection, bool invertOrder)
            : base(attributeTable, useSelection)
        {
            _featureLayer = featureLayer;
            // SpatialReference stays null when FeatureClass is not an IGeoDataset.
            SpatialReference = (FeatureClass as ESRI.ArcGIS.Geodatabase.IGeoDataset)?.SpatialReference;
            _rotation = rotation;
            _rotationOffset = rotationOffset;
            _searchDistance = searchDistance;
            _fieldName = fieldName;
            _invertOrder = invertOrder;
        }

        public ESRI.ArcGIS.Carto.IFeatureLayer FeatureLayer
        {
            get { return _featureLayer; }
        }

        public string FieldName
        {
            get { return _fieldName; }
        }

        public Nullable<double> SearchDistance
        {
            get { return _searchDistance; }
        }

        public double RotationOffset
        {
            get { return _rotationOffset; }
        }

        public SoldeVik.IxdaVan.Core.Enums.RotationStyle Rotation
        {
            get { return _rotation; }
        }

        public bool InvertOrder
        {
            get { return _invertOrder; }
        }

        internal override SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator CreateCalculator()
        {
            // Valid outcomes end in a break, and every failed check throws, so a calculator is
            // only returned after the license check passes.
            DateTime protectionDate;
            DateTime validFrom;
            DateTime validTo;
            DateTime now;
            TimeSpan tolerance;
            Nullable<int> hostId;
            Nullable<TimeSpan> remaining;

            // When a host ID is required, a missing ID or one that differs from
            // MachineIdentity.MachineCode stops creation.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                hostId = TimeLimitedLicense.Lic.HostID;

                if (hostId == null || hostId.Value != MachineIdentity.MachineCode)
                    throw new InvalidOperationException();
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    // A missing protection date becomes the earliest DateTime, so it never narrows
                    // the window.
                    protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
                    // validFrom ends at the latest of the protection, creation and activation
                    // dates, and validTo at the earliest of the limits below.
                    validFrom = DateTime.MinValue;
                    validTo = DateTime.MaxValue;

                    if (validFrom < protectionDate)
                        validFrom = protectionDate;

                    if (TimeLimitedLicense.Lic.CreationDate != null && validFrom < TimeLimitedLicense.Lic.CreationDate.Value)
                        validFrom = TimeLimitedLicense.Lic.CreationDate.Value;

                    if (TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (validFrom < TimeLimitedLicense.Lic.ActivationDate.Value)
                            validFrom = TimeLimitedLicense.Lic.ActivationDate.Value;

                        if (TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // For example, an activation day D with an ActivationLimit of 30
                                // caps validTo at D plus 30 days; a limit of zero or less adds no
                                // cap.
                                if (validTo > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    validTo = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }

                    if (TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        // An expiration date only counts when UseExpirationDate is true.
                        if (TimeLimitedLicense.Lic.UseExpirationDate == true)
                        {
                            if (validTo > TimeLimitedLicense.Lic.ExpirationDate.Value)
                                validTo = TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }

                    if (TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            // DayLimit counts from the protection date, not from the activation
                            // date.
                            if (validTo > protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                                validTo = protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }

                    // The one-day tolerance lets the current UTC time fall up to a day before
                    // validFrom, but no time after validTo is allowed.
                    tolerance = new TimeSpan(1, 0, 0, 0);
                    now = DateTime.Now.ToUniversalTime();

                    if (validFrom <= now + tolerance && now <= validTo)
                    {
                        if (TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                            throw new NotSupportedFault135();

                        break;
                    }

                    throw new InvalidOperationException();

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A null days-left value passes. Only a known value of zero or less falls back
                    // to the extra days, and that fallback must itself be positive.
                    remaining = TimeLimitedLicense.Lic.DaysLeftByUsageType;

                    if (remaining != null && remaining.Value.TotalSeconds <= 0d)
                    {
                        remaining = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;

                        if (remaining == null || remaining.Value.TotalSeconds <= 0d)
                            throw new MemberAccessFault136();
                    }

                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new System.MemberAccessException();
                default:
                    throw new InvalidCastFault137();
            }

            // The base class's _cancelTracker is passed on so that long spatial searches can be
            // cancelled.
            return new FeatureLabelCalculator.FeatureCalculation(this, _cancelTracker);
        }

        /// <summary>
        /// Holds the per-run state: the output field index, the indexed line layer and the geometry
        /// cache used for every feature in one run.
        /// </summary>
        private sealed class FeatureCalculation : SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator
        {
            private readonly FeatureLabelCalculator _calculator;
            private readonly SpheroidDistance _distance;
            /// <summary>
            /// Is -1 when the configured field name is null or empty.
            /// </summary>
            private readonly int _fieldIndex;
            /// <summary>
            /// True when the line layer's coordinate system differs from the target's, ignoring
            /// vertical systems; line shapes and envelopes are then projected before use.
            /// </summary>
            private readonly bool _isProjectionRequired;
            private readonly ESRI.ArcGIS.Geodatabase.IFeatureClass _lineClass;
            private readonly Nullable<double> _searchDistance;
            /// <summary>
            /// Stays null when there is no target spatial reference, the line layer has an empty
            /// extent or it has no rows; GetAngle then yields null for every feature.
            /// </summary>
            private readonly SoldeVik.Algorithms.Core.QuadTreeNode<RectangleRecord> _quadTree;
            /// <summary>
            /// Set by CreateQuadTree and used by FindNearestLine as the envelope size for each
            /// input geometry.
            /// </summary>
            private double _defaultSize;
            /// <summary>
            /// Maps line object IDs to shapes that are already projected or reduced to a boundary.
            /// Null shapes are not stored, so they are fetched again on later requests.
            /// </summary>
            private readonly Dictionary<int, ESRI.ArcGIS.Geometry.IGeometry> _geometryCache = new Dictionary<int, ESRI.ArcGIS.Geometry.IGeometry>();
            private SoldeVik.Common.Converters.TrackCancelHelper _cancelHelper;

            public FeatureCalculation(SoldeVik.IxdaVan.Tools.InplaceCalculator calculator, SoldeVik.Common.Converters.TrackCancelHelper cancelTracker)
                : base(calculator)
            {
                this._calculator = (FeatureLabelCalculator)calculator;
                this._fieldIndex = FindOrCreateField(this._calculator.FieldName);
                this._searchDistance = this._calculator.SearchDistance;
                ESRI.ArcGIS.Carto.IFeatureLayer layer = this._calculator.FeatureLayer;
                this._lineClass = layer != null ? layer.FeatureClass : null;

                // The distance helper and quad tree are built only with a target spatial
                // reference; without one, both stay null.
                if (this.TargetSpatialReference != null)
                {
                    this._distance = new SpheroidDistance(this.TargetSpatialReference, false);
                    this._isProjectionRequired = !((ESRI.ArcGIS.Geometry.ICompareCoordinateSystems)this.TargetSpatialReference).IsEqualNoVCS(((ESRI.ArcGIS.Geodatabase.IGeoDataset)this._lineClass)?.SpatialReference);
                    this._quadTree = this.CreateQuadTree();
                }

                this._cancelHelper = new TrackCancelHelper((cancelTracker != null) ? cancelTracker.TrackCancel : null);
            }

            /// <summary>
            /// Returns false and writes nothing when no angle can be found. A result of true means
            /// the field was given a value, unless the field is not editable.
            /// </summary>
            public override bool StoreGeometry(ESRI.ArcGIS.Geodatabase.IFeature feature, int fieldIndex, ESRI.ArcGIS.Geometry.IGeometry geometry)
            {
                Nullable<double> angle = this.GetAngle(geometry);

                if (angle == null)
                    return false;

                // Converts radians to degrees, then wraps the result once into 0–360.
                angle *= 180 / Math.PI;

                if (angle < 0)
                    angle += 360;
                else if (angle > 360)
                    angle -= 360;

                // The four branches equal 90 minus the angle, wrapped into 0–360. For example, 30
                // gives 60, 120 gives 330, 200 gives 250 and 300 gives 150; 0 and 360 both give
                // 90.
                if (this._calculator.Rotation == default(SoldeVik.IxdaVan.Core.Enums.RotationStyle))
                {
                    if (angle >= 0 && angle <= 90)
                    {
                        angle = 90 - angle;
                    }
                    else if (angle > 90 && angle <= 180)
                    {
                        angle = (90 - angle) + 360;
                    }
                    else if (angle > 180 && angle <= 270)
                    {
                        angle = (270 - angle) + 180;
                    }
                    else if (angle > 270 && angle <= 360)
                    {
                        angle = (180 - angle) + 270;
                    }

                    if (angle > 360)
                        angle -= 360;
                }

                // The offset gets a single wrap, so an angle of 10 with an offset of 400 gives 410
                // and then 50.
                angle += this._calculator.RotationOffset;

                if (angle < 0)
                    angle += 360;
                else if (angle > 360)
                    angle -= 360;

                this.SetFieldValue(feature, this._fieldIndex, angle);

                return true;
            }

            /// <summary>
            /// Returns null for an empty geometry or when no line layer, target reference or quad
            /// tree exists.
            /// </summary>
            private Nullable<double> GetAngle(ESRI.ArcGIS.Geometry.IGeometry geometry)
            {
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(geometry)
                    || this._lineClass == null || this.TargetSpatialReference == null || this._quadTree == null)
                    return null;

                int segmentIndex = -1;
                double distance = 0.0;
                var startPoint = new SoldeVik.Algorithms.ArcGIS.VpPoint()
                {
                    Geometry = geometry
                };
                SoldeVik.Algorithms.ArcGIS.VpPoint closestPoint = null;
                ESRI.ArcGIS.Geometry.IGeometry line = this.FindNearestLine(geometry, startPoint, out closestPoint, out segmentIndex, out distance);

                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(line))
                    return null;
                if (!(line is ESRI.ArcGIS.Geometry.IPointCollection))
                    return null;

                // A nonzero distance means the geometry does not touch the line, so the angle
                // comes from the nearest segment alone.
                if (distance != 0)
                    return AngleCalculator.njr(line, segmentIndex);

                // On contact, closestPoint is the input point itself, rebuilt here in the line's
                // spatial reference so it can be compared to the line's vertices.
                ESRI.ArcGIS.Geometry.IPoint point = new ESRI.ArcGIS.Geometry.PointClass()
                {
                    X = closestPoint.X,
                    Y = closestPoint.Y,
                    SpatialReference = line.SpatialReference
                };

                var points = line as ESRI.ArcGIS.Geometry.IPointCollection;
                int pointCount = points.PointCount;
                int i = 1;

                // Only vertices from index 1 up are checked, so a match at the first vertex falls
                // through to the single-segment case.
                for (; i < pointCount; i++)
                {
                    if (point.Equals(points.get_Point(i)))
                        break;
                }

                if (i == points.PointCount)
                    return AngleCalculator.njr(line, segmentIndex);

                // A point on interior vertex i gets the mean of the njr values for segments i-1
                // and i, which smooths the angle at a bend.
                return (AngleCalculator.njr(line, i - 1) + AngleCalculator.njr(line, i)) / 2d;
            }

            /// <summary>
            /// Finds the line nearest to the geometry. It returns the line's shape and gives back
            /// the closest point, the segment index and the distance through out parameters. A
            /// touching line returns right away with a distance of 0.
            /// </summary>
            private ESRI.ArcGIS.Geometry.IGeometry FindNearestLine(ESRI.ArcGIS.Geometry.IGeometry geometry, SoldeVik.Algorithms.ArcGIS.VpPoint startPoint, out SoldeVik.Algorithms.ArcGIS.VpPoint closestPoint, out int segmentIndex, out double distance)
            {
                int lineId;
                ESRI.ArcGIS.Geometry.IEnvelope envelope;
                double maxDistance;

                closestPoint = null;
                segmentIndex = -1;
                lineId = -1;
                envelope = EnvelopeHelpers.WithDefaultSize(geometry, this._defaultSize);
                distance = 0.0;
                EnvelopeHelpers.SquareEnvelope(envelope);
                maxDistance = double.MaxValue;

                // With no search distance, maxDistance stays at double.MaxValue, so every
                // candidate can qualify.
                if (this._searchDistance != null)
                    maxDistance = (double)this._searchDistance;

                IList<RectangleRecord> candidates;
                double expand = 0.0;

                // With a search distance, candidates come from a query box around the geometry's
                // squared envelope, grown by that distance on each side. Without one, every record
                // in the tree is a candidate.
                if (this._searchDistance != null)
                {
                    expand = maxDistance;
                    envelope = geometry.Envelope;
                    EnvelopeHelpers.SquareEnvelope(envelope);
                    envelope.Expand(expand, expand, false);
                    candidates = this._quadTree.Query(GeometryHelper.EnvelopeToRectangle(envelope)).AsReadOnly();
                }
                else
                    candidates = this._quadTree.SubTreeContents.AsReadOnly();

                if (candidates.Count == 0)
                    return null;

                distance = double.MaxValue;

                var examined = new HashSet<int>();
                // A geometry that lacks IRelationalOperator2 gives no result at all.
                var relationalOperator = geometry as ESRI.ArcGIS.Geometry.IRelationalOperator2;

                if (relationalOperator == null)
                    return null;

                for (int j = 0; j < candidates.Count; j++)
                {
                    AttributeTableProcessor.ThrowIfCancelled(this._cancelHelper);
                    var candidate = candidates[j];
                    var line = this.GetLineGeometry(candidate.Ordinal);

                    if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(line) == false && line is ESRI.ArcGIS.Geometry.Polyline)
                    {
                        var disjoint = true;
                        try
                        {
                            // If the Disjoint test throws, the candidate is treated as disjoint
                            // and is judged by distance.
                            disjoint = relationalOperator.Disjoint(line);
                        }
                        catch
                        {
                        }

                        if (!disjoint)
                        {
                            distance = 0.0;
                            lineId = candidate.Ordinal;
                            segmentIndex = this.FindSegmentIndex(geometry, line as ESRI.ArcGIS.Geometry.IPolyline);

                            // A touching line whose segment cannot be found ends the search with
                            // null instead of going on to other candidates.
                            if (segmentIndex < 0)
                                return null;

                            closestPoint = startPoint;
                            return this.GetLineGeometry(lineId);
                        }

                        // Not yet encountered
                        if (examined.Contains(candidate.Ordinal) == false)
                            examined.Add(candidate.Ordinal);

                        var projected = this._distance.ToVpPoint(line, false);

                        if (projected != null)
                        {
                            // A candidate replaces the current best only when it is strictly
                            // closer and within maxDistance, so when two lines are equally close
                            // the first one examined wins.
                            double candidateDistance = startPoint.DistanceToPolyline(this._distance, projected as Polyline);

                            if (distance > candidateDistance && candidateDistance <= maxDistance)
                            {
                                distance = candidateDistance;
                                segmentIndex = this.FindSegmentIndex(geometry, line as ESRI.ArcGIS.Geometry.IPolyline);
                                lineId = candidate.Ordinal;
                                closestPoint = projected;
                            }
                        }
                    }
                }

                // Second pass: the tree is queried again with a box grown by the best distance so
                // far, and only candidates not examined in the first pass are measured.
                expand = distance;

                envelope = geometry.Envelope;
                EnvelopeHelpers.SquareEnvelope(envelope);
                envelope.Expand(expand, expand, false);
                candidates = this._quadTree.Query(GeometryHelper.EnvelopeToRectangle(envelope)).AsReadOnly();

                for (int r = 0; r < candidates.Count; r++)
                {
                    AttributeTableProcessor.ThrowIfCancelled(this._cancelHelper);
                    var candidate = candidates[r];

                    if (!examined.Contains(candidate.Ordinal))
                    {
                        var line = this.GetLineGeometry(candidate.Ordinal);

                        if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(line) == false && line is ESRI.ArcGIS.Geometry.Polyline)
                        {
                            var projected = this._distance.ToVpPoint(line, false);

                            if (projected != null)
                            {
                                double candidateDistance = startPoint.DistanceToPolyline(this._distance, projected as Polyline);

                                if (distance > candidateDistance && candidateDistance <= maxDistance)
                                {
                                    distance = candidateDistance;
                                    segmentIndex = this.FindSegmentIndex(geometry, line as ESRI.ArcGIS.Geometry.IPolyline);
                                    lineId = candidate.Ordinal;
                                    closestPoint = projected;
                                }
                            }
                        }
                    }
                }

                // Leaves out results beyond the search limit, including the case where no
                // candidate was accepted and distance is still double.MaxValue.
                if (distance > maxDistance)
                    return null;

                return this.GetLineGeometry(lineId);
            }

            /// <summary>
            /// Asks the polyline for the distance along it to the point nearest the input, then
            /// adds segment lengths until the sum reaches that distance. For segments of lengths 3,
            /// 4 and 5 and a distance along of 5, the sum is 3 after segment 0 and 7 after segment
            /// 1, so the result is 1.
            /// </summary>
            private int FindSegmentIndex(ESRI.ArcGIS.Geometry.IGeometry pointGeometry, ESRI.ArcGIS.Geometry.IPolyline polyline)
            {
                var nearestPoint = new ESRI.ArcGIS.Geometry.PointClass();
                double distanceFromCurve = 0.0;
                double distanceAlongCurve = 0.0;
                var rightSide = false;

                polyline.QueryPointAndDistance(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension, pointGeometry as ESRI.ArcGIS.Geometry.IPoint, false, nearestPoint, ref distanceAlongCurve, ref distanceFromCurve, ref rightSide);

                var measure = 0.0;
                var segments = (ESRI.ArcGIS.Geometry.ISegmentCollection)polyline;
                var segmentCount = segments.SegmentCount;

                for (var i = 0; i < segmentCount; i++)
                {
                    var length = segments.get_Segment(i).Length;

                    measure += length;

                    if (measure >= distanceAlongCurve)
                        return i;
                }

                // Reached only when the distance along the line exceeds the sum of all segment
                // lengths.
                return -1;
            }

            private ESRI.ArcGIS.Geometry.IGeometry GetLineGeometry(int oid)
            {
                if (_geometryCache.ContainsKey(oid) == true)
                    return _geometryCache[oid];

                if (this._lineClass != null)
                {
                    var feature = this._lineClass.GetFeature(oid);
                    var shape = feature != null ? feature.Shape : null;

                    if (shape == null)
                        return null;
                    if (_isProjectionRequired == true)
                        shape.Project(this.TargetSpatialReference);
                    // Polygon shapes are replaced by their boundary, so area features are measured
                    // as outlines.
                    if (shape is ESRI.ArcGIS.Geometry.IPolygon)
                        shape = shape is ESRI.ArcGIS.Geometry.ITopologicalOperator ? ((ESRI.ArcGIS.Geometry.ITopologicalOperator)shape).Boundary : null;

                    _geometryCache[oid] = shape;
                }
                else
                    return null;

                return _geometryCache[oid];
            }

            /// <summary>
            /// Looks for the field under its plain name, then under the name qualified by the
            /// workspace's SQL syntax. If neither exists, it adds a double field and repeats the
            /// same two lookups. It returns -1 for an empty name or when the added field still
            /// cannot be found.
            /// </summary>
            private int FindOrCreateField(string name)
            {
                if (string.IsNullOrEmpty(name))
                    return -1;

                var table = ((AttributeTableProcessor)this._calculator).SourceTable.AttributeTable;
                var dataset = (ESRI.ArcGIS.Geodatabase.IDataset)table;
                int index;
                ESRI.ArcGIS.Geodatabase.IFieldEdit field;

                string qualifiedName = (dataset.Workspace as ESRI.ArcGIS.Geodatabase.ISQLSyntax).QualifyColumnName(dataset.Name, name);

                index = table.FindField(name);

                if (index < 0)
                    index = table.FindField(qualifiedName);

                if (index > -1)
                    return index;

                field = new ESRI.ArcGIS.Geodatabase.FieldClass();

                field.Name_2 = name;
                field.Editable_2 = true;
                field.Type_2 = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
                SoldeVik.Utils.AL.TableUtils.AddField((ESRI.ArcGIS.Geodatabase.IClass)table, (ESRI.ArcGIS.Geodatabase.IField)field);
                index = table.FindField(name);

                if (index < 0)
                    index = table.FindField(qualifiedName);

                return index;
            }

            /// <summary>
            /// Indexes the envelope of each feature in the line layer, using the selection when
            /// there is one, keyed by object ID. GetLineGeometry later loads the full shapes by
            /// that ID.
            /// </summary>
            private SoldeVik.Algorithms.Core.QuadTreeNode<RectangleRecord> CreateQuadTree()
            {
                var geoDataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)this._lineClass;
                ESRI.ArcGIS.Geometry.IEnvelope extent = geoDataset != null ? geoDataset.Extent : null;

                if (extent == null || extent.IsEmpty)
                    return null;

                if (this._isProjectionRequired == true)
                    extent.Project(this.TargetSpatialReference);

                var rowCount = (this._lineClass as ESRI.ArcGIS.Geodatabase.ITable).RowCount(null);

                if (rowCount == 0)
                    return null;

                // Four times the larger of height and width per row. For example, an extent of
                // 1000 by 500 with 100 rows gives max(5, 10) times 4, which is 40. A zero result
                // becomes 0.04.
                _defaultSize = 4.0 * Math.Max(extent.Height / rowCount, extent.Width / rowCount);

                if (_defaultSize == 0)
                    _defaultSize = 0.04;

                ESRI.ArcGIS.Carto.IFeatureLayer layer = this._calculator.FeatureLayer;
                List<RectangleRecord> records = new List<RectangleRecord>();
                ESRI.ArcGIS.Geometry.IEnvelope envelope = new ESRI.ArcGIS.Geometry.EnvelopeClass();
                bool hasSelection = SoldeVik.Utils.AL.LayerUtils.HasSelection(layer);

                foreach (var feature in SoldeVik.Utils.AL.LayerUtils.GetFeatures(layer, null, hasSelection, true))
                {
                    ESRI.ArcGIS.Geometry.IGeometry shape = feature.Shape;

                    if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(shape))
                    {
                        // One envelope object is refilled for each feature; its bounds are copied
                        // into a rectangle before the next feature is read.
                        shape.QueryEnvelope(envelope);

                        if (this._isProjectionRequired == true)
                            envelope.Project(this.TargetSpatialReference);
                        if (envelope.IsEmpty == false)
                            records.Add(new RectangleRecord() { Bounds4 = GeometryHelper.EnvelopeToRectangle(envelope), Ordinal = feature.OID });
                    }
                }

                // The root covers the whole layer extent, using the layer's XY tolerance.
                var quadTree = new SoldeVik.Algorithms.Core.QuadTreeNode<RectangleRecord>(GeometryHelper.EnvelopeToRectangle(extent), (geoDataset.SpatialReference as ESRI.ArcGIS.Geometry.ISpatialReferenceTolerance).XYTolerance);

                for (int i = 0; i < records.Count; i++)
                    quadTree.Insert(records[i]);

                return quadTree;
            }

            /// <summary>
            /// Skips fields that cannot be edited. A DBNull value sent to a non-nullable field is
            /// written as null instead.
            /// </summary>
            private void SetFieldValue(ESRI.ArcGIS.Geodatabase.IFeature feature, int fieldIndex, object value)
            {
                try
                {
                    ESRI.ArcGIS.Geodatabase.IField field = feature.Fields.get_Field(fieldIndex);

                    if (!field.Editable)
                        return;

                    feature.set_Value(fieldIndex, (field.IsNullable || !Convert.IsDBNull(value)) ? value : null);
                }
                catch (COMException ex)
                {
                    int errorCode = ex.ErrorCode;

                    // One COM error code makes the field be set to null, a second code is ignored,
                    // and any other error is thrown again.
                    if (errorCode == -2147219879)
                        feature.set_Value(fieldIndex, null);
                    else if (errorCode != -2147219880)
                        throw;
                }
            }
        }
    }
}
