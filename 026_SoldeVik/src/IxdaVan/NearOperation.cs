/*
 * Runs a licensed near-analysis conversion that writes polyline output features. Execute first
 * validates the process-wide TimeLimitedLicense.Lic (host binding, then a date window or
 * subscription days) and throws on any failure; only then does it call CreateFeatureClass and Run.
 * PrepareFields adds one output field per enabled option and records each field's position in a
 * NearFieldIndexesHolder. Run passes that same holder, the output feature class, the input layer
 * and the settings to a NearDecomposeConverter, and Succeeded takes the converter's LabelTrimmed
 * value afterwards.
 */
#pragma warning disable 1591

namespace IxdaVan
{
    using System;
    using ESRI.ArcGIS.Geoprocessing;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.Common.Licensing;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.CatalogUI;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.Display;
    using SoldeVik.IxdaVan.Tools.Near;
    using TimeLimitedLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense;
    
    
    /// <summary>
    /// Converter whose base class is built for polyline output; the conversion parameters supply
    /// the input layer, its selection flag, the feature layers and the settings.
    /// </summary>
    internal sealed class NearOperation : FeatureClassConverter<NearConversionParameters>
    {
        
        /// <summary>
        /// Data container for classes, fields and other data used by the tool
        /// execution process.
        /// </summary>
        private readonly NearOptions options;
        
        /// <summary>
        /// Output field positions written by PrepareFields; Run passes this same instance to the
        /// converter, so it sees exactly the indexes stored there.
        /// </summary>
        private readonly NearFieldIndexesHolder fieldIndexes;
        
        /// <summary>
        /// Stays false until Run copies the converter's LabelTrimmed result into it.
        /// </summary>
        private bool succeeded;
        
        /// <summary>
        /// Initializes a new instance of the NearOperation class
        /// </summary>
        public NearOperation(NearConversionParameters conversionParameters) : 
                base(esriGeometryType.esriGeometryPolyline, conversionParameters)
        {
            this.fieldIndexes = new NearFieldIndexesHolder();
            this.options = conversionParameters.Settings;
        }
        
        public bool Succeeded
        {
            get
            {
                return this.succeeded;
            }
            set
            {
                this.succeeded = value;
            }
        }
        
