namespace IxdaVan
{
    using System;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using SoldeVik.IxdaVan.Tools.FeaturesToPoints;

    internal sealed class FeaturesToPointsTool : FeatureClassConverter<Features2PointsParameters>
    {
        public FeaturesToPointsTool(Features2PointsParameters toolParameters) : base(esriGeometryType.esriGeometryPoint, toolParameters) { }
        public override void Execute(ITrackCancel trackCancel)
        {
            DateTime startDate = default, endDate = default, utcNow = default, localNow = default;
            TimeSpan remaining = default;
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
                // When the licence is bound to a host, it must carry a host ID equal to this
                // machine's code; a missing ID is refused the same way as a mismatch.
                if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                    throw new NullReferenceException();
            }
            switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    // A missing protection date falls back to year 1, so it never moves the start
                    // date, but the day limit below is then counted from year 1.
                    DateTime protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    startDate = DateTime.MinValue;
                    endDate = DateTime.MaxValue;

                    // The start date becomes the latest of the protection, creation and activation
                    // dates, and the end date becomes the earliest of the limits below.
                    if (startDate < protectionDate)
                        startDate = protectionDate;
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null && startDate < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate)
                        startDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (startDate < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate)
                            startDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        // The activation limit applies only when an activation date exists and the
                        // limit is positive, e.g. activation plus 30 days ends the licence 30 days
                        // after activation.
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && endDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                            endDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                    }
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate && endDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate)
                        endDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                    // The day limit is counted from the protection date, not from activation, and
                    // only a positive value caps the end date.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && endDate > protectionDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                        endDate = protectionDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                    TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
                    localNow = DateTime.Now;
                    utcNow = localNow.ToUniversalTime();
                    // The start may lie up to one day ahead of the current UTC time to allow for
                    // clock differences, but the end date gets no such slack.
                    if (startDate > utcNow + tolerance || utcNow > endDate || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == 0)
                        throw new MemberAccessException();
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    TimeSpan? daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue)
                    {
                        remaining = daysLeft.Value;
                        // A subscription with no known days left passes. When the regular days are
                        // used up, the extra days are checked, and the tool is refused only if
                        // they are also missing or used up.
                        if (remaining.TotalSeconds <= 0)
                        {
                            TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                            if (!extraDaysLeft.HasValue)
                                throw new InvalidCastFault075();
                            remaining = extraDaysLeft.Value;
                            if (remaining.TotalSeconds <= 0)
                                throw new InvalidCastFault075();
                        }
                    }
                    break;
                // Any usage type other than perpetual, trial or subscription is refused.
                default: throw new Exception();
            }
            // The output feature class must exist before Run, because the converter writes into
            // OutputFeatureClass.
            CreateFeatureClass(parameters.ZAware, null);
            Run(trackCancel);
        }
        public override void Run(ITrackCancel trackCancel)
        {
            // The input layer is read as an attribute table, either whole or limited to its
            // selection.
            PointConverter converter = new PointConverter((IAttributeTable)parameters.InputLayer, parameters.UseInputLayerSelection, null) { OutputFeatureClass = OutputFeatureClass };
            converter.FieldMapping = fieldIndexes;
            converter.IdFieldName = createdIdFieldName;
            converter.Category = parameters.PointType;
            converter.Direction = parameters.Direction;
            converter.PointCount = parameters.PointsNumber;
            converter.Interval = parameters.Interval;
            converter.ClosedCurves = parameters.ZAware;
            converter.Run(trackCancel, null);
        }
        public override void PrepareFields(IFields fields) { }
        public override void PostProcessFields(IFields fields) { }
        public override bool UseSourceFields => true;
    }
}
