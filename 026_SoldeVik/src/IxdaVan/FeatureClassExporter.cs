/*
 * Exports a source feature layer to a new point feature class in a target workspace, after it
 * first checks the licence. The caller sets the public properties and then calls
 * ExportFeatureClass, which validates those inputs. It then deletes any class that already has the
 * output name, clones the source fields into a point schema and maps output fields back to source
 * fields. A CentroidOperator writes the features, using the group and centroid field indexes
 * together with the chosen centroid location.
 */
using SoldeVik;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ObriNo.Licensing.Core;
using AL = SoldeVik.Utils.AL;
using TimeLimitedLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense;
using Diag = System.Diagnostics;

namespace IxdaVan
{
    internal sealed class FeatureClassExporter
    {
        private string outputName;
        private ESRI.ArcGIS.Carto.IFeatureLayer sourceLayer;
        private bool copyAttributes;
        private object targetWorkspace;
        private bool excludeShape;
        /// <summary>
        /// Source field indexes that are passed to the converter as grouping fields; this list must
        /// be set before export, because a null list makes the Concat in ExportFeatureClass throw.
        /// </summary>
        private List<int> groupFieldIndexes;
        /// <summary>
        /// Source field index for centroid grouping; any negative value is dropped from the cloned
        /// group fields.
        /// </summary>
        private int centroidFieldIndex;
        private CentroidLocation centroidLocation;

        public ESRI.ArcGIS.Carto.IFeatureLayer SourceLayer
        {
            get
            {
                return sourceLayer;
            }
            set
            {
                sourceLayer = value;
            }
        }

        public bool CopyAttributes
        {
            get
            {
                return copyAttributes;
            }
            set
            {
                copyAttributes = value;
            }
        }

        public object TargetWorkspace
        {
            get
            {
                return targetWorkspace;
            }
            set
            {
                targetWorkspace = value;
            }
        }

        /// <summary>
        /// The setter trims the value, so " Roads " is stored as "Roads", and a null value stays
        /// null.
        /// </summary>
        public string OutputName
        {
            get
            {
                return outputName;
            }
            set
            {
                outputName = (value != null) ? value.Trim() : null;
            }
        }

        public bool ExcludeShape
        {
            get
            {
                return excludeShape;
            }
            set
            {
                excludeShape = value;
            }
        }

        public List<int> GroupFieldIndexes
        {
            get
            {
                return groupFieldIndexes;
            }
            set
            {
                groupFieldIndexes = value;
            }
        }

        public int CentroidFieldIndex
        {
            get
            {
                return centroidFieldIndex;
            }
            set
            {
                centroidFieldIndex = value;
            }
        }

        public CentroidLocation CentroidLocation
        {
            get
            {
                return centroidLocation;
            }
            set
            {
                centroidLocation = value;
            }
        }

        /// <summary>
        /// Resolves the real workspace behind TargetWorkspace, which may be an IWorkspace or an
        /// IFeatureDataset. For a dataset it returns the dataset's workspace, and for any other
        /// object it returns null, which ExportFeatureClass rejects.
        /// </summary>
        private IWorkspace Workspace
        {
            get
            {
                IWorkspace a = TargetWorkspace as IWorkspace;

                if (a == null)
                {
                    IFeatureDataset b = TargetWorkspace as IFeatureDataset;

                    if (b != null)
                    {
                        a = b.Workspace;
                    }
                }

                return a;
            }
        }


        /// <summary>
        /// Runs the licence checks, validates the inputs, builds the output schema and field
        /// mapping, and then hands off to the centroid converter, which receives trackCancel for
        /// progress and cancellation. It returns the created feature class, and any existing class
        /// with the same corrected name is removed first.
        /// </summary>
        public ESRI.ArcGIS.Geodatabase.IFeatureClass ExportFeatureClass(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
        {
            // When the licence is bound to a host, a missing HostID or one that differs from this
            // machine's code stops the export.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? host_id = TimeLimitedLicense.Lic.HostID;
                if (!host_id.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new InvalidOpFault138();
                }
            }
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // A missing protection date falls back to year 1, so it never narrows the
                    // lower bound.
                    DateTime min_date_value = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);

                    DateTime protection_start_date;
                    DateTime creation_or_activation_date;
                    DateTime max_date_value;