        public override void Execute(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
        {
            #pragma warning disable 162
            // When the license is bound to a host, a missing host ID and a host ID that differs
            // from this machine's code both throw.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                if ((TimeLimitedLicense.Lic.HostID.HasValue == false) || (TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)) {
                    throw new SysFault116();
                }
            }
            // Perpetual and trial licenses are checked against a window: start is the latest of
            // the protection, creation and activation dates, and end is the earliest of the
            // activation-limit, expiration and day-limit cut-offs.
            if ((TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Perpetual) 
                        || (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Trial)) {
                // A missing protection date becomes year 1, which equals DateTime.MinValue, so it
                // leaves startDate unchanged; a day limit then counts from year 1.
                System.DateTime protectionDate = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue == false) ? new System.DateTime(
                            1, 1, 1) : TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value;
                System.DateTime startDate = System.DateTime.MinValue;
                System.DateTime endDate = System.DateTime.MaxValue;
                if (startDate < protectionDate) {
                    startDate = protectionDate;
                }
                if (TimeLimitedLicense.Lic.CreationDate.HasValue && (startDate < TimeLimitedLicense.Lic.CreationDate.Value)) {
                    startDate = TimeLimitedLicense.Lic.CreationDate.Value;
                }
                if (TimeLimitedLicense.Lic.ActivationDate.HasValue) {
                    if (startDate < TimeLimitedLicense.Lic.ActivationDate.Value) {
                        startDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                    }
                    // An activation limit only applies when it is positive. For example,
                    // activation on day D with a limit of 30 caps endDate at D plus 30 days.
                    if (TimeLimitedLicense.Lic.ActivationLimit.HasValue && (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)) {
                        if (endDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value)) {
                            endDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }
                }
                // The expiration date only shortens the window when UseExpirationDate is also set.
                if (TimeLimitedLicense.Lic.ExpirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate) {
                    if (endDate > TimeLimitedLicense.Lic.ExpirationDate.Value) {
                        endDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                    }
                }
                // The day limit counts from the protection date, not from activation, and again
                // only when it is positive.
                if (TimeLimitedLicense.Lic.DayLimit.HasValue && (TimeLimitedLicense.Lic.DayLimit.Value > 0)) {
                    if (endDate > protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value)) {
                        endDate = protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                    }
                }
                // One day of slack on the start side only. For example, a start date 20 hours
                // after the current UTC time passes, while one 30 hours ahead throws; any moment
                // past endDate throws, with no slack.
                System.TimeSpan tolerance = new System.TimeSpan(1, 0, 0, 0);
                System.DateTime now = System.DateTime.Now.ToUniversalTime();
                if ((startDate > (now + tolerance)) || (now > endDate)) {
                    throw new InvalidCastFault117();
                }
                if (TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType)) {
                    throw new System.NullReferenceException();
                }
            }
            else if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Subscription) {
                // A subscription fails only when its remaining days are known and not positive and
                // its extra days are missing or not positive. Unknown remaining days pass.
                if (TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue && (TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <=
                            0)) {
                    if ((TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue == false) || (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)) {
                        throw new InvalidOpFault118();
                    }
                }
            }
            else if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None) {
                throw new InvalidCastFault119();
            }
            else {
                // Any usage type not handled above is also rejected.
                throw new MemberAccessFault120();
            }
            // The output feature class is created only after every license check has passed, and
            // before Run builds the converter from it.
            this.CreateFeatureClass(false, true);
            this.Run(trackCancel);
            #pragma warning restore 162
        }

        public override void Run(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
        {
            // The input layer is cast to IAttributeTable, so a layer without that interface throws
            // here.
            NearDecomposeConverter converter = new NearDecomposeConverter(((IAttributeTable)parameters.InputLayer), parameters.UseInputLayerSelection);
            converter.OutputFeatureClass = base.OutputFeatureClass;
            converter.FieldIndexes = fieldIndexes;
            converter.FeatureLayers = parameters.FeatureLayers;
            converter.Parameters = parameters.Settings;
            converter.Run(trackCancel, null);
            // Success reflects the converter's LabelTrimmed flag rather than a separate completion
            // check.
            this.Succeeded = converter.LabelTrimmed;
        }

        public override void PrepareFields(IFields fields)
        {
            // Each enabled option appends one field and then looks up its position by name,
            // storing it in the holder slot the converter reads. Options that are off add nothing
            // and leave their slot untouched.
            IFieldsEdit fieldsEdit = ((IFieldsEdit)(fields));
            // Distance
            if (options.UseGeodesic)
            {
                // The position comes from FindField on the same name right after adding, so it
                // reflects the field's actual place among any fields already present.
                fieldsEdit.AddField(CreateField(options.OutputPath, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.Distance = fieldsEdit.FindField(options.OutputPath);
            }

            if (options.AppendToTable)
            {
                fieldsEdit.AddField(CreateField(options.TableName, esriFieldType.esriFieldTypeInteger));
                this.fieldIndexes.Fid = fieldsEdit.FindField(options.TableName);
            }

            if (options.UseInputYField)
            {
                fieldsEdit.AddField(CreateField(options.InputYFieldName, esriFieldType.esriFieldTypeInteger));
                this.fieldIndexes.InputFid = fieldsEdit.FindField(options.InputYFieldName);
            }

            if (options.OverwriteExisting)
            {
                // The only text field, created with a length of 254; all other fields use the
                // default length of 0.
                fieldsEdit.AddField(CreateField(options.InputFieldName, esriFieldType.esriFieldTypeString, 254));
                this.fieldIndexes.DatasetPath = fieldsEdit.FindField(options.InputFieldName);
            }

            if (options.UseInputFid)
            {
                fieldsEdit.AddField(CreateField(options.InputFidField, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.X = fieldsEdit.FindField(options.InputFidField);
            }

            if (options.UseDatasetPath)
            {
                fieldsEdit.AddField(CreateField(options.DatasetPathField, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.Y = fieldsEdit.FindField(options.DatasetPathField);
            }

            if (true == options.UseAngleField)
            {
                fieldsEdit.AddField(CreateField(options.AngleFieldName, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.InputX = fieldsEdit.FindField(options.AngleFieldName);
            }

            if (true == options.UseDistanceAlongField)
            {
                fieldsEdit.AddField(CreateField(options.DistanceAlongFieldName, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.InputY = fieldsEdit.FindField(options.DistanceAlongFieldName);
            }

            if (options.UseXField)
            {
                fieldsEdit.AddField(CreateField(options.XFieldName, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.Angle = fieldsEdit.FindField(options.XFieldName);
            }

            if (options.UseYField)
            {
                fieldsEdit.AddField(CreateField(options.YFieldName, esriFieldType.esriFieldTypeDouble));
                this.fieldIndexes.DistanceAlong = fieldsEdit.FindField(options.YFieldName);
            }

            if (options.UseInputXField)
            {
                // Stored as a small integer, unlike the other numeric fields, which are integers
                // or doubles.
                fieldsEdit.AddField(CreateField(options.InputXFieldName, esriFieldType.esriFieldTypeSmallInteger));
                this.fieldIndexes.LineSide = fieldsEdit.FindField(options.InputXFieldName);
            }
        }

        /// <summary>
        /// Builds a standalone editable field with the given name, type and length. Callers pass a
        /// length only for text fields.
        /// </summary>
        private static IField CreateField(string name, esriFieldType type, int length = 0) {
            FieldClass field = new FieldClass();
            ((IFieldEdit)(field)).Name = name;
            ((IFieldEdit)(field)).Editable = true;
            ((IFieldEdit)(field)).Type = type;
            ((IFieldEdit)(field)).Length = length;
            return field;
        }

        /// <summary>
        /// Nothing to adjust after the fields are created, so this override does nothing.
        /// </summary>
        public override void PostProcessFields(IFields fields)
        {
            return;
        }
        
        /// <summary>
        /// Always reports false to the base class.
        /// </summary>
        public override bool UseSourceFields
        {
            get
            {
                return false;
            }
        }
    }
}

#pragma warning restore 1591
