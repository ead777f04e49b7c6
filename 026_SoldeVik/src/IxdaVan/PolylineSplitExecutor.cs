/*
 * Splits the polylines of an input layer into a newly created feature class, after a license check
 * that must pass before any output is touched. Execute first checks host binding and the usage
 * type's validity window or remaining days, and throws on failure. It then deletes any feature
 * class with the same corrected name, clones the input fields, and can append an ID field. It
 * creates the output and converts interval and tolerance into layer units. A
 * PolylineSplitConverter then reads the input rows and writes the split parts, with the shared
 * field mapping list linking output fields to input field indexes.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

using ObriNo.Licensing.Core;

using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.SplitPolylines;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;

namespace IxdaVan
{
    internal sealed class PolylineSplitExecutor
    {
        /// <summary>
        /// Set once by the constructor and read by Execute through a local alias.
        /// </summary>
        private SplitPolylinesParameters _parameters;

        public PolylineSplitExecutor(SplitPolylinesParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// trackCancel may be null; the same value goes to both TrackCancelHelper and the
        /// converter's Run.
        /// </summary>
        public void Execute(ITrackCancel trackCancel = null)
        {
            var p = _parameters;

            var lic = License.TimeLimitedLicense.Lic;

            // When the license is host bound, a missing host ID or one differing from
            // MachineIdentity.MachineCode aborts the run.
            if (lic.NeedHostID)
            {
                int? hostId = lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                {
                    throw new OutOfMemoryFault155();
                }
            }

            // Perpetual and Trial are checked against a computed date window, Subscription against
            // remaining days, and None or any other value throws.
            switch (lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    // A missing protection date becomes 1 Jan of year 1, the same date as
                    // DateTime.MinValue, so it does not move the window start.
                    DateTime protectionDate = lic.ProtectionData.ProtectionDate.HasValue
                        ? lic.ProtectionData.ProtectionDate.Value
                        : new DateTime(1, 1, 1);

                    // The window starts fully open, and each known date below can only move the
                    // start later or the end earlier, so the latest start and the earliest end
                    // win.
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;

                    if (validFrom < protectionDate)
                    {
                        validFrom = protectionDate;
                    }

                    if (lic.CreationDate.HasValue && validFrom < lic.CreationDate.Value)
                    {
                        validFrom = lic.CreationDate.Value;
                    }

                    if (lic.ActivationDate.HasValue)
                    {
                        if (validFrom < lic.ActivationDate.Value)
                        {
                            validFrom = lic.ActivationDate.Value;
                        }

                        if (lic.ActivationLimit.HasValue && lic.ActivationLimit.Value > 0)
                        {
                            // Example: activation at day D with ActivationLimit 30 caps the end at
                            // D plus 30 days, unless an earlier end is already set.
                            DateTime activationEnd = lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value);
                            if (validTo > activationEnd)
                            {
                                validTo = activationEnd;
                            }
                        }
                    }

                    // The expiration date only counts when UseExpirationDate is set.
                    if (lic.ExpirationDate.HasValue && lic.UseExpirationDate && validTo > lic.ExpirationDate.Value)
                    {
                        validTo = lic.ExpirationDate.Value;
                    }

                    if (lic.DayLimit.HasValue && lic.DayLimit.Value > 0)
                    {
                        // DayLimit counts from the protection date, not from activation.
                        DateTime dayLimitEnd = protectionDate.AddDays(lic.DayLimit.Value);
                        if (validTo > dayLimitEnd)
                        {
                            validTo = dayLimitEnd;
                        }
                    }

                    // The start is compared with now plus one day, so a start up to 24 hours ahead
                    // still passes; the end gets no grace. Example: validFrom tomorrow 10:00 and
                    // now today 12:00 give tomorrow 12:00 ≥ validFrom, which passes.
                    TimeSpan grace = new TimeSpan(1, 0, 0, 0);
                    // DateTime comparison uses ticks only and ignores DateTimeKind, so the license
                    // dates are compared as stored against this UTC value.
                    DateTime now = DateTime.Now.ToUniversalTime();

                    if (!(validFrom <= now + grace) || !(now <= validTo))
                    {
                        throw new OutOfMemoryFault156();
                    }

                    if (lic.UsageType == LicenseUsageType.None)
                    {
                        throw new NotSupportedFault157();
                    }
                    break;
                }
                case LicenseUsageType.Subscription:
                {
                    // A null DaysLeftByUsageType passes; only when known days have run out must
                    // ExtraDaysLeftByUsageType still be positive.
                    TimeSpan? daysLeft = lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        TimeSpan? extraDaysLeft = lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                        {
                            throw new InvalidCastException();
                        }
                    }
                    break;
                }
                case LicenseUsageType.None:
                    throw new Exception();
                default:
                    throw new GenericFault158();
            }

            // The helper is disposed when the block exits, including when the conversion throws.
            using (var result = new TrackCancelHelper(trackCancel))
            {
                result.Message = Resources.LocalizedText0411;

                var _inputFC = p.InputFeatureLayer.FeatureClass;

                // Falls back from the requested output reference to the feature class's reference,
                // then to the layer's.
                var _spatialReference =
                    p.OutputSpatialReference
                    ?? ((IGeoDataset)_inputFC).SpatialReference
                    ?? ((IGeoDataset)p.InputFeatureLayer).SpatialReference;

                var _workspace = p.OutputWorkspace;

                // The name is first corrected for the target workspace, and an existing feature
                // class under that name is then deleted, so a rerun replaces earlier output.
                var _name = DatasetUtils.CorrectDatasetName(_workspace, p.OutputFeatureClassName, true);
                if (DatasetUtils.NameExists(_workspace, esriDatasetType.esriDTFeatureClass, _name) == true)
                {
                    DatasetUtils.RemoveDatasetForcibly(_workspace, esriDatasetType.esriDTFeatureClass, _name);
                }

                // The detected table type controls both field cloning and field name correction
                // for this workspace.
                var _gxTableType = TableUtils.DetectGxTableType((IDataset)_workspace);

                var _fields = _inputFC.Fields;

                var _geometryType = _inputFC.ShapeType;

                // CloneFields fills this list, which stays index-aligned with the output fields
                // and is later handed to the converter.
                List<int> _fieldMapping = new List<int>();

                IFields _outputFields = _fields.CloneFields(
                    _gxTableType,
                    _geometryType,
                    _fieldMapping,
                    null);

                _outputFields.UpdateAliases(p.InputFeatureLayer as ILayerFields);

                if (p.AddIdField == true)
                {
                    var _idFld = FieldExtensionMethods.CreateIdField(p.IdFieldName);
                    ((IFieldsEdit)_outputFields).AddField(_idFld);
                    // The ID field is appended last and mapped to the input's OID field index, so
                    // it is filled from each source object ID.
                    _fieldMapping.Add(_fields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
                }

                // The mapping is reset after the optional ID field so that it covers the full
                // field list.
                _outputFields.ResetServiceFieldsMapping(_fieldMapping);

                DatasetUtils.CorrectFieldNames(((IDataset)_inputFC).Workspace, _workspace, _gxTableType, ref _outputFields);

                var _outputFC = FeatureClassUtils.CreateFeatureClass(p.OutputStorage,
                                                    _name,
                                                    _spatialReference,
                                                    _inputFC.FeatureType,
                                                    _geometryType,
                                                    _outputFields,
                                                    true);

                // The output's field names may differ from the cloned ones, so the mapping is
                // refreshed against the fields the created class actually has.
                _outputFields.UpdateFieldMappingEx(
                    _outputFC.Fields,
                    _workspace as ISQLSyntax,
                    _fieldMapping);

                double _interval;
                // !(x > 0) also catches NaN, so a zero, negative or NaN interval becomes 0;
                // otherwise it is converted into the input feature class's units.
                if (!(p.Interval > 0))
                {
                    _interval = 0;
                }
                else
                {
                    _interval = UnitConverter.ConvertUnits(
                                    p.Interval,
                                    p.IntervalUnits,
                                    (ISpatialReferenceInfo)((IGeoDataset)p.InputFeatureLayer.FeatureClass).SpatialReference);
                }

                double _pointTolerance;
                // The tolerance is converted only when it is positive and a split layer exists,
                // using that split layer's spatial reference; UseTolerance is passed on
                // separately.
                if (!(p.Tolerance > 0) || p.SplitLayer == null)
                {
                    _pointTolerance = 0;
                }
                else
                {
                    _pointTolerance = UnitConverter.ConvertUnits(
                                    p.Tolerance,
                                    p.ToleranceUnits,
                                    (ISpatialReferenceInfo)((IGeoDataset)p.SplitLayer.FeatureClass).SpatialReference);
                }

                // The converter reads the input layer, limited to its selection when
                // UseSelectedFeatures is true, and writes into the output class through the field
                // mapping.
                var _nextRowProgressor = new PolylineSplitConverter((IAttributeTable)p.InputFeatureLayer,
                                                                    p.UseSelectedFeatures,
                                                                    null)
                {
                    OutputFeatureClass = _outputFC,
                    FieldMapping = _fieldMapping,
                    SplitMethod = p.SplitMethod,
                    Interval = _interval,
                    SegCount = p.SegCount,
                    UseTolerance = p.UseTolerance,
                    PointTolerance = _pointTolerance,
                    SplitLayer = p.SplitLayer,
                    UseSplitLayerSelection = p.UseSplitLayerSelection,
                };

                _nextRowProgressor.Run(trackCancel, null);
            }
        }

        static IFields GetFieldClone(ITable sourceTable)
        {
            return sourceTable.GetUnqualifiedFields();
        }
    }
}
