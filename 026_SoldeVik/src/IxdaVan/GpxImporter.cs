/*
 * Imports the feature classes of a GPX file into an output geodatabase or shapefile workspace,
 * making one output feature class for each requested geometry type. ImportGpx first enforces the
 * time-limited license and then resolves the output storage. For each entry of the geometry-type
 * mapping it opens the GPX input class, replaces any output class of the same name, builds the
 * field schema and queues a GpxTimeZoneTableOperation. All queued jobs are counted first, so their
 * summed count can be set as every job's progress total, and only then are rows copied. While
 * copying, GpxTimeZoneRowOperator projects shapes when asked to and converts DateTime attributes
 * from UTC to the configured time zone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.GPX;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.ImportFromGpx;
using SoldeVik.IxdaVan.Utilities;
using esriGeometryType = ESRI.ArcGIS.Geometry.esriGeometryType;
using ISpatialReference = ESRI.ArcGIS.Geometry.ISpatialReference;
using License = SoldeVik.Common.Licensing.License;

namespace IxdaVan
{
    /// <summary>
    /// Holds one parameters object and runs the whole import from it; it keeps no other state
    /// between calls.
    /// </summary>
    internal class GpxImporter
    {
        /// <summary>
        /// Holds a reference to the caller's parameters and is read on every ImportGpx call, so
        /// edits made to that object after construction affect the next import.
        /// </summary>
        private readonly ImportFromGpxParameters _communication;
        public GpxImporter(ImportFromGpxParameters communication)
        {
            const string des = "铊";
            // A null parameters object is rejected here so that ImportGpx can read its properties
            // without checks; the exception uses the constant des as its parameter name.
            if (communication == null)
            {
                throw new ArgumentNullException(des);
            }
            _communication = communication;
        }

        public FeatureClassGroup ImportGpx(TrackCancelHelper cancelHelper)
        {
            //производим проверку лицензии
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                // When the license is bound to a host, a missing HostID or one that differs from
                // this machine's code stops the import before any data is touched.
                if (License.TimeLimitedLicense.Lic.HostID == null ||
                    License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new NullRefFault100();
                }
            }

            DateTime latest;
            DateTime earliest;
            DateTime now;
            DateTime utcNow;
            TimeSpan tolerance;

            // Only Subscription, Perpetual and Trial get past this chain; None and any other usage
            // type end in an exception.
            if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Subscription)
            {
                // A subscription is refused only when DaysLeftByUsageType is known and used up and
                // no extra days remain; a null DaysLeftByUsageType lets it pass.
                if (
                    License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                    ((License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0) &&
                     (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                      (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))))
                {
                    throw new InvalidOpFault102();
                }
            }

            else if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Perpetual ||
                     License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Trial)
            {
                // latest becomes the largest of the protection, creation and activation dates, and
                // now becomes the earliest end of use; a missing protection date counts as default
                // DateTime, which sets no lower bound.
                earliest = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime();
                latest = DateTime.MinValue;
                // now starts at DateTime.MaxValue and is only ever lowered by the limits below, so
                // with no limit set the usage period has no end.
                now = DateTime.MaxValue;

                if (latest < earliest)
                {
                    latest = earliest;
                }

                if (License.TimeLimitedLicense.Lic.CreationDate != null)
                {
                    if (latest < License.TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        latest = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                }
                if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                {
                    if (latest < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                    {
                        latest = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                    }
                    if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
                    {
                        if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                        {
                            // Example: with an ActivationLimit of 30 the usable period ends 30
                            // days after ActivationDate; a zero or negative limit adds no bound.
                            if (now >
                                License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                    License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                            {
                                now =
                                    License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }
                }
                if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                {
                    // ExpirationDate counts only when UseExpirationDate is set.
                    if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                    {
                        if (now > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                        {
                            now = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                }
                if (License.TimeLimitedLicense.Lic.DayLimit != null)
                {
                    if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                    {
                        // DayLimit is counted from earliest, the protection date, not from
                        // activation.
                        if (now > earliest.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                        {
                            now = earliest.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }
                }

                // The clock may be up to 24 hours behind latest: if latest is 10 hours after the
                // current UTC time the check passes, and at 30 hours it throws. No such tolerance
                // applies to the end bound now.
                tolerance = new TimeSpan(24, 0, 0);
                utcNow = DateTime.Now.ToUniversalTime();

                if (latest > utcNow + tolerance || utcNow > now)
                {
                    throw new SystemException();
                }

                if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                {
                    throw new NotImplFault101();
                }
            }

            else if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
            {
                throw new GenericFault103();
            }

            else
            {
                throw new InvalidCastException();
            }

            // Stays null when no helper is given and is passed on as null to both counting and
            // copying.
            var trackCancel = (cancelHelper == null) ? null : cancelHelper.TrackCancel;

            try
            {
                // Set to the storage itself, or to its workspace when the storage is a feature
                // dataset; it is used for the name check, the deletion and the SQL syntax of the
                // output fields.
                IWorkspace outputWorkspace;
                {
                    string gpxFilename = _communication.InputFile;
                    // имя gpx-датасета
                    string gpxDatasetName = Path.GetFileNameWithoutExtension(gpxFilename);

                    // выходное хранилище, которое может быть как базой данных, созданной до
                    // выполнения операций, так и конечным датасетом в хранилище
                    object outputStorage = _communication.OutputStorage ??
                                            BuildOutputWorkspace(_communication.OutputStoragePath);
                    // рабочее пространство, в котором размещены выходные классы объектов
                    outputWorkspace = (outputStorage as IWorkspace) ??
                                      ((outputStorage as IFeatureDataset)?.Workspace);

                    // Each entry yields one output class: the key selects the GPX input class and
                    // the value names the output.
                    IDictionary<GPXGeometryTypes, string> fcMapping = _communication.OutputFeatureClasses;

                    // Input is read through the GPX plug-in data source, with the GPX file's
                    // directory as the workspace and its file name as the feature dataset.
                    IWorkspaceName workspaceName = new WorkspaceNameClass
                    {
                        WorkspaceFactoryProgID = GpxPluginDatasourceUtilities.WorkspaceFactoryProgID,
                        PathName = Path.GetDirectoryName(gpxFilename)
                    };
                    IDatasetName datasetName = new FeatureDatasetNameClass
                    {
                        WorkspaceName = workspaceName,
                        Name = Path.GetFileName(gpxFilename)
                    };

                    // Подготовка входных данных
                    List<GpxTimeZoneTableOperation> jobs = new List<GpxTimeZoneTableOperation>(5);
                    foreach (KeyValuePair<GPXGeometryTypes, string> pair in fcMapping)
                    {
                        GpxFeatureType gpxFeatureType = GpxTypeExtensions.ToFeatureType(pair.Key);

                        // Получение входного класса объектов
                        string fcName = string.Format("{0}_{1}",
                                                      gpxDatasetName, gpxFeatureType);
                        // Example: for trip.gpx the input class is opened as "trip_" plus the
                        // feature type name, inside dataset "trip.gpx".
                        IFeatureClass inputFC = NameUtils.Open<IFeatureClass>(
                            new FeatureClassNameClass
                            {
                                WorkspaceName = workspaceName,
                                FeatureDatasetName = datasetName,
                                Name = fcName
                            });

                        string outputName = pair.Value;
                        // Если выходной класс объектов уже есть в рабочем пространстве,
                        // то нужно сперва удалить его
                        if (DatasetUtils.NameExists(outputWorkspace,
                                                    esriDatasetType.esriDTFeatureClass, outputName))
                            DatasetUtils.RemoveDatasetForcibly(outputWorkspace,
                                                               esriDatasetType.esriDTFeatureClass, outputName);

                        IFields inputFields = inputFC.Fields;

                        // поля с атрибутами, которые нужно скопировать из gpx-класса объектов
                        var attrMapping = new Dictionary<string, string>();
                        // Returns the input field positions to export and fills attrMapping with
                        // renames that UpdateOutputFieldNames applies later; the selection is
                        // given AttributeMapping and KeepAdditionalAttributes.
                        int[] indices = GpxFieldIndexMapper.GetExportFieldIndexes(inputFields, gpxFeatureType,
                                                                                _communication.AttributeMapping,
                                                                                _communication.
                                                                                    KeepAdditionalAttributes,
                                                                                attrMapping);

                        // определение типа выходного хранилища для конфигурирования
                        // полей в таблице результатов
                        GxTableType tableType =
                            TableUtils.DetectGxTableType((IDataset)outputStorage);
                        // тип геометрии результирующего класса объектов должен совпадать с входным
                        esriGeometryType outputShapeType = inputFC.ShapeType;
                        // определение, должны ли получившемуся классу объектов присутствовать Z-значения
                        bool hasZ = FeatureClassUtils.GetHasZ(inputFC);
                        // создание структуры полей в выходном классе объектов
                        IList<int> outputIndices = new List<int>();
                        // CloneFields gets the empty outputIndices list, which then holds, for
                        // each output field, the input position that DoOperate reads from.
                        IFields outputFields = inputFields.CloneFields(tableType, outputShapeType, outputIndices, hasZ,
                                                                  indices);
                        // Renaming comes before CreateFeatureClass so that the created class
                        // already carries the mapped names.
                        UpdateOutputFieldNames(outputFields, attrMapping);

                        // создание результирующего класса объектов в рабочем пространстве
                        ISpatialReference outputSR = _communication.OutputSpatialReference ??
                                                     ((IGeoDataset)inputFC).SpatialReference;
                        // outputSR falls back to the input class's spatial reference when
                        // OutputSpatialReference is null.
                        IFeatureClass outputFC = FeatureClassUtils.CreateFeatureClass(
                            outputStorage,
                            outputName, outputSR,
                            esriFeatureType.esriFTSimple,
                            outputShapeType,
                            outputFields,
                            true);

                        // Realigns the index list to the field order of the class that was
                        // actually created, using the workspace's SQL syntax, before any row is
                        // copied.
                        UpdateOutputFieldMapping(outputFields, outputFC.Fields,
                                                 outputWorkspace as ISQLSyntax, ref outputIndices);

                        // Each job reads its rows through a feature layer over the GPX input
                        // class.
                        IFeatureLayer featureLayer = FeatureClassUtils.CreateFeatureLayer(inputFC, null, true);

                        // Each job carries its target class, index list and time zone; no rows are
                        // copied before Run.
                        jobs.Add(
                            new GpxTimeZoneTableOperation(featureLayer as IAttributeTable)
                                {
                                    SelectedIndices = outputIndices,
                                    FeatureClass = outputFC,
                                    TimeZone = _communication.TimeZone
                                });
                    }

                    // Execute2 runs for every job before any Run. The summed result becomes both
                    // the shared progress total and the count stored in the returned group.
                    int totalCount = jobs.Sum(a => a.Execute2(trackCancel));

                    // список выходных таблиц результатов операций
                    List<IFeatureClass> outputTables = new List<IFeatureClass>(
                        _communication.OutputFeatureClasses.Count);
                    foreach (GpxTimeZoneTableOperation ij in jobs)
                    {
                        // производим фактическое копирование значений в выходную таблицу результатов
                        ij.SetTotalSteps(totalCount);
                        // Performs the actual copy, with the progress total set just above.
                        ij.Run(trackCancel, null);
                        outputTables.Add(ij.FeatureClass);
                    }

                    return new FeatureClassGroup(totalCount, outputTables.ToArray());
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown with a bare throw, so the caller gets the
                // original exception and stack trace.
                Logger.Error(ex);

                throw;
            }
        }

        /// <summary>
        /// Picks the workspace type from the path's extension and opens or creates it; an extension
        /// matching none of the three known ones, or no extension, gives a shapefile workspace.
        /// </summary>
        private IWorkspace BuildOutputWorkspace(string workspacePath)
        {
            GxTableType type;

            string ext = Path.GetExtension(workspacePath);
            type = FileExtensions.Equals(ext, FileExtensions.ArgisGeoDatabaseFileExtension)
                            ? GxTableType.GeodatabaseFile
                            : FileExtensions.Equals(ext, FileExtensions.AccessGDBFileExtension)
                                ? GxTableType.AccessGdb
                                : FileExtensions.Equals(ext, FileExtensions.SQLServerGDBFileExtension)
                                    ? GxTableType.SdeDb
                                    : GxTableType.Shape;

            return ArcGisExtensions.OpenOrCreateWorkspace(type, workspacePath, null);
        }
        /// <summary>
        /// Mapping keys not found among outputFields are skipped; a found field gets the new value
        /// as both its name and its alias.
        /// </summary>
        static void UpdateOutputFieldNames(IFields outputFields, IDictionary<string, string> mappings)
        {
            foreach (KeyValuePair<string, string> attributeMapping in mappings)
            {
                int num = outputFields.FindField(attributeMapping.Key);
                if (num < 0)
                    continue;

                string renamedField = attributeMapping.Value;
                IFieldEdit fieldEdit = (IFieldEdit)outputFields.get_Field(num);
                fieldEdit.Name_2 = renamedField;
                fieldEdit.AliasName_2 = renamedField;
            }
        }
        /// <summary>
        /// After the general realignment, the positions of the created class's OID and geometry
        /// fields are set to -1 so DoOperate skips them: the store assigns the OID, and the shape
        /// is written separately through WriteShape.
        /// </summary>
        private static void UpdateOutputFieldMapping(IFields outputFields, IFields createdFields,
            ISQLSyntax sqlSyntax, ref IList<int> indicies)
        {
            FieldExtensionMethods.UpdateFieldMapping(outputFields, createdFields, sqlSyntax, ref indicies);
            indicies[createdFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0)] = -1;
            indicies[createdFields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0)] = -1;
        }
    }

    /// <summary>
    /// Table job that copies the rows of a GPX layer into FeatureClass, converting date values to
    /// TimeZone; its row operator does the per-row work.
    /// </summary>
    internal sealed class GpxTimeZoneTableOperation : SelectedFeatureCollector
    {
        private TimeZoneInfo _timeZone;
        public GpxTimeZoneTableOperation(IAttributeTable inputTable) : base(inputTable)
        {
        }
        public TimeZoneInfo TimeZone
        {
            get => _timeZone;
            set => _timeZone = value;
        }
        /// <summary>
        /// A new operator is made for each input cursor and reads TimeZone when it is made, so
        /// TimeZone must be set before Run.
        /// </summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new GpxTimeZoneRowOperator(this);
        }
        private sealed class GpxTimeZoneRowOperator : SelectedFeatureCollector.ProjectingOperator
        {
            private readonly TimeZoneInfo outputTimeZone;

            public GpxTimeZoneRowOperator(GpxTimeZoneTableOperation inputJob) : base(inputJob)
            {
                outputTimeZone = inputJob.TimeZone;
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                var inputFeature = row as IFeature;

                // Rows that are not features skip the shape step and get only their attributes.
                if (inputFeature != null)
                {
                    var outputGeometry = inputFeature.Shape;
                    // Project changes the feature's own shape object in place; a null shape is
                    // written as it is.
                    if (projectGeometry)
                    {
                        if (outputGeometry != null)
                        {
                            outputGeometry.Project(spatialReference);
                        }
                    }

                    WriteShape(outputGeometry);
                }


                // i is the output field position and outputIndices[i] is the input position; -1
                // marks fields that are not copied, such as OID and geometry.
                var count = outputIndices.Count;
                for (var i = 0; i < count; i++)
                {
                    int sourceIndex = outputIndices[i];
                    if (sourceIndex < 0)
                        continue;
                    object val = row.Value[sourceIndex];

                    object v;
                    // Every DateTime value is treated as UTC and converted to outputTimeZone, so
                    // 12:00 with a UTC+3 zone is written as 15:00. A null TimeZone makes
                    // ConvertTimeFromUtc throw ArgumentNullException at the first date value.
                    // Other values are copied unchanged.
                    if ((v = val) is DateTime )
                    {
                        var dtValue = (DateTime) v;

                        val = TimeZoneInfo.ConvertTimeFromUtc(dtValue, outputTimeZone);
                    }
                    SetRowValue(i, val);
                }

                Cursor.InsertRow(RowBuffer);
            }
        }
    }
}
