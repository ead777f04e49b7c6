/*
 * Erases the parts of input features that fall under the merged shapes of an overlay layer, and
 * writes what is left into a newly created feature class. Callers set the layer, storage, name and
 * tolerance properties and then call Execute. Execute checks the time-limited license, runs
 * Validate, works out the spatial reference, deletes any feature class with the same name, clones
 * the input fields with an index mapping and creates the output. A GeometryTableRestructurer then
 * copies the rows through that mapping against the overlay union, which is buffered by Tolerance
 * in ToleranceUnits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Common;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.Common.Converters;
using IxdaVan;
using ObriNo.Licensing.Core;
using static SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.Tools.EraseFeatures
{
    public sealed class EraseFeaturesExecutor
    {
        // -- Properties --------------------------------------------------------

        public IFeatureLayer InputFeatureLayer { get; set; }

        /// <summary>
        /// Passed to the restructurer as its selection flag for the input table.
        /// </summary>
        public bool UseSourceLayerSelection { get; set; }

        public IFeatureLayer OverlayLayer { get; set; }

        /// <summary>
        /// Passed to BuildUnionGeometry, so only the selected overlay features form the erase shape
        /// when this is set.
        /// </summary>
        public bool UseOverlayLayerSelection { get; set; }

        /// <summary>
        /// Must be an IWorkspace or an IFeatureDataset, otherwise Validate throws; it is handed
        /// unchanged to CreateFeatureClass as the container.
        /// </summary>
        public Object OutputStorage { get; set; }

        public string OutputFeatureClassName
        {
            get { return __mOutputFeatureClassName; }
            // Trimming turns a whitespace-only name into an empty one, which Validate rejects by
            // its length; null stays null and gets its own error.
            set { __mOutputFeatureClassName = value != null ? value.Trim() : null; }
        }

        /// <summary>
        /// If this is null when Execute runs, it is filled from the input feature class, or else
        /// from the layer, and it keeps that value on the instance afterwards.
        /// </summary>
        public ISpatialReference OutputSpatialReference { get; set; }

        public double Tolerance { get; set; }

        public esriUnits ToleranceUnits { get; set; }

        // -- Operations --------------------------------------------------------

        public IFeatureClass Execute(
            ITrackCancel trackCancel = null)
        {
            #region Time-Limited License

            // VALIDATE OBTAINED TIME-LIMITED LICENSE

            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                // When the license is bound to a host, a missing host ID or one that differs from
                // this machine's code stops the run.
                int? hostId = TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                    throw new MemberAccessException();
            }

            LicenseUsageType usageType = TimeLimitedLicense.Lic.UsageType;
            switch (usageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        //Determine period of validity:
                        System.DateTime? ud = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                        // The protection date anchors both the earliest start and the DayLimit; if
                        // it is missing, year 1 is used, which raises neither bound.
                        System.DateTime compilation = ud.HasValue ? ud.Value : new System.DateTime(1, 1, 1);
                        System.DateTime validityStart = System.DateTime.MinValue;
                        System.DateTime validityFinish = System.DateTime.MaxValue;
                        // The start becomes the latest of the protection, creation and activation
                        // dates.
                        if (validityStart < compilation)
                            validityStart = compilation;
                        ud = TimeLimitedLicense.Lic.CreationDate;
                        if (ud.HasValue)
                            if (validityStart < ud.Value)
                                validityStart = ud.Value;
                        //
                        ud = TimeLimitedLicense.Lic.ActivationDate;
                        if (ud.HasValue)
                        {
                            if (validityStart < ud.Value)
                                validityStart = ud.Value;
                            int? days = TimeLimitedLicense.Lic.ActivationLimit;
                            if (days.HasValue)
                            {
                                if (days.Value > 0)
                                {
                                    // The finish becomes the earliest of activation plus
                                    // ActivationLimit, the expiration date (only when
                                    // UseExpirationDate is set) and protection plus DayLimit, and
                                    // limits that are not positive are ignored; for example,
                                    // activation A with a limit of 30 gives A+30, unless
                                    // protection date P with a DayLimit of 10 ends earlier at
                                    // P+10.
                                    if (validityFinish > ud.Value.AddDays(days.Value))
                                        validityFinish = ud.Value.AddDays(days.Value);
                                }
                            }
                        }
                        //
                        ud = TimeLimitedLicense.Lic.ExpirationDate;
                        if (ud.HasValue)
                        {
                            if (TimeLimitedLicense.Lic.UseExpirationDate)
                                if (validityFinish > ud.Value)
                                    validityFinish = ud.Value;
                        }
                        int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                        if (dayLimit.HasValue)
                        {
                            if (dayLimit.Value > 0)
                            {
                                if (validityFinish > compilation.AddDays(dayLimit.Value))
                                    validityFinish = compilation.AddDays(dayLimit.Value);
                            }
                        }

                        // One day of slack applies to the start only, so a run up to a day before
                        // the start passes; the finish has no slack, and UTC now is compared with
                        // the dates as they are stored.
                        System.TimeSpan epsilon = new System.TimeSpan(1, 0, 0, 0);
                        System.DateTime utcNow = System.DateTime.Now.ToUniversalTime();
                        if (!(validityStart <= utcNow + epsilon) || !(utcNow <= validityFinish))
                            throw new System.Exception();
                    }

                    if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                        throw new OutOfMemoryFault058();
                    break;
                case LicenseUsageType.Subscription:
                    {
                        // For a subscription with no remaining time reported, the check passes;
                        // once the remaining time reaches zero or less, only a positive extra-days
                        // span lets the run go on.
                        TimeSpan? timeSpan = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                        if (timeSpan.HasValue)
                        {
                            var span = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                            if (span.TotalSeconds <= 0)
                            {
                                timeSpan = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                                if (!timeSpan.HasValue || timeSpan.Value.TotalSeconds <= 0)
                                    throw new NotImplementedException();
                            }
                        }
                    }
                    break;
                case LicenseUsageType.None:
                    throw new Exception();
                default:
                    throw new MemberAccessException();
            }

            #endregion

            // Validate runs after the license check and before anything in the output workspace is
            // changed.
            Validate();

#           region Callback Informer
            // The helper wraps trackCancel for progress messages and is disposed when the using
            // block ends, including on exceptions.
            using (var informer = new TrackCancelHelper(trackCancel))
#           endregion
            {
                informer.Message = Resources.LocalizedText0411;

                // Collect input

                var inputFC = InputFeatureLayer.FeatureClass;
                if (OutputSpatialReference == null)
                {
                    // The feature class's own reference comes first; the layer's reference is used
                    // only when the class has none.
                    OutputSpatialReference = (inputFC as IGeoDataset).SpatialReference;
                    if (OutputSpatialReference == null)
                        OutputSpatialReference = (InputFeatureLayer as IGeoDataset).SpatialReference;
                }
                var owner = OutputWorkspace;
                // The requested name is adjusted to the rules of the output workspace, and any
                // existing feature class with that adjusted name is deleted, so the output always
                // replaces it.
                string name = DatasetUtils.CorrectDatasetName(owner, OutputFeatureClassName, true);
                if (DatasetUtils.NameExists(owner, esriDatasetType.esriDTFeatureClass, name))
                    DatasetUtils.RemoveDatasetForcibly(owner, esriDatasetType.esriDTFeatureClass, name);

                // Prepare output

                var gxType = TableUtils.DetectGxTableType(owner as IDataset);
                var shapeType = inputFC.ShapeType;
                var inputFieldMapping = new List<int>();
                // inputFieldMapping starts empty and is passed to the cloning call; afterwards
                // each of its entries becomes one ConversionInfo for the copy.
                var outputFields = inputFC.Fields.CloneFields(gxType, shapeType, inputFieldMapping, default(bool?), new int[0]);
                // Output fields take their aliases from the input layer's field settings.
                outputFields.UpdateAliases(InputFeatureLayer as ILayerFields);
                outputFields.ResetIdFieldsMapping(inputFieldMapping);
                // Passed by ref, so outputFields may be replaced with names that are valid when
                // moving from the input workspace to the output one.
                DatasetUtils.CorrectFieldNames((inputFC as IDataset).Workspace, owner, gxType, ref outputFields);
                var outputFC = FeatureClassUtils.CreateFeatureClass(
                    OutputStorage, name, OutputSpatialReference, inputFC.FeatureType, shapeType, outputFields, true);
                // The mapping is rebuilt against the fields the created class really has, since
                // creation may change them compared with the requested set.
                outputFields.UpdateFieldMappingEx(outputFC.Fields, owner as ISQLSyntax, inputFieldMapping);

                // Process

                var overlay = GeometryUtils.BuildUnionGeometry(OverlayLayer, UseOverlayLayerSelection, new QueryFilterClass());

                // One ConversionInfo per mapping entry, in the same order.
                var conversions = inputFieldMapping.Select(x => new ConversionInfo(x)).ToArray();

                var eraser = new GeometryTableRestructurer(
                    InputFeatureLayer as IAttributeTable, overlay, UseSourceLayerSelection, new QueryFilterClass()
                );
                ((AttributeTableOutput)eraser).OutputTable = outputFC as ITable;
                eraser.FieldMapping = conversions;
                // The tolerance goes to the restructurer as a buffer distance, together with its
                // units on the next line.
                eraser.BufferDistance = Tolerance;
                eraser.BufferUnits = ToleranceUnits;
                eraser.Run(trackCancel, null);

                // A spatial index is built only when the output goes to a shapefile workspace.
                if (outputFC != null)
                    if (owner.IsShapefileWorkspace())
                        outputFC.CreateSpatialIndex();

                return outputFC;
            }
        }

        // -- Private -----------------------------------------------------------

        private IWorkspace OutputWorkspace
        {
            get
            {
                // If the storage is not a workspace, it is taken to be a feature dataset, which
                // Validate has already confirmed.
                var w = OutputStorage as IWorkspace;
                if (w == null)
                    w = (OutputStorage as IFeatureDataset).Workspace;
                return w;
            }
        }

        /// <summary>
        /// Null when the output goes straight into a workspace; Validate uses this to tell
        /// root-level output from output inside a dataset.
        /// </summary>
        private IFeatureDataset OutputDataset { get { return OutputStorage as IFeatureDataset; } }

        /// <summary>
        /// Backing field for OutputFeatureClassName; it always holds the trimmed value or null.
        /// </summary>
        private string __mOutputFeatureClassName;

        /// <summary>
        /// Checks run in a fixed order: input layer, overlay layer, output storage, editing state,
        /// read-only state, name, then clashes with the input and overlay classes; the first
        /// failure throws.
        /// </summary>
        private void Validate()
        {
            if (InputFeatureLayer == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 61375));
            if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 61375));
            if (OverlayLayer == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 58859));
            if (!LayerChecker.IsFeatureLayerValid(OverlayLayer, true))
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 58859));

            if (OutputStorage == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 63314));
            if (!(OutputStorage is IWorkspace || OutputStorage is IFeatureDataset))
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 63314), StringLookup.Decrypt("", 62176));
            // An output workspace with an open edit session is rejected before anything is
            // written.
            if (OutputWorkspace.IsBeingEdited())
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 63314), StringLookup.Decrypt("", 58289));
            // Any error while probing the read-only state is swallowed, and the workspace is then
            // treated as writable.
            bool readOnly = false;
            try
            {
                bool isReadOnly;
                readOnly = OutputWorkspace.TryGetIsReadonly(out isReadOnly) && isReadOnly;
            }
            catch { }
            if (readOnly)
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 63314), StringLookup.Decrypt("", 58818));
            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 60296));
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 60296), StringLookup.Decrypt("", 57782));
            // Refuses to overwrite the input class when the workspace matches, the names match
            // ignoring case, and both sit at the root or in feature datasets with the same name;
            // for example, writing "Roads" to the root of the input's workspace when the input is
            // "ROADS" at that root throws.
            if (WorkspaceExtensions.Equals(OutputWorkspace, (InputFeatureLayer as IDataset).Workspace))
                if (string.Equals((InputFeatureLayer.FeatureClass as IDataset).Name, __mOutputFeatureClassName, StringComparison.OrdinalIgnoreCase))
                    if ((InputFeatureLayer.FeatureClass.FeatureDataset == null && OutputDataset == null) ||
                        (InputFeatureLayer.FeatureClass.FeatureDataset != null && OutputDataset != null &&
                        string.Equals(InputFeatureLayer.FeatureClass.FeatureDataset.Name, OutputDataset.Name, StringComparison.OrdinalIgnoreCase)))
                        throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 63314), StringLookup.Decrypt("", 62391));
            // The same clash test is applied to the overlay class, since deleting it would remove
            // the erase source.
            if (WorkspaceExtensions.Equals(OutputWorkspace, (OverlayLayer as IDataset).Workspace))
                if (string.Equals((OverlayLayer.FeatureClass as IDataset).Name, __mOutputFeatureClassName, StringComparison.OrdinalIgnoreCase))
                    if ((OverlayLayer.FeatureClass.FeatureDataset == null && OutputDataset == null) ||
                        (OverlayLayer.FeatureClass.FeatureDataset != null && OutputDataset != null &&
                        string.Equals(OverlayLayer.FeatureClass.FeatureDataset.Name, OutputDataset.Name, StringComparison.OrdinalIgnoreCase)))
                        throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 63314), StringLookup.Decrypt("", 59830));
        }
    }
}
