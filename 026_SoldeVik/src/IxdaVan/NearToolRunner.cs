/*
 * Adds near-result fields to the attribute table of an existing layer, creating them when missing,
 * then runs a NearOperator that writes into them. Run first checks the current license: host
 * binding, then either a date window or remaining subscription days, depending on the usage type.
 * It throws if any check fails, so no fields are created without a passing license. It then calls
 * Exec to resolve field indexes into the NearFieldIndexesHolder, and ExecuteNearTool to run the
 * operator with them. Exec must come before ExecuteNearTool, because the operator receives the
 * holder as it stands.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using System;
    using SoldeVik.Common.Licensing.License;
    using SoldeVik.IxdaVan.Tools.Near;

    internal class NearToolRunner
    {
        /// <summary>
        /// Fields are looked up on and added to this table's AttributeTable, so results go into the
        /// layer's own data rather than a new table.
        /// </summary>
        private readonly IAttributeTable attributeTable;
        private readonly IFeatureLayer[] pointInputLayer;
        private readonly NearOptions m_Holder;
        private bool _noErrors;
        /// <summary>
        /// Filled by Exec and passed to NearOperator. Slots for options that are turned off are not
        /// set here.
        /// </summary>
        private readonly NearFieldIndexesHolder m_NearFieldHolder = new NearFieldIndexesHolder();

        public NearToolRunner(IAttributeTable attributeTable, IFeatureLayer[] pointInputLayer, NearOptions holder)
        {
            this.attributeTable = attributeTable;
            this.pointInputLayer = pointInputLayer;
            this.m_Holder = holder;
        }

        public bool Succeeded
        {
            get
            {
                return this._noErrors;
            }
            set
            {
                this._noErrors = value;
            }
        }

        public void Run(ITrackCancel trackCancel)
        {
            // When the license needs host binding, a missing host ID, or one that differs from
            // this machine's code, throws before any other check.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostID = TimeLimitedLicense.Lic.HostID;
                if (!hostID.HasValue || (hostID.Value != MachineIdentity.MachineCode))
                {
                    throw new NotSupportedException();
                }
            }
            // Perpetual and Trial share a date-window check and Subscription checks remaining
            // days. None and any other value throw.
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                {
                    // A missing protection date falls back to the smallest DateTime, which adds no
                    // lower bound.
                    DateTime? protection = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                    DateTime time3 = protection.HasValue ? protection.Value : new DateTime(1, 1, 1);
                    // time2 becomes the latest of the protection, creation and activation dates,
                    // which is the window start. time5 becomes the earliest of the
                    // activation-limit end, the expiration date when it is used, and the day-limit
                    // end, which is the window end.
                    DateTime time2 = DateTime.MinValue;
                    DateTime time5 = DateTime.MaxValue;
                    if (time2 < time3)
                    {
                        time2 = time3;
                    }
                    if (TimeLimitedLicense.Lic.CreationDate.HasValue && (time2 < TimeLimitedLicense.Lic.CreationDate.Value))
                    {
                        time2 = TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                    if (TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (time2 < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            time2 = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }
                        int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                        if (activationLimit.HasValue && (activationLimit.Value > 0))
                        {
                            // For example, activation on day 10 with a limit of 30 caps the end at
                            // day 40. A limit of zero or less adds no bound.
                            DateTime time6 = TimeLimitedLicense.Lic.ActivationDate.Value;
                            if (time5 > time6.AddDays((double) activationLimit.Value))
                            {
                                time5 = time6.AddDays((double) activationLimit.Value);
                            }
                        }
                    }
                    if (TimeLimitedLicense.Lic.ExpirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate)
                    {
                        if (time5 > TimeLimitedLicense.Lic.ExpirationDate.Value)
                        {
                            time5 = TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                    int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                    if (dayLimit.HasValue && (dayLimit.Value > 0))
                    {
                        // The day limit counts from the protection date, not from activation.
                        // Without a protection date it counts from the smallest DateTime.
                        if (time5 > time3.AddDays((double) dayLimit.Value))
                        {
                            time5 = time3.AddDays((double) dayLimit.Value);
                        }
                    }
                    // A window start up to one day later than the current UTC time still passes.
                    // The end has no such slack: the check fails once the current time is past
                    // time5.
                    TimeSpan span3 = new TimeSpan(1, 0, 0, 0);
                    DateTime time = DateTime.Now.ToUniversalTime();
                    if (!(time2 <= time + span3) || !(time <= time5))
                    {
                        throw new NotSupportedFault112();
                    }
                    if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                    {
                        throw new OutOfMemoryFault113();
                    }
                    break;
                }
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                {
                    // A subscription fails only when its days left are known and used up and no
                    // positive extra days remain. An unknown days-left value passes.
                    TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && (daysLeft.Value.TotalSeconds <= 0.0))
                    {
                        TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || (extraDaysLeft.Value.TotalSeconds <= 0.0))
                        {
                            throw new InvalidCastException();
                        }
                    }
                    break;
                }
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new MemberAccessFault114();

                default:
                    throw new NotSupportedFault115();
            }
            // Exec fills the index holder first, because ExecuteNearTool hands that holder to the
            // operator.
            this.Exec();
            this.ExecuteNearTool(trackCancel);
        }

        public void ExecuteNearTool(ITrackCancel trackCancel)
        {
            // The operator gets the holder Exec filled, plus the layers and the options. Succeeded
            // then takes the operator's WriterTruncated value.
            NearOperator parameters = new NearOperator(this.attributeTable, this.pointInputLayer, this.m_NearFieldHolder, this.m_Holder);
            parameters.Run(trackCancel, null);
            this.Succeeded = parameters.WriterTruncated;
        }

        /// <summary>
        /// Resolves one index for each of eight options. It has no branches for UseInputYField,
        /// UseAngleField or UseDistanceAlongField, which NearTableBuilder.AddOutputFields handles,
        /// so the InputFid, InputX and InputY slots are left as the holder starts.
        /// </summary>
        private void Exec()
        {
            if (this.m_Holder.UseGeodesic)
            {
                this.m_NearFieldHolder.Distance = this.SetUpField(this.m_Holder.OutputPath, esriFieldType.esriFieldTypeDouble, 0);
            }
            if (this.m_Holder.AppendToTable)
            {
                this.m_NearFieldHolder.Fid = this.SetUpField(this.m_Holder.TableName, esriFieldType.esriFieldTypeInteger, 0);
            }
            if (this.m_Holder.OverwriteExisting)
            {
                // This is the only text field, with a fixed length. All the other fields pass 0.
                this.m_NearFieldHolder.DatasetPath = this.SetUpField(this.m_Holder.InputFieldName, esriFieldType.esriFieldTypeString, 0xfe);
            }
            if (this.m_Holder.UseInputFid)
            {
                this.m_NearFieldHolder.X = this.SetUpField(this.m_Holder.InputFidField, esriFieldType.esriFieldTypeDouble, 0);
            }
            if (this.m_Holder.UseDatasetPath)
            {
                this.m_NearFieldHolder.Y = this.SetUpField(this.m_Holder.DatasetPathField, esriFieldType.esriFieldTypeDouble, 0);
            }
            if (this.m_Holder.UseXField)
            {
                this.m_NearFieldHolder.Angle = this.SetUpField(this.m_Holder.XFieldName, esriFieldType.esriFieldTypeDouble, 0);
            }
            if (this.m_Holder.UseYField)
            {
                this.m_NearFieldHolder.DistanceAlong = this.SetUpField(this.m_Holder.YFieldName, esriFieldType.esriFieldTypeDouble, 0);
            }
            if (this.m_Holder.UseInputXField)
            {
                this.m_NearFieldHolder.LineSide = this.SetUpField(this.m_Holder.InputXFieldName, esriFieldType.esriFieldTypeSmallInteger, 0);
            }
        }

        /// <summary>
        /// Returns the index of the named field on the layer's table, adding the field first if it
        /// is absent. A null or empty name returns -1 without touching the table.
        /// </summary>
        private int SetUpField(string fieldName, esriFieldType fieldType, int fieldLength = 0)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return -1;
            }
            ITable attributeTable = this.attributeTable.AttributeTable;
            IDataset dataset = (IDataset) attributeTable;
            // The name is tried bare and then qualified with the dataset name through the
            // workspace's SQL syntax, so a field listed under its qualified form is still found.
            string item = ((ISQLSyntax) dataset.Workspace).QualifyColumnName(dataset.Name, fieldName);
            int index = attributeTable.Fields.FindField(fieldName);
            if (index < 0)
            {
                index = attributeTable.Fields.FindField(item);
            }
            // After adding the field, the lookup repeats in the same bare-then-qualified order. If
            // neither form matches, FindField's -1 is returned.
            if (index <= -1)
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = fieldName;
                field.Editable_2 = true;
                field.Type_2 = fieldType;
                field.Length_2 = fieldLength;
                SoldeVik.Utils.AL.TableUtils.AddField((IClass) attributeTable, (IField) field);
                index = attributeTable.Fields.FindField(fieldName);
                if (index >= 0)
                {
                    return index;
                }
                index = attributeTable.Fields.FindField(item);
                return index;
            }
            return index;
        }
    }
}