                    // The lower bound becomes the latest of the protection, creation and
                    // activation dates. The upper bound becomes the earliest of activation plus
                    // ActivationLimit days, the expiration date and protection start plus DayLimit
                    // days. A limit of zero or less, an unset date or UseExpirationDate being
                    // false leaves its bound out.
                    protection_start_date = min_date_value;
                    creation_or_activation_date = DateTime.MinValue;
                    max_date_value = DateTime.MaxValue;
                    if (creation_or_activation_date < protection_start_date)
                        creation_or_activation_date = protection_start_date;
                    if (TimeLimitedLicense.Lic.CreationDate.HasValue && creation_or_activation_date < TimeLimitedLicense.Lic.CreationDate.Value)
                        creation_or_activation_date = TimeLimitedLicense.Lic.CreationDate.Value;
                    if (TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (creation_or_activation_date < TimeLimitedLicense.Lic.ActivationDate.Value)
                            creation_or_activation_date = TimeLimitedLicense.Lic.ActivationDate.Value;
                        if (TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                        {
                            if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // Example: if activation is at day 0 with ActivationLimit 30, and
                                // protection starts at day -10 with DayLimit 60, the two
                                // candidates are day 30 and day 50, so the upper bound is day 30.
                                if (max_date_value > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    max_date_value = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }
                    if (TimeLimitedLicense.Lic.ExpirationDate.HasValue)
                    {
                        if (TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (max_date_value > TimeLimitedLicense.Lic.ExpirationDate.Value)
                                max_date_value = TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                    if (TimeLimitedLicense.Lic.DayLimit.HasValue)
                    {
                        if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (max_date_value > protection_start_date.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                                max_date_value = protection_start_date.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }
                    // One day of tolerance is allowed on the lower bound only, so a start date up
                    // to 24 hours later than the current UTC time still passes, while the upper
                    // bound is strict.
                    var one_day_range = new TimeSpan(1, 0, 0, 0);

                    DateTime today_date_utc;
                    DateTime today_date_local;


                    today_date_local = DateTime.Now;
                    today_date_utc = today_date_local.ToUniversalTime();
                    if (!(creation_or_activation_date <= today_date_utc + one_day_range) || !(today_date_utc <= max_date_value))
                        throw new GenericFault139();
                    if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new SystemException();
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription fails only when DaysLeft is set and has run out and no
                    // positive ExtraDays remain; if DaysLeft is unset, the check passes.
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue && TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                    {
                        if (!TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            throw new NullRefFault140();
                        }
                    }

                    break;
                case LicenseUsageType.None:
                    throw new Exception();
                default:
                    throw new SysFault141();
            }

            // Input validation runs only after the licence passes. The source layer must exist and
            // pass the layer check, and the target must resolve to a workspace.
            if (SourceLayer == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 61089));
            if (!AL.LayerChecker.IsFeatureLayerValid(SourceLayer, true))
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 61089));
            if (TargetWorkspace == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 63314));
            if (this.Workspace == null)
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 63625));

            IWorkspace ws = this.Workspace;
            IFeatureWorkspace fws = (IFeatureWorkspace)ws;
            // The name is corrected for the target workspace before the existence check, so the
            // test and the deletion use the same final name.
            string output_dataset_name = AL.DatasetUtils.CorrectDatasetName(ws, OutputName, true);

            // If a feature class with that name already exists it is removed forcibly, which means
            // the export overwrites it.
            if (AL.DatasetUtils.NameExists(ws, esriDatasetType.esriDTFeatureClass, output_dataset_name))
                AL.DatasetUtils.RemoveDatasetForcibly(ws, esriDatasetType.esriDTFeatureClass, output_dataset_name);

            IFeatureClass input_features_class = SourceLayer.FeatureClass;
            IFields output_fields;
            AL.GxTableType gx_table_type;
            esriGeometryType output_geom_type;
            ISpatialReference output_spatial_ref;
            IFeatureClass output_features_class;
            List<int> index_mapping;
            IList<int> new_index_mapping;
            QueryFilterClass query_filter;
            GroupConverterData conversion_data;
            int field_idx;

            // Merges the group fields with the centroid field, drops negative indexes and removes
            // duplicates. Example: [2, 5] with centroid 5 gives [2, 5], and with centroid -1 it
            // also gives [2, 5].
            int[] group_field_indexes = GroupFieldIndexes.Concat(new int[] { this.CentroidFieldIndex }).Where(x => x > -1).Distinct().ToArray();

            gx_table_type = AL.TableUtils.DetectGxTableType((IDataset)ws);

            // The output geometry is always a point, whatever the source geometry type is.
            output_geom_type = esriGeometryType.esriGeometryPoint;

