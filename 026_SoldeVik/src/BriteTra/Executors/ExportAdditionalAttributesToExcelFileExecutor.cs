/*
 * Exports the rows of one or more geodatabase tables or feature classes to an Excel workbook,
 * writing one sheet row per point: the first field value, then the chosen X/Y/Z coordinates, then
 * the remaining attributes. ExecuteExport first checks the current license (host identity, usage
 * type and date window), validates parameters and deletes any existing output file. It can add
 * related tables to the sources, then prepares a cursor for each source and passes it to
 * WriteExcelWorkbook. WriteExcelWorkbook creates the workbook writer in a separate sandboxed
 * AppDomain and expands each feature into point rows, which WriteRow writes. The cursor is
 * released and the AppDomain unloaded in finally blocks, even when an error or cancellation stops
 * the export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using BriteTra.Resources;

namespace BriteTra.Executors
{
    public sealed class ExportAdditionalAttributesToExcelFileExecutor : ExportAttributesToExcelFileExecutor
    {
        /// <summary>
        /// When this is non-null and its SpatialReferenceImpl is nonzero, each feature's geometry
        /// copy is projected into it before coordinates are read.
        /// </summary>
        public ISpatialReference OutputSpatialReference { get; set; }

        /// <summary>
        /// The values become the coordinate column headers, in the dictionary's enumeration order,
        /// while WriteRow decides which coordinates to write only from the keys, always in X, Y, Z
        /// order.
        /// </summary>
        public IDictionary<CoordinateParameter, string> SelectedXYZ { get; set; }

        internal override void ExecuteExport(TrackCancelHelper a)
        {
            DateTime time;
            // When the license is bound to a machine, a missing host ID or one different from this
            // machine's code stops the export before any work is done.
            var hostID = TimeLimitedLicense.Lic.NeedHostID;
            if (hostID)
            {
                if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID != MachineIdentity.MachineCode)
                {
                    throw new HostIdMismatchException();
                }
            }

            // Trial and Perpetual licenses are checked against a computed date window,
            // Subscription against its remaining days, and None or any other value throws at once.
            var lu = TimeLimitedLicense.Lic.UsageType;
            switch (lu)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    {
                        // A missing protection date falls back to year 1, so it never narrows the
                        // window, and the day limit below is then counted from that date.
                        var fromDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                        // The window starts fully open and only narrows: its start moves to the
                        // latest of the protection, creation and activation dates, and its end
                        // moves to the earliest of activation plus the activation limit, the
                        // expiration date when it is in use, and fromDate plus the day limit.
                        var rangeFromDate = DateTime.MinValue;
                        var rangeToDate = DateTime.MaxValue;

                        if (rangeFromDate < fromDate)
                        {
                            rangeFromDate = fromDate;
                        }

                        if (TimeLimitedLicense.Lic.CreationDate != null && rangeFromDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            rangeFromDate = TimeLimitedLicense.Lic.CreationDate.Value;
                        }

                        if (TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (rangeFromDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                            {
                                rangeFromDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                            }

                            // A zero or negative activation limit is ignored; with an activation
                            // date D and a limit of 30, the window ends at D plus 30 days.
                            if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0 &&
                                rangeToDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                            {
                                rangeToDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }

                        if (TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate == true && rangeToDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                        {
                            rangeToDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }

                        if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0 && rangeToDate > fromDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                        {
                            rangeToDate = fromDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                        }

                        // The start may lie up to one day after the current UTC time and still
                        // pass, while any time after the end throws.
                        var now = TimeSpan.FromDays(1);
                        time = DateTime.Now.ToUniversalTime();
                        if (rangeFromDate > time + now 
                            || time > rangeToDate)
                        {
                            throw new ActivationExpiredException();
                        }
                        else if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                        {
                            throw new UsageTypeException();
                        }
                    }
                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // This throws only when the days left are known and used up and the extra days
                    // are absent or also used up; an unknown days-left value lets the export run.
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null && TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0 &&
                            (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))
                    {
                        throw new SubscriptionExpiredException2();
                    }

                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new MemberAccessException();

                default:
                    throw new UnknownLicenseTypeException();
            }
            
            
            a.Message = BriteTra.Resources.Resource.Executor_ValidatingParameters;
            ValidateParameters();

            // With only a single DataSource set, it is wrapped in a one-element array so the loops
            // below handle both cases the same way.
            if (DataSources == null)
            {
                DataSources = new[] { DataSource };
            }

            CheckForCancellation(a);

            // Deleting the existing file first makes the workbook start fresh; an empty FileName
            // skips both this and the workbook writing below.
            if (!string.IsNullOrEmpty(FileName))
            {
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
                    
                }
            }

            // Each source is followed by its related tables; if reading related tables fails, the
            // error is logged and the source itself is still exported.
            if (ExportRelatedTables)
            {
                var dss = new List<ExportAttributesDataSource>();
                foreach (var ds in DataSources.ToList())
                {
                    dss.Add(ds);
                    try
                    {
                        dss.AddRange(GetRelatedTables(ds.Table).Select(x => new ExportAttributesDataSource(x)));
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, StringLookup.Decrypt("K5115", 60541));
                    }
                }

                DataSources = dss;
            }

            foreach (var ds in DataSources)
            {
                // PrepareDataSource and WriteExcelWorkbook read the DataSource property, so the
                // current source must be assigned before they are called.
                DataSource = ds;
                a.Message = BriteTra.Resources.Resource.PrepareSourceData;
                ICursor cursor;
                int count;
                PrepareDataSource(out cursor, out count);
                try
                {
                    CheckForCancellation(a);
                    // Progress is reported as a percentage from 0 to 100.
                    a.MinRange = 0;
                    a.MaxRange = 100;
                    a.StepValue = 1;
                    if (!string.IsNullOrEmpty(FileName))
                    {
                        WriteExcelWorkbook(a, cursor, count);
                    }

                    a.Position = 100;
                }
                finally
                {
                    // The COM cursor is released even when writing throws or is cancelled.
                    if (cursor != null)
                    {
                        Marshal.ReleaseComObject(cursor);
                    }
                }
            }
        }


        internal void WriteExcelWorkbook(TrackCancelHelper a, ICursor cursor, int c)
        {
            // An .xlsx sheet holds at most 1,048,576 rows and 16,384 columns; one row is kept for
            // the header. total only drives the progress messages.
            const int maxRows = 1048575;
            const int maxFields = 1 << 14;
            var total = Math.Min(maxRows, c);
            var fields = GetSupportedFields(DataSource);
            var fcount = Math.Min(maxFields, fields.Count);
            a.Message = string.Format(BriteTra.Resources.Resource.ExportAttributesExecutor_Message, 0, total);

            // The writer runs in a new AppDomain with the standard sandbox permissions for the
            // MyComputer zone. The resolve handler returns this assembly for any failed lookup in
            // the current domain, so the proxy returned by CreateInstanceFromAndUnwrap can be cast
            // to OpenXmlHelper.
            var assemblyPath = Assembly.GetExecutingAssembly().CodeBase;
            var evidence = new Evidence();
            evidence.AddHostEvidence(new Zone(SecurityZone.MyComputer));
            var permissions = SecurityManager.GetStandardSandbox(evidence);
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            var domain = AppDomain.CreateDomain(string.Format(StringLookup.Decrypt("", 61254), StringLookup.Decrypt("", 58550)), evidence, setup, permissions, null);
            ResolveEventHandler resolveHandler = (sender, args) => Assembly.LoadFrom(assemblyPath);
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
                // The using block disposes the writer before the finally block unloads its domain.
                using (var xlsxFile = (OpenXmlHelper)domain.CreateInstanceFromAndUnwrap(
                    assemblyPath,
                    typeof(OpenXmlHelper).FullName,
                    true,
                    BindingFlags.Default,
                    null,
                    new object[] { FileName, BriteTra.Resources.Resource.ExportAttributesToExcelFileExecutor_ExcelWorkbookSheetName },
                    null,
                    null))
                {
                    var fieldAliases = ExportFieldAliases;

                    // Column 1 has a fixed header, the coordinate headers fill columns 2 onward,
                    // and the field headers follow them.
                    xlsxFile.SetCellValue(1, 1, StringLookup.Decrypt("", 59030), true);

                    var newVarName = SelectedXYZ.Select(s => s.Value).ToArray();
                    for (var k = 0; k < newVarName.Length; k++)
                    {
                        xlsxFile.SetCellValue(1, 1 + k + 1, newVarName[k], true);
                    }


                    // Field 0 gets no header of its own, because column 1 already has one; field i
                    // goes to column 1 + i + the number of coordinates, so with two coordinates
                    // field 1 lands in column 4, matching where WriteRow puts values[1].
                    for (var i = 1; i < fcount; i++)
                    {
                        var fieldName = fieldAliases ? fields[i].Alias : fields[i].Field.Name;
                        xlsxFile.SetCellValue(1, 1 + i + newVarName.Length, fieldName, true);
                    }
                    if (cursor != null)
                    {
                        var mgr = new ValueManager(DomainAndSubtypeDescriptions, DataSource.Table.AttributeTable as ISubtypes, fields);
                        // One value buffer of fcount entries is reused for every row that is
                        // written.
                        var values = new object[fcount];
                        var time = DateTime.UtcNow;
                        var i1 = 0;
                        var rowIndex = 0;
                        while (cursor.NextRow() is IRow r1)
                        {
                            // rowIndex counts sheet rows written, including one per vertex, so the
                            // export stops before the sheet's row limit even when a single feature
                            // expands into many rows.
                            if (rowIndex >= 1048572)
                            {
                                break;
                            }

                            CheckForCancellation(a);
                            var f = r1 as IFeature;
                            // ShapeCopy keeps projection from changing the stored feature. Rows
                            // that are not features, or have empty shapes, produce no data rows at
                            // all.
                            var g = r1 is IFeature ? f.ShapeCopy : null;
                            if (g is object && !g.IsEmpty)
                            {
                                if (OutputSpatialReference != null && OutputSpatialReference.SpatialReferenceImpl != 0)
                                {
                                    g.Project(OutputSpatialReference);
                                }

                                // A projection that leaves the geometry empty aborts the whole
                                // export instead of writing wrong coordinates.
                                if (g is null || g.IsEmpty)
                                {
                                    throw new Exception(BriteTra.Resources.Resource.ExportAttributesExecutor_ProjectionError);
                                }

                                // This is null when the geometry, after any projection, is not in
                                // a geographic system, and WriteRow then writes the raw numbers.
                                var geographicCoordinateSystem = g.SpatialReference as IGeographicCoordinateSystem;
                                if (g.GeometryType == esriGeometryType.esriGeometryPoint)
                                {
                                    WriteRow(mgr, values, r1, geographicCoordinateSystem, g as IPoint, xlsxFile, ref rowIndex);
                                }
                                else
                                {
                                    // Non-point geometries give one row per vertex of the chosen
                                    // PointType; a null result skips the feature, which is also
                                    // left out of the progress count.
                                    var points = BuildPointVertices(g, new[] { PointType });
                                    if (points != null)
                                    {
                                        IPoint point;
                                        // The loop ends only when Next returns no point.
                                        do
                                        {
                                            CheckForCancellation(a);
                                            int pointId, end;
                                            points.Next(out point, out pointId, out end);
                                            if (point == null)
                                            {
                                                break;
                                            }
                                            WriteRow(mgr, values, r1, geographicCoordinateSystem, point, xlsxFile,
                                                ref rowIndex);
                                        } while (points != null);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }

                                // i1 counts features, not sheet rows, and progress is updated at
                                // most every 100 ms; 250 features out of 1000 gives position 25.
                                i1++;
                                if ((DateTime.UtcNow - time).TotalMilliseconds > 100.0)
                                {
                                    time = DateTime.UtcNow;
                                    a.Message = string.Format(BriteTra.Resources.Resource.ExportAttributesExecutor_Message, i1, total);
                                    a.Position = 100 * i1 / total;
                                }
                            }
                        }

                        a.Message = string.Format(BriteTra.Resources.Resource.ExportAttributesExecutor_Message, i1, total);
                    }

                    a.Position = 100;
                    xlsxFile.Save();
                }
            }
            finally
            {
                // Both steps run even on failure, so the resolve handler does not stay attached
                // and the sandbox domain does not stay loaded.
                AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
                if (domain != null)
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        private void WriteRow(ExportAttributesToFileExecutor.ValueManager mgr, object[] values, IRow r, IGeographicCoordinateSystem geographicCoordinateSystem, IPoint point, ExportAttributesToExcelFileExecutor.OpenXmlHelper xlsxFile, ref int i)
        {
            // The row's attribute values are placed in the shared buffer before the coordinates
            // are added.
            mgr.FillWithValues(values, r, true,  out _);
            IAngularUnit angularUnit = null;
            // Angle formatting applies only when an angular mode is chosen, a point is present and
            // the geometry is geographic. The coordinate is first converted to radians, so 45
            // degrees becomes about 0.785 before FormatCoordinate; the boolean tells it whether
            // the value is X or Y.
            var calK = (AngularUnitsMode != default(XyConvertMode)
                        && point != null
                        && geographicCoordinateSystem != null);
            if (calK)
            {
                angularUnit = geographicCoordinateSystem.CoordinateUnit;
            }

            var XV = calK ? FormatCoordinate(point.X * angularUnit.RadiansPerUnit, true) : point.X.ToString();

            var YV = calK ? FormatCoordinate(point.Y * angularUnit.RadiansPerUnit, false) : point.Y.ToString();

            // Z is always written as a plain number, whatever the angular mode.
            var zV = point.Z.ToString();

            var dataValues = new List<string>();
            if (SelectedXYZ.ContainsKey(CoordinateParameter.X))
            {
                dataValues.Add(XV);
            }

            if (SelectedXYZ.ContainsKey(CoordinateParameter.Y))
            {
                dataValues.Add(YV);
            }

            if (SelectedXYZ.ContainsKey(CoordinateParameter.Z))
            {
                dataValues.Add(zV);
            }

            var variable = dataValues.ToArray();

            // Sheet row i + 2 is used because row 1 holds the headers and the counter starts at 0.
            xlsxFile.SetCellValue(i + 2, 1, values[0], false);
            for (var j = 0; j < variable.Length; j++)
            {
                xlsxFile.SetCellValue(i + 2, 1 + j + 1, variable[j], false);
            }

            for (var j = 1; j < values.Length; j++)
            {
                xlsxFile.SetCellValue(i + 2, 1 + j + variable.Length, values[j], false);
            }
            // The caller's counter goes up through ref, so the next vertex or feature goes on the
            // next sheet row.
            i++;
        }
    }
}
