/*
 * Runs an identity overlay of an input layer against an overlay layer into a newly created output
 * feature class, behind a license gate. IdentityExecutor.Execute first checks the host, usage type
 * and date window of the license, then builds the output schema from both layers, deletes any
 * existing feature class of the same name, creates the new one and rebuilds the input and overlay
 * index mappings to match the created fields. It then packs the class, mappings, tolerance and
 * overlay settings into an IdentityRequest and hands it to DecomposeFeatureConverter for the
 * per-feature work. FeatureClassGroup only pairs a count with an array.
 */
using System;
using System.Collections.Generic;
using AL = SoldeVik.Utils.AL.DatasetUtils;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using IxdaVan;
using SoldeVik.IxdaVan.Tools.Identity;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.Utils.AL;
using static SoldeVik.Common.Licensing.License;

namespace IxdaVan
{
    /// <summary>
    /// Stores the count and array as given; the count is never checked against the array length.
    /// </summary>
    internal class FeatureClassGroup
    {
        readonly int feature_class_count;
        readonly IFeatureClass[] feature_classes;
        public FeatureClassGroup(int a, IFeatureClass[] b)
        {
            feature_class_count = a;
            feature_classes = b;
        }
        public int FeatureClassCount
        {
            get { return feature_class_count; }
        }
        public IFeatureClass[] FeatureClasses
        {
            get { return feature_classes; }
        }
    }
    internal sealed class IdentityExecutor
    {
        readonly IdentityParams p;
        public IdentityExecutor(IdentityParams a)
        {
            p = a;
        }
        /// <summary>
        /// Returns the created output feature class, or throws when any license check fails.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel a, IGPMessages b)
        {
            // Passes when no host ID is required, or when the stored host ID is an int equal to
            // the machine code; otherwise control falls through to the throw at the end.
            if (!TimeLimitedLicense.Lic.NeedHostID || TimeLimitedLicense.Lic.HostID is int i_0
                && i_0 == MachineIdentity.MachineCode)
            {
                var use_case_0 = TimeLimitedLicense.Lic.UsageType;
                switch (use_case_0)
                {
                    case ObriNo.Licensing.Core.LicenseUsageType.None:
                        throw new OutOfMemoryFault099();
                    case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                        {
                            // A missing protection date falls back to the earliest representable
                            // date, so it can never raise the start of the window.
                            DateTime utc_start_0 = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);

                            // The window starts fully open and only narrows: the start becomes the
                            // latest of the protection, creation and activation dates, and the end
                            // the earliest of activation plus its limit, the expiration date (only
                            // when UseExpirationDate is true) and protection date plus the day
                            // limit.
                            DateTime utc_start = DateTime.MinValue;
                            DateTime utc_end = DateTime.MaxValue;

                            if (utc_start < utc_start_0)
                                utc_start = utc_start_0;

                            if (TimeLimitedLicense.Lic.CreationDate != null)
                                if (utc_start < TimeLimitedLicense.Lic.CreationDate)
                                    utc_start = (DateTime)TimeLimitedLicense.Lic.CreationDate;

                            if (TimeLimitedLicense.Lic.ActivationDate != null)
                            {
                                if (utc_start < TimeLimitedLicense.Lic.ActivationDate)
                                    utc_start = (DateTime)TimeLimitedLicense.Lic.ActivationDate;

                                if (TimeLimitedLicense.Lic.ActivationLimit is int activation_limit_0 && activation_limit_0 > 0)
                                    if (utc_end > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(activation_limit_0))
                                        utc_end = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(activation_limit_0);
                            }

                            if (TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate == true)
                                if (utc_end > TimeLimitedLicense.Lic.ExpirationDate)
                                    utc_end = (DateTime)TimeLimitedLicense.Lic.ExpirationDate;

                            // The day limit counts from the protection date, not from the narrowed
                            // start, so a later activation does not extend it.
                            if (TimeLimitedLicense.Lic.DayLimit is int day_limit_0 && day_limit_0 > 0)
                                if (utc_end > utc_start_0.AddDays(day_limit_0))
                                    utc_end = utc_start_0.AddDays(day_limit_0);

                            TimeSpan ONE_DAY = new TimeSpan(1, 0, 0, 0); // 1 day.

                            DateTime dt_now = DateTime.Now.ToUniversalTime();

                            // One day of slack is allowed before the start: a start 12 hours ahead
                            // of now passes, one 36 hours ahead fails; now must also be on or
                            // before the end.
                            if (utc_start > dt_now + ONE_DAY
                                || !(dt_now <= utc_end))
                                throw new GenericFault098();

                            if (TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                                throw new InvalidCastException();

                            break;
                        }
                    case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                        // Rejects only when days left is present and non-positive and extra days
                        // are absent or also non-positive; a missing days-left value passes.
                        if (TimeLimitedLicense.Lic.DaysLeftByUsageType is TimeSpan days_left_0
                            && days_left_0.TotalSeconds <= 0d)
                            if (!(TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType is TimeSpan extra_days_left_0)
                                || extra_days_left_0.TotalSeconds <= 0d)
                                throw new MemberAccessException();
                        break;
                    default:
                        throw new Exception();
                }
                ISpatialReference spatial_reference = FieldHelpers.GetOutputSpatialReference(p.InputLayer, p.OutputStorage);
                OutputFields d = FieldHelpers.BuildOutputFields(p.InputLayer, p.OverlayLayer, spatial_reference);

                d.Fields.UpdateAliases(p.InputLayer.Layer as ILayerFields);
                d.Fields.UpdateAliases(p.OverlayLayer.Layer as ILayerFields);

                // CorrectFieldNames is called only when a message sink is supplied, so with a null
                // b the names are not corrected.
                if (b != null)
                    foreach (var warning in d.CorrectFieldNames(p.OutputStorage))
                        b.AddWarning(warning);

                // The shape type comes from the first geometry field of the built field set.
                var shape_type = d.Fields.Field[
                    d.Fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0)].GeometryDef.GeometryType;

                // An existing class with the output name is removed first so creation does not
                // collide with it.
                if (AL.NameExists(p.OutputStorage.Workspace, esriDatasetType.esriDTFeatureClass, p.OutputStorage.FeatureClassName))
                    AL.RemoveDatasetForcibly(p.OutputStorage.Workspace, esriDatasetType.esriDTFeatureClass, p.OutputStorage.FeatureClassName);

                var output_dataset = p.OutputStorage.Dataset;

                IFeatureClass dirty_out_fc = FeatureClassUtils.CreateFeatureClass(output_dataset,
                    p.OutputStorage.FeatureClassName, spatial_reference, esriFeatureType.esriFTSimple,
                    shape_type, d.Fields, true);

                // Both mappings are rebuilt against the fields read back from the created class
                // rather than assuming they equal d.Fields.
                RemapFields(d.Fields, dirty_out_fc.Fields, d.InputMapping);

                RemapFields(d.Fields, dirty_out_fc.Fields, d.OverlayMapping);

                // The index is -1 when the overlay ID field is not requested.
                int overlay_id_field_index = p.OverlayLayer.IdField.Add == true
                    ? dirty_out_fc.Fields.FindField(p.OverlayLayer.IdField.Name)
                    : -1;

                var args = new IdentityRequest()
                {
                    FeatureClass = dirty_out_fc,
                    OverlayLayer = p.OverlayLayer.Layer,
                    OverlayMapping = d.OverlayMapping,
                    InputMapping = d.InputMapping,
                    UseSelected = p.OverlayLayer.UseSelected,
                    Tolerance = p.Tolerance,
                    IdFieldIndex = overlay_id_field_index,
                };

                var iterator = new DecomposeFeatureConverter(p.InputLayer.Layer as IAttributeTable, p.InputLayer.UseSelected, null, args);

                iterator.Run(a, null);

                // A spatial index is built only when requested and the output is a feature class.
                if (p.CreateSpatialIndex && p.OutputStorage.TableType == GxTableType.FeatureClass)
                    FeatureClassUtils.CreateSpatialIndex(dirty_out_fc);

                return dirty_out_fc;
            }
            throw new NotSupportedFault097();
        }
        /// <summary>
        /// For each position i with map[i] = k not -1, the result takes c[k]; other positions keep
        /// c[i]; e.g. c=[5,7,9] and map=[1,-1,0] give [7,7,5]. map must not be longer than c.
        /// </summary>
        void RemapFields(IFields a, IFields b, List<int> c)
        {
            IList<int> map = null;

            // map starts null and is filled through the ref argument.
            a.UpdateFieldMapping(b, p.OutputStorage.Workspace as ISQLSyntax, ref map);

            // Writes go to a copy so every read of c[k] still sees the original values.
            var input_field_map_0 = new List<int>(c);

            int count_0 = map.Count;

            for (int i = 0; i < count_0; ++i)
            {
                int k;

                k = map[i];

                if (k != -1)
                    input_field_map_0[i] = c[k];
            }

            // The list is refilled in place, so the same List object held by the output fields and
            // later by IdentityRequest sees the new indexes.
            c.Clear();
            c.AddRange(input_field_map_0);
        }
    }
}
