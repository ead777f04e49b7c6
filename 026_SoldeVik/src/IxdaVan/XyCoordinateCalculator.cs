/*
 * Writes each feature's coordinates into chosen X, Y and Z attribute fields, taking one
 * representative point from its point, multipoint, polygon or polyline shape. The constructor
 * first runs license checks and throws unless they pass, then CreateCalculator picks a nested
 * calculator by the feature class's shape type. Each nested calculator's CopyShape reduces a row's
 * shape to one point per the PointLocation setting. The shared StoreGeometry in
 * PointCalculatorBase then writes that point either as plain doubles or, for geographic data with
 * conversion on, as degree-minute text in the chosen CoordinateFormat. Settings must be in place
 * before CreateCalculator runs, because PointCalculatorBase copies them when it is built.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using SoldeVik.Common.Licensing.License;
    using SoldeVik.Utils;
    using SoldeVik.Utils.Configurator.Configs;
    using SoldeVik.IxdaVan.Tools;
    using BriteTra.Resources;

    internal sealed class XyCoordinateCalculator : InplaceCalculator
    {
        private string xFieldName;
        private string yFieldName;
        private string zFieldName;
        private bool convertCoordinates;
        private PointLocation pointLocation;
        /// <summary>
        /// Raised only by StoreGeometry when a feature yields no usable point, so it counts skipped
        /// or zero-filled features rather than all features handled.
        /// </summary>
        private int processedCount;
        private XyConvertMode coordinateFormat;

        public XyCoordinateCalculator(IAttributeTable inputTable, bool calculateFields) : base(inputTable, calculateFields)
        {
            // When the license is bound to a host, construction fails unless a host ID is present
            // and equals this machine's code.
            var lic = TimeLimitedLicense.Lic;
            if (lic.NeedHostID)
            {
                int? hostId = lic.HostID;
                if (!hostId.HasValue || (hostId.Value != MachineIdentity.MachineCode))
                {
                    throw new Exception();
                }
            }

            // Perpetual and trial licenses are checked against a date window, subscriptions
            // against remaining days, and any other usage type throws.
            switch (lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // The protection date anchors both the window start and the day limit;
                        // when absent, day one of year one stands in, which leaves the start
                        // unbounded by it.
                        DateTime time;
                        if (lic.ProtectionData.ProtectionDate.HasValue)
                        {
                            time = lic.ProtectionData.ProtectionDate.Value;
                        }
                        else
                        {
                            time = new DateTime(1, 1, 1);
                        }
                        DateTime time2 = time;
                        DateTime time3 = DateTime.MinValue;
                        DateTime time4 = DateTime.MaxValue;
                        // The window start becomes the latest of the protection, creation and
                        // activation dates, so each later date narrows it.
                        if (time3 < time2)
                        {
                            time3 = time2;
                        }
                        if (lic.CreationDate.HasValue && (time3 < lic.CreationDate.Value))
                        {
                            time3 = lic.CreationDate.Value;
                        }
                        if (lic.ActivationDate.HasValue)
                        {
                            if (time3 < lic.ActivationDate.Value)
                            {
                                time3 = lic.ActivationDate.Value;
                            }
                            // The window end becomes the earliest of activation plus the
                            // activation limit, the expiration date when it is enabled, and
                            // protection date plus the day limit; for example, a 30-day activation
                            // limit ends the window 30 days after activation unless an earlier
                            // bound applies.
                            if (lic.ActivationLimit.HasValue && (lic.ActivationLimit.Value > 0))
                            {
                                if (time4 > lic.ActivationDate.Value.AddDays((double) lic.ActivationLimit.Value))
                                {
                                    time4 = lic.ActivationDate.Value.AddDays((double) lic.ActivationLimit.Value);
                                }
                            }
                        }
                        if (lic.ExpirationDate.HasValue && lic.UseExpirationDate)
                        {
                            if (time4 > lic.ExpirationDate.Value)
                            {
                                time4 = lic.ExpirationDate.Value;
                            }
                        }
                        if (lic.DayLimit.HasValue)
                        {
                            if ((lic.DayLimit.HasValue && (lic.DayLimit.Value > 0)) && (time4 > time2.AddDays((double) lic.DayLimit.Value)))
                            {
                                time4 = time2.AddDays((double) lic.DayLimit.Value);
                            }
                        }
                        // The start is allowed one day of slack, so the current UTC time may be up
                        // to a day before it; the end gets no slack.
                        TimeSpan minimum = new TimeSpan(1, 0, 0, 0);
                        DateTime now = DateTime.Now.ToUniversalTime();
                        if (!(time3 <= (now + minimum)) || !(now <= time4))
                        {
                            throw new SysFault004();
                        }
                        if (lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                        {
                            throw new NotImplFault005();
                        }
                        break;
                    }
                // An expired subscription still passes while extra days remain; when
                // DaysLeftByUsageType has no value the check passes.
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (lic.DaysLeftByUsageType.HasValue && (lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0))
                    {
                        if (!lic.ExtraDaysLeftByUsageType.HasValue || (lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0))
                        {
                            throw new MemberAccessFault006();
                        }
                    }
                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new SysFault007();

                default:
                    throw new OutOfMemoryException();
            }
            // Middle point is the default location, which every shape calculator supports.
            this.PointLocation = PointLocation.MiddlePoint;
        }

        internal override InplaceCalculator.FeatureCalculator CreateCalculator()
        {
            // Each supported shape type gets its own calculator; a point shape calculator accepts
            // only the middle location, so other locations fail later in CopyShape.
            esriGeometryType shapeType = FeatureClass.ShapeType;
            if (shapeType == esriGeometryType.esriGeometryPoint)
            {
                return new PointShapeCalculator(this);
            }
            if (shapeType == esriGeometryType.esriGeometryMultipoint)
            {
                return new MultiPointCalculator(this);
            }
            if (shapeType == esriGeometryType.esriGeometryPolygon)
            {
                return new PolygonCalculator(this);
            }
            // Polyline is tested last, so any shape type other than the four handled raises
            // NotSupportedException.
            if (esriGeometryType.esriGeometryPolyline != shapeType)
            {
                throw new NotSupportedException(StringLookup.Decrypt("", 57838));
            }
            return new PolylineCalculator(this);
        }

        public string XFieldName
        {
            get => 
                this.xFieldName;
            set => 
                this.xFieldName = value;
        }

        public string YFieldName
        {
            get => 
                this.yFieldName;
            set => 
                this.yFieldName = value;
        }

        public string ZFieldName
        {
            get => 
                this.zFieldName;
            set => 
                this.zFieldName = value;
        }

        public bool ConvertCoordinates
        {
            get => 
                this.convertCoordinates;
            set => 
                this.convertCoordinates = value;
        }

        public PointLocation PointLocation
        {
            get => 
                this.pointLocation;
            set => 
                this.pointLocation = value;
        }

        /// <summary>
        /// Read after processing to learn how many features got zero coordinates because no point
        /// was available.
        /// </summary>
        public int ProcessedCount
        {
            get => 
                this.processedCount;
            private set => 
                this.processedCount = value;
        }

        public XyConvertMode CoordinateFormat
        {
            get => 
                this.coordinateFormat;
            set => 
                this.coordinateFormat = value;
        }

        private void IncrementProcessedCount()
        {
            int num = this.ProcessedCount + 1;
            this.ProcessedCount = num;
        }

        /// <summary>
        /// Resolves the three target field indexes once at construction and writes values per
        /// feature; subclasses only supply the point through CopyShape.
        /// </summary>
        private abstract class PointCalculatorBase : InplaceCalculator.FeatureCalculator
        {
            private int xFieldIndex;
            private int yFieldIndex;
            private int zFieldIndex;
            private bool convertCoordinates;
            private XyCoordinateCalculator calculator;
            private PointLocation sourcePointLocation;

            protected PointCalculatorBase(XyCoordinateCalculator inputTable) : base(inputTable)
            {
                this.calculator = inputTable;
                this.convertCoordinates = inputTable.ConvertCoordinates;
                // ConvertCoordinates must be copied before UseTextFields runs on the next line,
                // since that method reads the copied flag.
                this.SourcePointLocation = inputTable.PointLocation;
                esriFieldType fieldType = this.UseTextFields() ? esriFieldType.esriFieldTypeString : esriFieldType.esriFieldTypeDouble;
                this.xFieldIndex = inputTable.GetFieldIndex(inputTable.XFieldName, fieldType, false);
                this.yFieldIndex = inputTable.GetFieldIndex(inputTable.YFieldName, fieldType, false);
                // Z always targets a double field because it is never formatted as text.
                this.zFieldIndex = inputTable.GetFieldIndex(inputTable.ZFieldName, esriFieldType.esriFieldTypeDouble, false);
            }

            /// <summary>
            /// Invariant culture keeps the decimal separator a dot in formatted angles whatever the
            /// machine locale.
            /// </summary>
            protected IFormatProvider FormatProvider =>
                CultureInfo.InvariantCulture;

            protected PointLocation SourcePointLocation
            {
                get => 
                    this.sourcePointLocation;
                private set => 
                    this.sourcePointLocation = value;
            }

            /// <summary>
            /// Extracts X, Y and Z from the point, falling back to zeros when the geometry is empty
            /// or reading coordinates throws, and always returns true so the feature is kept.
            /// </summary>
            public override bool StoreGeometry(IFeature feature, int rowIndex, IGeometry geometry)
            {
                double num = 0.0;
                double num2 = 0.0;
                double num3 = 0.0;
                IPoint point = geometry as IPoint;
                if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(point))
                {
                    try
                    {
                        point.QueryCoords(out num, out num2);
                        num3 = point.Z;
                    }
                    catch (Exception)
                    {
                        num = 0.0;
                        num2 = 0.0;
                        num3 = 0.0;
                        this.calculator.IncrementProcessedCount();
                    }
                }
                else
                {
                    this.calculator.IncrementProcessedCount();
                }

                // Text conversion needs three things together: the option on, a point present, and
                // a geographic spatial reference on the geometry; otherwise raw doubles are
                // stored.
                bool convert = this.convertCoordinates && (point != null);
                IGeographicCoordinateSystem geographic = null;
                if (geometry != null)
                {
                    geographic = geometry.SpatialReference as IGeographicCoordinateSystem;
                }
                convert &= geographic != null;
                IAngularUnit unit = null;
                if (convert)
                {
                    unit = geographic.CoordinateUnit;
                }

                // A negative field index means that output field was not resolved, so it is
                // skipped.
                if (this.xFieldIndex > -1)
                {
                    // Coordinates are in the coordinate system's angular unit, so multiplying by
                    // RadiansPerUnit gives radians for FormatAngle.
                    feature.set_Value(this.xFieldIndex, convert ? ((object) this.FormatAngle(num * unit.RadiansPerUnit, true)) : ((object) num));
                }
                if (this.yFieldIndex > -1)
                {
                    feature.set_Value(this.yFieldIndex, convert ? ((object) this.FormatAngle(num2 * unit.RadiansPerUnit, false)) : ((object) num2));
                }
                if (this.zFieldIndex > -1)
                {
                    feature.set_Value(this.zFieldIndex, (object) num3);
                }
                return true;
            }

            /// <summary>
            /// Splits the angle, formats the absolute parts by the chosen mode, then appends a
            /// hemisphere suffix chosen by sign and axis; any mode other than the two handled
            /// throws.
            /// </summary>
            private string FormatAngle(double radians, bool isLongitude)
            {
                int degrees;
                int minutes;
                double seconds;
                int sign;
                this.SplitAngle(radians, out degrees, out minutes, out seconds, out sign);
                // Used by the decimal mode, for example 30 minutes and 18 seconds give 30.3
                // minutes.
                double decimalMinutes = minutes + (seconds / 60.0);
                string str = string.Empty;
                XyConvertMode mode = this.calculator.CoordinateFormat;
                if (mode == XyConvertMode.SexagesimalDMS)
                {
                    str = string.Format(this.FormatProvider, StringLookup.Decrypt("", 61453), new object[] { Math.Abs(degrees), Math.Abs(minutes), Math.Abs(seconds) });
                }
                else if (mode == XyConvertMode.Decimal)
                {
                    str = string.Format(this.FormatProvider, StringLookup.Decrypt("", 57955), new object[] { Math.Abs(degrees), Math.Abs(decimalMinutes) });
                }
                else
                {
                    throw new NotSupportedException(StringLookup.Decrypt("", 58582));
                }
                // Parts are formatted as absolute values, so the sign survives only in the suffix;
                // this matters when degrees is zero, as with -0.3 degrees.
                return str + ((sign > 0)
                    ? (isLongitude ? StringLookup.Decrypt("", 61159) : StringLookup.Decrypt("", 59078))
                    : (isLongitude ? StringLookup.Decrypt("", 57968) : StringLookup.Decrypt("", 58079)));
            }

            /// <summary>
            /// Breaks radians into signed whole degrees, whole minutes and seconds rounded to
            /// hundredths, plus a separate sign.
            /// </summary>
            private void SplitAngle(double radians, out int degrees, out int minutes, out double seconds, out int sign)
            {
                // Whole turns are removed by truncation, so the sign is kept; 7 radians becomes
                // about 0.717 radians.
                int turns = (int) (radians / 6.2831853071795862);
                radians -= 6.2831853071795862 * turns;
                double value = (radians * 180.0) / 3.1415926535897931;
                // Casting truncates toward zero, so -73.5 degrees gives -73 and -0.3 gives 0,
                // which is why the sign is taken from the value instead.
                degrees = (int) value;
                sign = (value >= 0.0) ? 1 : -1;
                // Seconds are rounded half away from zero to hundredths; for -73.5 degrees,
                // (int)(-180000 - 0.5) is -180000, giving -1800 seconds.
                seconds = (int) ((((value - degrees) * 3600.0) * 100.0) + (0.5 * sign));
                seconds /= 100.0;
                // Rounding can reach a full degree, for example 10.99999999 degrees gives 3600
                // seconds, so degrees becomes 11 and seconds 0.
                if (Math.Abs(seconds) >= 3600.0)
                {
                    degrees += sign;
                    seconds -= sign * 3600.0;
                }
                // Continuing -1800 seconds: minutes is -30 and seconds 0, so -73.5 degrees splits
                // into 73, 30, 0 with sign -1.
                minutes = (int) (seconds / 60.0);
                seconds -= minutes * 60.0;
            }

            /// <summary>
            /// Text fields are used only when conversion is on and the spatial reference is
            /// geographic; a spatial reference set on the calculator wins, and the table's dataset
            /// is consulted only when that is null.
            /// </summary>
            private bool UseTextFields()
            {
                IGeoDataset dataset = ((AttributeTableProcessor) this.calculator).Table as IGeoDataset;
                if (!this.convertCoordinates)
                {
                    return false;
                }
                if (this.calculator.SpatialReference is IGeographicCoordinateSystem)
                {
                    return true;
                }
                if (this.calculator.SpatialReference != null)
                {
                    return false;
                }
                if (dataset != null)
                {
                    return dataset.SpatialReference is IGeographicCoordinateSystem;
                }
                return false;
            }
        }

        private sealed class PointShapeCalculator : XyCoordinateCalculator.PointCalculatorBase
        {
            public PointShapeCalculator(XyCoordinateCalculator inputTable) : base(inputTable)
            {
            }

            protected override string BuildDescription(long rowCount) =>
                Resource.XYCalculator_Message_CalculatingCoordsForPoints;

            /// <summary>
            /// A point is its own location, so only the middle location is accepted and the shape
            /// is returned unchanged.
            /// </summary>
            protected override IGeometry CopyShape(IFeature row)
            {
                if (this.SourcePointLocation != PointLocation.MiddlePoint)
                {
                    throw new NotSupportedException(Resource.XYCalculator_Error_UsupportedPointLocationType);
                }
                IGeometry shape = row.Shape;
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(shape))
                {
                    return null;
                }
                return shape;
            }
        }

        private sealed class MultiPointCalculator : XyCoordinateCalculator.PointCalculatorBase
        {
            public MultiPointCalculator(XyCoordinateCalculator inputTable) : base(inputTable)
            {
            }

            protected override string BuildDescription(long rowCount) =>
                Resource.XYCalculator_Message_CalculatingCoordsForMultipoints;

            /// <summary>
            /// Middle gives the average of the vertices; nearest gives the real vertex closest to
            /// that average; any other location throws.
            /// </summary>
            protected override IGeometry CopyShape(IFeature row)
            {
                PointLocation location = this.SourcePointLocation;
                if (location == PointLocation.MiddlePoint)
                {
                    return this.GetCentroid(row.Shape as IPointCollection);
                }
                if (this.SourcePointLocation == PointLocation.NearestPoint)
                {
                    return this.GetNearestPoint(row.Shape as IPointCollection);
                }
                throw new NotSupportedException(Resource.XYCalculator_Error_UsupportedPointLocationType);
            }

            /// <summary>
            /// Returns the arithmetic mean of all vertices in the collection's spatial reference,
            /// with no Z set; for (0,0), (2,0) and (4,6) it is (2,2).
            /// </summary>
            private IPoint GetCentroid(IPointCollection pc)
            {
                if (pc == null)
                {
                    return null;
                }
                if (pc.PointCount <= 0)
                {
                    return null;
                }
                IPoint point = new PointClass {
                    SpatialReference = ((IGeometry) pc).SpatialReference
                };
                double num = 0.0;
                double num2 = 0.0;
                using (IEnumerator<IPoint> enumerator = SoldeVik.Utils.AL.GeometryUtils.AsEnumerable(pc).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        double num4;
                        double num5;
                        enumerator.Current.QueryCoords(out num4, out num5);
                        num += num4;
                        num2 += num5;
                    }
                }
                point.PutCoords(num / ((double) pc.PointCount), num2 / ((double) pc.PointCount));
                return point;
            }

            /// <summary>
            /// Returns null when the collection does not support proximity queries or has no
            /// vertices, so StoreGeometry writes zeros.
            /// </summary>
            private IPoint GetNearestPoint(IPointCollection pc)
            {
                IProximityOperator proximity = pc as IProximityOperator;
                if (proximity == null)
                {
                    return null;
                }
                IPoint center = this.GetCentroid(pc);
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(center))
                {
                    return null;
                }
                return proximity.ReturnNearestPoint(center, esriSegmentExtension.esriNoExtension);
            }
        }

        private sealed class PolygonCalculator : XyCoordinateCalculator.PointCalculatorBase
        {
            public PolygonCalculator(XyCoordinateCalculator inputTable) : base(inputTable)
            {
            }

            protected override string BuildDescription(long rowCount) =>
                Resource.XYCalculator_Message_CalculatingCoordsForPolygons;

            /// <summary>
            /// Unlike the multipoint case, an unsupported location or any exception yields null
            /// instead of throwing, and the feature gets zero coordinates.
            /// </summary>
            protected override IGeometry CopyShape(IFeature row)
            {
                try
                {
                    IGeometry shape = row.Shape;
                    if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(shape))
                    {
                        return null;
                    }
                    IPolygon polygon = shape as IPolygon;
                    if (polygon == null)
                    {
                        return null;
                    }
                    PointLocation location = this.SourcePointLocation;
                    if (location == PointLocation.MiddlePoint)
                    {
                        return SoldeVik.Utils.AL.GeometryUtils.GetCenterPoint(polygon);
                    }
                    // The extended middle asks for a label point, closing an open polygon first;
                    // if that throws, the polygon is simplified and the label point requested
                    // again.
                    if (location == PointLocation.MiddlePointEx)
                    {
                        try
                        {
                            if (polygon.IsClosed)
                            {
                                return SoldeVik.Utils.AL.GeometryUtils.GetLabelPoint(polygon);
                            }
                            polygon.Close();
                            return SoldeVik.Utils.AL.GeometryUtils.GetLabelPoint(polygon);
                        }
                        catch
                        {
                            polygon = SoldeVik.Utils.AL.GeometryUtils.Simplify<IPolygon>(polygon);
                            return SoldeVik.Utils.AL.GeometryUtils.GetLabelPoint(polygon);
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Reached for unsupported locations, empty or non-polygon shapes, and swallowed
                // exceptions.
                return null;
            }
        }

        private sealed class PolylineCalculator : XyCoordinateCalculator.PointCalculatorBase
        {
            public PolylineCalculator(XyCoordinateCalculator inputTable) : base(inputTable)
            {
            }

            protected override string BuildDescription(long rowCount) =>
                Resource.XYCalculator_Message_CalculatingCoordsForPolylines;

            /// <summary>
            /// Middle is measured along the curve's length rather than by averaging vertices; first
            /// and last give the curve's endpoints.
            /// </summary>
            protected override IGeometry CopyShape(IFeature row)
            {
                try
                {
                    ICurve curve = row.Shape as ICurve;
                    if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(curve))
                    {
                        return null;
                    }
                    switch (this.SourcePointLocation)
                    {
                        case PointLocation.MiddlePoint:
                            {
                                IPoint point = new PointClass();
                                // With asRatio true, 0.5 selects the point halfway along the total
                                // length, and no extension is used.
                                curve.QueryPoint(esriSegmentExtension.esriNoExtension, 0.5, true, point);
                                return point;
                            }
                        case PointLocation.FirstPoint:
                            return curve.FromPoint;

                        case PointLocation.LastPoint:
                            return curve.ToPoint;

                        // Other locations, and any exception below, give null so the feature
                        // receives zero coordinates.
                        default:
                            return null;
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }
    }
}