            IFields input_features_fields = input_features_class.Fields;

            // This list is handed to CloneFields, and the field mapping below looks up its entries
            // by output position.
            IList<int> undesired_field_indexes = new List<int>();

            output_fields =
                AL.FieldExtensionMethods.CloneFields(
                    input_features_fields, gx_table_type, output_geom_type, undesired_field_indexes, (bool?)null, group_field_indexes);

            // Aliases are copied from the layer's field settings, so the output shows the names
            // the layer displays.
            AL.FieldExtensionMethods.UpdateAliases(output_fields, SourceLayer as ILayerFields);

            output_spatial_ref = ((IGeoDataset)input_features_class).SpatialReference;

            // The fields are corrected for the target workspace before the class is created, so
            // the created class may differ from output_fields, and the mapping is rebuilt against
            // its real Fields.
            AL.DatasetUtils.CorrectFields(ws, ref output_fields);

            output_features_class =
                AL.FeatureClassUtils.CreateFeatureClass(TargetWorkspace, output_dataset_name, output_spatial_ref, esriFeatureType.esriFTSimple,
                                                        esriGeometryType.esriGeometryPoint, output_fields, true);

            new_index_mapping = new List<int>();

            // This fills new_index_mapping with one entry per created field, pointing to its
            // position in output_fields, or -1 when there is no match.
            AL.FieldExtensionMethods.UpdateFieldMapping(output_fields, output_features_class.Fields, fws as ISQLSyntax, ref new_index_mapping);

            // Each non-negative entry is translated through undesired_field_indexes into a source
            // field index, and -1 entries stay -1, meaning no value is copied.
            index_mapping = new_index_mapping.Select(i => (i > -1) ? undesired_field_indexes[i] : -1).ToList();

            // The OID and geometry positions are cleared without a -1 check, so the created class
            // must contain both fields. The GlobalID, blob and XML positions below are cleared
            // only when found, which keeps system-managed and unsupported values from being
            // copied.
            index_mapping[AL.FieldExtensionMethods.FindFieldByType(output_features_class.Fields, esriFieldType.esriFieldTypeOID, 0)] = -1;
            index_mapping[AL.FieldExtensionMethods.FindFieldByType(output_features_class.Fields, esriFieldType.esriFieldTypeGeometry, 0)] = -1;

            field_idx = AL.FieldExtensionMethods.FindFieldByType(output_features_class.Fields, esriFieldType.esriFieldTypeGlobalID, 0);
            if (field_idx > -1)
                index_mapping[field_idx] = -1;

            field_idx = AL.FieldExtensionMethods.FindFieldByType(output_features_class.Fields, esriFieldType.esriFieldTypeBlob, 0);
            if (field_idx > -1)
                index_mapping[field_idx] = -1;

            field_idx = AL.FieldExtensionMethods.FindFieldByType(output_features_class.Fields, esriFieldType.esriFieldTypeXML, 0);
            if (field_idx > -1)
                index_mapping[field_idx] = -1;

            var geom_field_name = input_features_class.ShapeFieldName;

            // Geometries are read in the source class's spatial reference, while the converter
            // receives the created class's reference as its output spatial reference.
            query_filter = new QueryFilterClass();
            query_filter.set_OutputSpatialReference(geom_field_name, output_spatial_ref);

            conversion_data = new GroupConverterData()
                                {
                                    FieldMapping = index_mapping,
                                    GroupFieldIndexes = this.GroupFieldIndexes,
                                    OutputSpatialReference = ((IGeoDataset)output_features_class).SpatialReference
                                };

            // The converter reads from the layer's attribute table, copies attributes only when
            // CopyAttributes is true and writes into the new class, which is also set as its
            // output table on the next line.
            var conv = new CentroidOperator(SourceLayer as IAttributeTable, this.CopyAttributes, query_filter, output_features_class, conversion_data);

            ((AttributeTableOutput)conv).OutputTable = (ITable)output_features_class;
            conv.GroupFieldIndex = CentroidFieldIndex;
            conv.CentroidLocationMode = CentroidLocation;

            // The run is synchronous, so the spatial index step below sees the finished output.
            conv.Run(trackCancel, null);

            // A spatial index is built only when ExcludeShape is set and the output is a shapefile
            // dataset.
            if (this.ExcludeShape && AL.TableUtils.IsShapefileDataset((IDataset)output_features_class))
            {
                AL.FeatureClassUtils.CreateSpatialIndex(output_features_class);
            }

            return output_features_class;
        }
    }
}
