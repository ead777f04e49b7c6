using System;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    /// <summary>
    ///     Represents an object, which computes operation results and stores them in attributes of a dataset.
    /// </summary>
    internal sealed class NearOperator : SoldeVik.IxdaVan.Tools.InplaceCalculator
    {
        /// <summary>
        ///     The settings of the near tool.
        /// </summary>
        private readonly NearOptions settings;

        /// <summary>
        ///     The feature layers of near features.
        /// </summary>
        private readonly ESRI.ArcGIS.Carto.IFeatureLayer[] nearLayers;

        /// <summary>
        ///     The holder of indexes of near output field.
        /// </summary>
        private readonly SoldeVik.IxdaVan.Tools.Near.NearFieldIndexesHolder fieldIndexes;

        /// <summary>
        ///     The writer created during the last near tool run.
        /// </summary>
        private NearOperator.NearFieldWriter writer;

        /// <summary>
        ///     The near tool logic.
        /// </summary>
        private NearSearch nearSearch;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NearOperator" /> class.
        /// </summary>
        /// <param name="table">
        ///     The operation output to write results to.
        /// </param>
        /// <param name="nearLayers">
        ///     The feature layers of near features.
        /// </param>
        /// <param name="nearFieldIndexesHolder">
        ///     The holder of indexes of near output field.
        /// </param>
        /// <param name="inputSettings">
        ///     The settings of the near tool.
        /// </param>
        public NearOperator(ESRI.ArcGIS.Carto.IAttributeTable table, ESRI.ArcGIS.Carto.IFeatureLayer[] nearLayers,
            SoldeVik.IxdaVan.Tools.Near.NearFieldIndexesHolder nearFieldIndexesHolder, NearOptions inputSettings)
            : base(table, inputSettings.ShowLines)
        {
            this.nearLayers = nearLayers;
            settings = inputSettings;
            fieldIndexes = nearFieldIndexesHolder;
            // This turns off the base class's load-only mode.
            LoadOnlyMode = false;
        }

        /// <summary>
        ///     Gets a value indicating whether any value was truncated to fit its field during the last near tool run.
        /// </summary>
        public bool WriterTruncated => writer?.HasTruncatedValue ?? false;

        /// <summary>
        ///     Creates the operator, which will do the actual work.
        /// </summary>
        /// <returns>
        ///     The operator.
        /// </returns>
        internal override SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator CreateCalculator()
        {
            // Check licensing.
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                {
                    throw new SysFault108();
                }
            }
            
            // Compute allowed time interval.
            ObriNo.Licensing.Core.LicenseUsageType usageType = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType;
            // Perpetual and trial licenses are checked against a date window, and subscriptions
            // against remaining time. None, and any other usage type, always stop the run before a
            // calculator is built.
            switch (usageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    DateTime startDate =
                        (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue
                        ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
                        : new DateTime(1, 1, 1));
                    // The window starts unbounded, at MinValue to MaxValue. Each later step can
                    // only move the start later or the finish earlier, so the result is the
                    // narrowest window that the license data allows.
                    DateTime creatioDate = DateTime.MinValue;
                    DateTime finishDate = DateTime.MaxValue; // Allowed usage time interval.
                    // When the license has no protection date, the start date falls back to year
                    // 1. That is still later than MinValue, so the start moves up to it.
                    if (creatioDate < startDate)
                    {
                        creatioDate = startDate;
                    }

                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue &&
                        creatioDate < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        creatioDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }

                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (creatioDate < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            creatioDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        }

                        // The activation limit shortens the window only when it is positive and
                        // ends before the current finish. For example, an activation date plus a
                        // limit of 30 gives a finish 30 days after activation.
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue &&
                            SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0
                            && finishDate >
                            SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                        {
                            finishDate =
                                SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                    SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }

                    // The expiration date counts only when the license also says to use it.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate &&
                        finishDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                    {
                        finishDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                    }

                    // A positive day limit is counted from the protection start date, not from the
                    // activation date.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue &&
                        SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0
                        && finishDate >
                        startDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                    {
                        finishDate = startDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                    }

                    // This is the slack that is allowed on the start side of the usage window.
                    TimeSpan utcTimeOffset = new TimeSpan(1, 0, 0, 0); // 1 day.
                    DateTime utcDateNow = DateTime.Now.ToUniversalTime();
                    // The start of the window may be up to one day ahead of the current UTC time
                    // before the run is refused. This allows for the gap between the local clock
                    // and UTC. Past the finish date, the run is always refused.
                    if (creatioDate > utcDateNow + utcTimeOffset || utcDateNow > finishDate)
                    {
                        throw new NotSupportedFault109();
                    }

                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                    {
                        throw new MemberAccessException();
                    }
                    
                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue)
                    {
                        TimeSpan timespanLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                        // Once the regular subscription time has run out, the extra time takes its
                        // place when there is any. A run is refused only when both are zero or
                        // negative. When no remaining time is known at all, the run is allowed.
                        if (timespanLeft.TotalSeconds <= 0 && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue)
                        {
                            timespanLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                        }

                        if (timespanLeft.TotalSeconds <= 0)
                        {
                            throw new GenericFault110();
                        }
                    }

                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new InvalidOperationException();

                default:
                    throw new NullRefFault111();
            }
            
            var outputSettings = new MeasurementSettings
            {
                FlagOne = settings.ShowLines,
                FlagTwo = settings.ShowPoints,
                FlagThree = settings.UseInputFid || settings.UseDatasetPath,
                FlagFour = settings.UseYField || settings.UseInputXField,
                FlagFive = settings.UseXField,
                LengthMeasurement = settings.LengthType,
                MapUnits = settings.DistanceUnits,
                Tolerance = settings.SearchRadius,
                DisplayUnits = settings.RadiusUnits,
            };

            // The search and the writer are rebuilt on every call, so WriterTruncated reports only
            // the latest run. Before the first call it reports false.
            this.nearSearch = new NearSearch(SourceTable, nearLayers, outputSettings, _cancelTracker);
            this.writer = new NearFieldWriter(this, settings, fieldIndexes, nearSearch, _cancelTracker);
            return this.writer;
        }

        /// <inheritdoc cref="InplaceCalculator.MakeOperator" />
        protected override AttributeTableProcessor.RowOperator MakeOperator(ESRI.ArcGIS.Geodatabase.ICursor inputCursor)
        {
            // The finisher is given the rows outside the source selection, or null, so that those
            // rows can be reset after the main pass.
            return new SelectionFinisher(this.Calculator, inputCursor, this.GetSelection2(), fieldIndexes);
        }

        /// <inheritdoc cref="InplaceCalculator.PrepareExecution" />
        protected override void PrepareExecution(SoldeVik.Common.Converters.TrackCancelHelper tracker)
        {
            // The tracker is stored before the base preparation runs, so that CreateCalculator can
            // pass it on to the search and the writer.
            _cancelTracker = tracker;
            base.PrepareExecution(tracker);
        }

        /// <inheritdoc cref="InplaceCalculator.CreateInputCursor" />
        protected override ESRI.ArcGIS.Geodatabase.ICursor CreateInputCursor(SoldeVik.Common.Converters.TrackCancelHelper tracker, out int count)
        {
            var cursor = base.CreateInputCursor(tracker, out count);
            if (cursor != null)
            {
                // When a cursor exists, the reported count is the row count of the whole attribute
                // table, not just the cursor's rows. The progress steps from the selected rows and
                // from the rows reset by SelectionFinisher both fall within this total.
                count = this.SourceTable.AttributeTable.RowCount(
                    new ESRI.ArcGIS.Geodatabase.QueryFilterClass());
            }

            return cursor;
        }

        /// <summary>
        ///     Gets the selection for operator.
        /// </summary>
        /// <returns>
        ///     The selection for operator.
        /// </returns>
        private ESRI.ArcGIS.Geodatabase.ISelectionSet2 GetSelection2()
        {
            // Without this option, no rows are reset to defaults and the selection is null.
            if (!settings.ShowLines)
            {
                return null;
            }

            ESRI.ArcGIS.Geodatabase.ISelectionSet2 fullSelectionSet =
                (ESRI.ArcGIS.Geodatabase.ISelectionSet2)this.FeatureClass.Select(
                    null,
                    ESRI.ArcGIS.Geodatabase.esriSelectionType.esriSelectionTypeHybrid,
                    ESRI.ArcGIS.Geodatabase.esriSelectionOption.esriSelectionOptionNormal,
                    null);

            ESRI.ArcGIS.Geodatabase.ISelectionSet sourceSelectionSet =
                SoldeVik.Utils.AL.TableUtils.GetSelectionSet(this.SourceTable);

            // For a joined table, the selection must come from the base table so that its object
            // IDs match this feature class.
            if (sourceSelectionSet is ESRI.ArcGIS.Geodatabase.IRelQueryTableSelectionSet)
            {
                sourceSelectionSet =
                    ((ESRI.ArcGIS.Geodatabase.IRelQueryTableSelectionSet)sourceSelectionSet).BaseTableSelectionSet;
            }

            // An empty source selection also returns null, so no rows are reset.
            if (sourceSelectionSet.Count == 0)
            {
                return null;
            }

            ESRI.ArcGIS.Geodatabase.ISelectionSet resultSelectionSet;
            // The difference holds every feature of the class that is not in the source selection.
            // These are the rows that get default values at finish.
            fullSelectionSet.Combine(sourceSelectionSet, ESRI.ArcGIS.Geodatabase.esriSetOperation.esriSetDifference,
                out resultSelectionSet);
            return (ESRI.ArcGIS.Geodatabase.ISelectionSet2)resultSelectionSet;
        }

        /// <summary>
        ///     Represent an operator, which will do operation work.
        /// </summary>
        internal class NearFieldWriter : SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator
        {
            /// <summary>
            ///     The track cancel tool helper.
            /// </summary>
            private SoldeVik.Common.Converters.TrackCancelHelper cancelTracker;

            /// <summary>
            ///     A flag indicating whether any value was truncated to fit its field.
            /// </summary>
            private bool hasTruncatedValue;

            /// <summary>
            ///     The settings of the near tool.
            /// </summary>
            private readonly NearOptions settings;

            /// <summary>
            ///     The holder of indexes of near output field.
            /// </summary>
            private readonly SoldeVik.IxdaVan.Tools.Near.NearFieldIndexesHolder fieldIndexes;

            /// <summary>
            ///     The near tool logic.
            /// </summary>
            private readonly NearSearch nearSearch;

            /// <summary>
            ///     Initializes a new instance of the <see cref="NearFieldWriter" /> class.
            /// </summary>
            /// <param name="parentOperation">
            ///     The parent operation.
            /// </param>
            /// <param name="settings">
            ///     The settings of the near tool.
            /// </param>
            /// <param name="nearFieldIndexesHolder">
            ///     The near field indexes.
            /// </param>
            /// <param name="tool">
            ///     Tool for near computations.
            /// </param>
            /// <param name="tracker">
            ///     The track cancel.
            /// </param>
            public NearFieldWriter(SoldeVik.IxdaVan.Tools.InplaceCalculator parentOperation,
                NearOptions settings, SoldeVik.IxdaVan.Tools.Near.NearFieldIndexesHolder nearFieldIndexesHolder,
                NearSearch tool, SoldeVik.Common.Converters.TrackCancelHelper tracker)
                : base(parentOperation)
            {
                cancelTracker = tracker;
                this.settings = settings;
                fieldIndexes = nearFieldIndexesHolder;
                nearSearch = tool;
            }

            /// <summary>
            ///     Gets or privately sets a value indicating whether any value was truncated to fit its field.
            /// </summary>
            public bool HasTruncatedValue
            {
                get
                {
                    return this.hasTruncatedValue;
                }

                private set
                {
                    this.hasTruncatedValue = value;
                }
            }

            public override bool StoreGeometry(ESRI.ArcGIS.Geodatabase.IFeature row, int rowId, ESRI.ArcGIS.Geometry.IGeometry geometry)
            {
                // Only the single nearest result is used.
                var results = nearSearch.FindNearest(row, 1);
                if (results.Count == 0)
                {
                    // When nothing is found within the search settings, the row gets the default
                    // values and false is returned.
                    NearOutputDefaults.ApplyNearDefaults(row, fieldIndexes);
                    return false;
                }

                var item = results[0];

                if (settings.UseYField)
                {
                    this.SetValueChecked(
                        row,
                        fieldIndexes.DistanceAlong,
                        item.PartDistance ?? -1);
                }

                if (settings.UseInputXField)
                {
                    this.SetValueChecked(
                        row,
                        fieldIndexes.LineSide,
                        item.IsRightSide.HasValue ? item.IsRightSide.Value ? 1 : 0 : -1);
                }

                if (settings.UseGeodesic)
                {
                    this.SetValueChecked(
                        row,
                        fieldIndexes.Distance,
                        item.Distance);
                }

                if (settings.UseInputYField)
                {
                    this.SetValueChecked(row, fieldIndexes.InputFid, rowId);
                }

                if (settings.AppendToTable)
                {
                    this.SetValueChecked(row, fieldIndexes.Fid, item.ObjectId);
                }

                if (settings.OverwriteExisting)
                {
                    // The trailing separator is kept on this text, because the removal step is
                    // turned off here.
                    this.SetValueChecked(row, fieldIndexes.DatasetPath, item.SourcePath, false);
                }

                if (settings.UseInputFid)
                {
                    this.SetValueChecked(row, fieldIndexes.X, item.NearPoint.X);
                }

                if (settings.UseDatasetPath)
                {
                    this.SetValueChecked(row, fieldIndexes.Y, item.NearPoint.Y);
                }

                if (settings.UseAngleField)
                {
                    this.SetValueChecked(row, fieldIndexes.InputX, item.SourcePoint.X);
                }

                if (settings.UseDistanceAlongField)
                {
                    this.SetValueChecked(row, fieldIndexes.InputY, item.SourcePoint.Y);
                }

                if (settings.UseXField)
                {
                    this.SetValueChecked(row, fieldIndexes.Angle, item.Bearing);
                }

                return true;
            }

            /// <summary>
            ///     Sets the value and records whether it was truncated to fit the field.
            /// </summary>
            /// <param name="row">
            ///     The row to set value for.
            /// </param>
            /// <param name="fieldIndex">
            ///     The index of field to set value for.
            /// </param>
            /// <param name="value">
            ///     The value to set.
            /// </param>
            /// <param name="checkExistingValueCannotBeOverwritten">
            ///     if set to <c>true</c> a trailing decimal separator is removed from text values.
            /// </param>
            private void SetValueChecked(ESRI.ArcGIS.Geodatabase.IFeature row, int fieldIndex, object value, bool checkExistingValueCannotBeOverwritten = true)
            {
                // Only string fields are converted and cut. All other field types receive the
                // value as given.
                ESRI.ArcGIS.Geodatabase.IField field = row.Fields.get_Field(fieldIndex);
                object valToSave = value;
                switch (field.Type)
                {
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString:
                        string valToSaveStr =
                            System.Convert.ToString(
                                value,
                                System.Globalization.CultureInfo.CurrentCulture);
                        valToSave = valToSaveStr;

                        // Cut the value to the field length.
                        int maximumLength = field.Length;
                        // This is zero or negative when the text fits, and then nothing is cut.
                        int firstIndexInRow =
                            valToSaveStr.Length - maximumLength;
                        if (firstIndexInRow > 0)
                        {
                            valToSave =
                                valToSaveStr.Substring(
                                    firstIndexInRow);
                            this.HasTruncatedValue = true;
                        }

                        var decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat
                            .NumberDecimalSeparator;

                        // Remove a trailing decimal separator.
                        if (checkExistingValueCannotBeOverwritten && valToSaveStr.EndsWith(decimalSeparator))
                        {
                            valToSave =
                                valToSaveStr.Substring(
                                    0,
                                    valToSaveStr.Length -
                                    decimalSeparator.Length);
                        }

                        break;
                }

                row.set_Value(fieldIndex, valToSave);
            }
        }

        /// <summary>
        ///     An operator, which will do the actual work.
        /// </summary>
        private sealed class SelectionFinisher : SoldeVik.IxdaVan.Tools.InplaceCalculator.CalculatorOperator
        {
            /// <summary>
            ///     The selection.
            /// </summary>
            private readonly ESRI.ArcGIS.Geodatabase.ISelectionSet2 selection;

            /// <summary>
            ///     The holder of indexes of near output field.
            /// </summary>
            private readonly SoldeVik.IxdaVan.Tools.Near.NearFieldIndexesHolder fieldIndexes;

            /// <summary>
            ///     Initializes a new instance of the <see cref="SelectionFinisher" /> class.
            /// </summary>
            /// <param name="parentOperation">
            ///     The parent Operation.
            /// </param>
            /// <param name="sourceCursor">
            ///     The operation input feature cursor to use.
            /// </param>
            /// <param name="selection">
            ///     The selection of rows to reset to default values.
            /// </param>
            /// <param name="nearFieldIndexesHolder">
            ///     The holder of indexes of near output field.
            /// </param>
            public SelectionFinisher(SoldeVik.IxdaVan.Tools.InplaceCalculator.FeatureCalculator parentOperation, ESRI.ArcGIS.Geodatabase.ICursor sourceCursor, ESRI.ArcGIS.Geodatabase.ISelectionSet2 selection, SoldeVik.IxdaVan.Tools.Near.NearFieldIndexesHolder nearFieldIndexesHolder)
                : base(parentOperation, sourceCursor)
            {
                this.selection = selection;
                fieldIndexes = nearFieldIndexesHolder;
            }

            /// <summary>
            ///     Invoked when operation is finishing.
            /// </summary>
            /// <param name="tracker">
            ///     The track cancel helper.
            /// </param>
            protected override void DoFinish(SoldeVik.Common.Converters.TrackCancelHelper tracker)
            {
                // A null or empty selection skips the reset, and only the base finish runs.
                ESRI.ArcGIS.Geodatabase.ISelectionSet2 resultSelection = this.selection;
                if (selection != null)
                {
                    int count = selection.Count;
                    if (count > 0)
                    {
                        // Cancellation is checked before the update cursor opens, after it opens,
                        // after each row, and at the end. Rows that were updated before a cancel
                        // keep their defaults.
                        CheckUserCancel(tracker);

                        ESRI.ArcGIS.Geodatabase.ICursor resultCursor = null;
                        try
                        {
                            // The update cursor is non-recycling, and each row is written back
                            // through UpdateRow after the defaults are applied.
                            resultSelection.Update(new ESRI.ArcGIS.Geodatabase.QueryFilterClass(), false, out resultCursor);
                            CheckUserCancel(tracker);
                            ESRI.ArcGIS.Geodatabase.IRow currentRow;
                            while ((currentRow = resultCursor.NextRow()) != null)
                            {
                                NearOutputDefaults.ApplyNearDefaults(currentRow, fieldIndexes);
                                resultCursor.UpdateRow(currentRow);
                                CheckUserCancel(tracker);
                                tracker.Step();
                            }

                            CheckUserCancel(tracker);
                        }
                        finally
                        {
                            // The COM cursor is released in every case, including a cancel
                            // exception, so that it does not hold the table open.
                            if (resultCursor != null &&
                                Marshal.IsComObject(resultCursor))
                            {
                                Marshal.ReleaseComObject(resultCursor);
                            }
                        }
                    }
                }

                // The base finish runs after the reset, and only when no cancel exception was
                // thrown.
                base.DoFinish(tracker);
            }

            /// <summary>
            ///     Checks the user cancel, and throw exception if it is requested.
            /// </summary>
            /// <param name="tracker">
            ///     The track cancel helper.
            /// </param>
            /// <exception cref="SoldeVik.Common.UserCancelException">
            ///     User requested cancelation.
            /// </exception>
            private static void CheckUserCancel(SoldeVik.Common.Converters.TrackCancelHelper tracker)
            {
                tracker.VerifyCancellation<SoldeVik.Common.UserCancelException>();
            }
        }
    }
}
