/*
 * Computes polyline lengths and writes each into a chosen output field, converting between a
 * source unit and an output unit. UnitConvertingCalculator holds the unit and measurement settings
 * and derives a ratio between two linear or two angular units; its nested FieldValueConverter fits
 * a computed double to the target field's type. LicensedLengthCalculator checks the time-limited
 * license and the feature class shape before handing out a LengthCalculation. That calculation
 * copies the measurement type, output unit, conversion factor and output field index when it is
 * built, so SourceUnit, OutputUnit, LengthMeasurement and LengthFieldName must be set before
 * CreateCalculator is called.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.Configurator.Configs;
using BriteTra.Resources;
namespace IxdaVan
{
    /// <summary>
    /// Adds unit and measurement settings to an in-place calculator; the setters store values
    /// without checks, and validation happens only when GetUnitConversionFactor runs.
    /// </summary>
    internal abstract class UnitConvertingCalculator : SoldeVik.IxdaVan.Tools.InplaceCalculator
    {
        private ESRI.ArcGIS.Geometry.IUnit FSourceUnit;
        private ESRI.ArcGIS.Geometry.IUnit FOutputUnit;
        private SoldeVik.Utils.Configurator.Configs.LengthMeasurementType FLengthMeasurement;

        protected UnitConvertingCalculator(ESRI.ArcGIS.Carto.IAttributeTable pTable,bool pGeometryFieldUsed) : base(pTable,pGeometryFieldUsed) { }


        public ESRI.ArcGIS.Geometry.IUnit SourceUnit
        {
            get
            {
                return FSourceUnit;
            }
            set
            {
                FSourceUnit = value;
            }
        }
    
        public ESRI.ArcGIS.Geometry.IUnit OutputUnit
        {
            get
            {
                return FOutputUnit;
            }
            set
            {
                FOutputUnit = value;
            }
        }
    
        public SoldeVik.Utils.Configurator.Configs.LengthMeasurementType LengthMeasurement
        {
            get
            {
                return FLengthMeasurement;
            }
            set
            {
                FLengthMeasurement = value;
            }
        }
    
        /// <summary>
        /// Returns the multiplier that turns a value in SourceUnit into OutputUnit by dividing the
        /// size of one source unit by the size of one output unit. A missing source unit is
        /// reported before a missing output unit, so with both missing the source message wins.
        /// </summary>
        public double GetUnitConversionFactor()
        {
            if (SourceUnit==null || OutputUnit==null)
                {
                    if (SourceUnit==null)
                        {
                            throw new System.NotSupportedException(Resource.UnitInplaceCalculator_NotSpecifiedSourceUnits);
                        }
                    else
                        {
                            if (OutputUnit==null)
                            {
                                throw new System.NotSupportedException(Resource.UnitInplaceCalculator_NotSpecifiedOutputUnits);
                            }
                        }
                }
            ESRI.ArcGIS.Geometry.ILinearUnit lusrc = SourceUnit as ESRI.ArcGIS.Geometry.ILinearUnit;
            if (lusrc != null)
            {
                ESRI.ArcGIS.Geometry.ILinearUnit lusnk = OutputUnit as ESRI.ArcGIS.Geometry.ILinearUnit;
                // A linear source paired with a non-linear output gives 1.0, so values pass
                // through unscaled instead of raising an error.
                if (lusnk == null)
                    return 1.0;
                // Example: source feet (0.3048 meters per unit) and output meters (1.0) give
                // 0.3048, so 100 ft becomes 30.48 m.
                return lusrc.MetersPerUnit / lusnk.MetersPerUnit;
            }
            else
            {
                ESRI.ArcGIS.Geometry.IAngularUnit ausrc = SourceUnit as ESRI.ArcGIS.Geometry.IAngularUnit;
                if (ausrc != null)
                {
                    ESRI.ArcGIS.Geometry.IAngularUnit ausnk = OutputUnit as ESRI.ArcGIS.Geometry.IAngularUnit;
                    if (ausnk == null)
                        return 1.0;
                    // Angular units follow the same rule with RadiansPerUnit; degrees to radians
                    // gives about 0.01745.
                    return ausrc.RadiansPerUnit / ausnk.RadiansPerUnit;
                }
            }
            // Reached only when the source unit is neither linear nor angular.
            throw new System.NotSupportedException(Resource.UnitInplaceCalculator_IncompatibleSourceAndOutputUnits);
        }

        /// <summary>
        /// Base for per-feature calculators that must store a double in fields of differing types.
        /// </summary>
        internal abstract class FieldValueConverter : SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator
        {
            protected FieldValueConverter(SoldeVik.IxdaVan.Tools.InplaceCalculator calc) : base(calc) { }

            /// <summary>
            /// Converts by field type: integer casts truncate toward zero (12.9 becomes 12, -12.9
            /// becomes -12), and strings use the current culture's ToString, cut to the field
            /// length. For example, "1234.5678" in a field of length 6 is stored as "1234.5".
            /// </summary>
            protected object FormatValue(double value, IField field)
            {
                switch (field.Type)
                {
                    case esriFieldType.esriFieldTypeDouble:
                        return value;
                    case esriFieldType.esriFieldTypeInteger:
                        return (int)value;
                    case esriFieldType.esriFieldTypeSingle:
                        return (float)value;
                    case esriFieldType.esriFieldTypeSmallInteger:
                        return (short)value;
                    case esriFieldType.esriFieldTypeString:
                        {
                            string text = value.ToString();
                            if (field.Length < text.Length)
                            {
                                return text.Substring(0, field.Length);
                            }
                            return text;
                        }
                    default:
                        // Other field types, such as dates or blobs, are rejected with a message
                        // built from the value and the field type.
                        throw new System.NotSupportedException(string.Format(StringLookup.Decrypt("", 60785), value, field.Type));
                }
            }
        }
    }

    /// <summary>
    /// Length calculator that refuses to create its per-feature worker unless the license checks
    /// and the polyline shape check pass.
    /// </summary>
    internal sealed class LicensedLengthCalculator : UnitConvertingCalculator
    {
        private string FLengthFieldName;

        public LicensedLengthCalculator(ESRI.ArcGIS.Carto.IAttributeTable pTable,bool pGeometryFieldUsed) : base(pTable,pGeometryFieldUsed) { }

        public string LengthFieldName
        {
            get
            {
                return FLengthFieldName;
            }
            set
            {
                FLengthFieldName = value;
            }
        }

        /// <summary>
        /// Runs in order: host binding, then usage-type rules, then the shape check. Each failure
        /// throws, with different exception types per case, and only a fully passing call returns a
        /// LengthCalculation.
        /// </summary>
        internal override SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator CreateCalculator()
        {
            // When the license is bound to a host, a missing host ID or one that differs from the
            // machine code fails.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!License.TimeLimitedLicense.Lic.HostID.HasValue || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new Exception();
                }
            }

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // Builds a validity window: the start is the latest of the protection,
                        // creation and activation dates. A missing protection date falls back to
                        // year 1, so it never raises the start.
                        DateTime protectionTime = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new System.DateTime(1, 1, 1);
                        DateTime startTime = DateTime.MinValue;
                        DateTime expirationTime = DateTime.MaxValue;
                        if (startTime < protectionTime)
                        {
                            startTime = protectionTime;
                        }
                        if (License.TimeLimitedLicense.Lic.CreationDate.HasValue && startTime < License.TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            startTime = License.TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                        // The activation limit only narrows the expiration when it is positive.
                        // Example: activation on day D with a limit of 30 caps expiration at D
                        // plus 30 days.
                        if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                        {
                            if (startTime < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            {
                                startTime = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                            }
                            if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                DateTime activationEnd = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                                if (expirationTime > activationEnd)
                                {
                                    expirationTime = activationEnd;
                                }
                            }
                        }
                        // The stored expiration date counts only when UseExpirationDate is set.
                        if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (expirationTime > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                expirationTime = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                        if (License.TimeLimitedLicense.Lic.DayLimit.HasValue && License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            // DayLimit counts from the protection date, not from activation or
                            // creation.
                            if (expirationTime > protectionTime.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                expirationTime = protectionTime.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                        // Allows the start to lie up to one day ahead of the current UTC time.
                        // Example: a start 22 hours from now still passes, while one 25 hours
                        // ahead fails.
                        TimeSpan maximumNegativeTimespan = new TimeSpan(1, 0, 0, 0);
                        DateTime now = DateTime.Now.ToUniversalTime();
                        if (!(startTime <= now + maximumNegativeTimespan) || !(now <= expirationTime))
                        {
                            throw new SysFault016();
                        }
                        // A Perpetual license still throws after passing the window check, so
                        // Trial is the only usage type in this branch that reaches break.
                        if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Perpetual)
                        {
                            throw new InvalidOpFault017();
                        }
                        break;
                    }

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    {
                        // A subscription fails only when the remaining days are known and not
                        // positive and the extra days are absent or not positive. An unknown
                        // remaining-days value passes.
                        TimeSpan? daysLeftByUsageType = License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                        if (daysLeftByUsageType.HasValue && daysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            TimeSpan? extraDaysLeftByUsageType = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                            if (!extraDaysLeftByUsageType.HasValue || extraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                            {
                                throw new OutOfMemoryException();
                            }
                        }
                        break;
                    }

                // A license with no usage type, or any unlisted usage type, is rejected.
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new Exception();

                default:
                    throw new GenericFault018();
            }

            // Only polyline feature classes are accepted, because StoreGeometry measures the
            // geometry as a polyline or geodetic polycurve.
            if (FeatureClass.ShapeType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
            {
                throw new System.NotSupportedException("Length calculator is valid only for polyline features.");
            }

            return new LengthCalculation(this);
        }

        /// <summary>
        /// Per-feature worker that measures each geometry and writes the length into the output
        /// field.
        /// </summary>
        private sealed class LengthCalculation : UnitConvertingCalculator.FieldValueConverter
        {
            /// <summary>
            /// Calls GetUnitConversionFactor here, so missing or incompatible units fail when the
            /// worker is created rather than partway through the features.
            /// </summary>
            public LengthCalculation(LicensedLengthCalculator calc) : base(calc)
            {
                var that = calc;
                this.LengthMeasurementType = that.LengthMeasurement;
                this.OutUnit = that.OutputUnit as ILinearUnit;
                this.DistanceUnitFactor = that.GetUnitConversionFactor();
                // The index is tested against -1 in StoreGeometry, and a negative index means no
                // value is written.
                this.OutFieldIndex = calc.GetFieldIndex(that.LengthFieldName,esriFieldType.esriFieldTypeDouble,0);
            }

            private readonly double DistanceUnitFactor;
            private readonly int OutFieldIndex;
            private readonly LengthMeasurementType LengthMeasurementType;
            private readonly ILinearUnit OutUnit;

            protected override string BuildDescription(long featureId)
            {
                return string.Format(Resource.LengthCalculator_CalculatingLengthsProgressMessage, featureId);
            }

            /// <summary>
            /// Geodesic, loxodrome and great-elliptic modes measure directly in OutUnit and ignore
            /// DistanceUnitFactor. Any other mode uses the planar length scaled by the factor. A
            /// geometry that lacks the needed interface leaves the length at 0, and that 0 is still
            /// written.
            /// </summary>
            public override bool StoreGeometry(IFeature pFeature, int iIndex, IGeometry pGeometry)
            {
                double length = 0;
                esriGeodeticType? geodeticType = null;
                switch (LengthMeasurementType)
                {
                    case LengthMeasurementType.Geodesic:
                        geodeticType = esriGeodeticType.esriGeodeticTypeGeodesic;
                        break;
                    case LengthMeasurementType.Loxodrome:
                        geodeticType = esriGeodeticType.esriGeodeticTypeLoxodrome;
                        break;
                    case LengthMeasurementType.GreatElliptic:
                        geodeticType = esriGeodeticType.esriGeodeticTypeGreatElliptic;
                        break;
                }
                if (geodeticType.HasValue)
                {
                    IPolycurveGeodetic pPolycurveGeodetic=pGeometry as IPolycurveGeodetic;
                    if (pPolycurveGeodetic != null)
                    {
                        // A non-linear output unit leaves OutUnit null here, because the
                        // constructor takes it with an "as" cast.
                        length=pPolycurveGeodetic.get_LengthGeodetic(geodeticType.Value,OutUnit);
                    }
                }
                else
                {
                    IPolyline pPolyline=pGeometry as IPolyline;
                    if (pPolyline != null)
                    {
                        // Example: a planar length of 500 with a feet-to-meters factor of 0.3048
                        // stores 152.4.
                        length=DistanceUnitFactor*pPolyline.Length;
                    }
                }
                // Writes only when the field index is not negative, and converts the value to the
                // field's actual type with FormatValue.
                if (OutFieldIndex>(-1))
                    {
                        pFeature.set_Value(OutFieldIndex,this.FormatValue(length,pFeature.Fields.get_Field(OutFieldIndex)));
                    }

                // Returns true in every case, including when nothing was measured or written.
                return true;   
            }
        }
    }
}
