/*
 * Writes each feature of the data source to a CSV file as one line per exported point: an id
 * column, the selected X/Y/Z columns, then the remaining attribute columns. ExecuteExport checks
 * the licence, validates parameters, writes the header from field names or aliases, and then walks
 * the cursor. A point feature gives one line, and any other geometry gives one line per vertex
 * from BuildPointVertices; ExportSinglePointRecord writes every such line. SelectedXYZ must be set
 * before export, because both the header and every row read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;
using BriteTra.Resources;

namespace BriteTra.Executors
{
    public class ExportAdditionalAttributesToCsvFileExecutor : ExportAttributesToCsvFileExecutor
    {
        #region Properties

        private ISpatialReference outputSpatialReference;

        public override string DefaultFileExtension => ".csv";

        public ISpatialReference OutputSpatialReference 
        {
            get { return outputSpatialReference; }
            set { outputSpatialReference = value; }
        }

        /// <summary>
        /// The header uses this dictionary's values as column titles, while each row tests its keys
        /// to decide which of X, Y and Z to write.
        /// </summary>
        private IDictionary<CoordinateParameter, string> selectedXYZ;

        public IDictionary<CoordinateParameter, string> SelectedXYZ 
        {
            get { return selectedXYZ; }
            set { selectedXYZ = value; }
        }

        #endregion

        #region Method

        /// <summary>
        /// Converts the values array into string with ',' as separator.
        /// </summary>
        /// <param name="values">A new line header</param>
        /// <returns>String value of header</returns>
        public string JoinXYZValues(string[] values)
        {
            // Values are joined without quoting or escaping, so {"1.5","2","3"} gives "1.5,2,3"
            // and an empty array gives an empty string.
            var sb = new StringBuilder();
            for (var i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }

                sb.Append(values[i]);
            }

            return sb.ToString();
        }

        internal override void ExecuteExport(TrackCancelHelper trackCancel)
        {
            // The licence is checked before any file is touched. A host-bound licence must carry a
            // host id equal to this machine's code, or LicenseException is thrown.
            var lic = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;
            if (lic.NeedHostID)
            {
                var hostId = lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                    throw new LicenseException();
            }

            switch (lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // For perpetual and trial licences the start of the window is the latest of
                    // the protection, creation and activation dates. The end is the earliest of
                    // activation plus ActivationLimit, the expiration date when used, and
                    // protection date plus DayLimit. For example, activation day A with
                    // ActivationLimit 30 and no earlier limit gives an end of A plus 30 days.
                    var protectionDate = lic.ProtectionData.ProtectionDate.HasValue
                        ? lic.ProtectionData.ProtectionDate.Value
                        : new DateTime(1, 1, 1);
                    var validFrom = DateTime.MinValue;
                    var validTo = DateTime.MaxValue;
                    if (validFrom < protectionDate)
                        validFrom = protectionDate;
                    if (lic.CreationDate.HasValue && validFrom < lic.CreationDate.Value)
                        validFrom = lic.CreationDate.Value;
                    if (lic.ActivationDate.HasValue)
                    {
                        if (validFrom < lic.ActivationDate.Value)
                            validFrom = lic.ActivationDate.Value;
                        if (lic.ActivationLimit.HasValue && lic.ActivationLimit.Value > 0
                            && validTo > lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value))
                            validTo = lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value);
                    }
                    if (lic.ExpirationDate.HasValue && lic.UseExpirationDate && validTo > lic.ExpirationDate.Value)
                        validTo = lic.ExpirationDate.Value;
                    if (lic.DayLimit.HasValue && lic.DayLimit.Value > 0
                        && validTo > protectionDate.AddDays(lic.DayLimit.Value))
                        validTo = protectionDate.AddDays(lic.DayLimit.Value);

                    // The start may lie up to one day ahead of the current UTC time, but the end
                    // gets no such allowance.
                    var tolerance = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();
                    if (!(validFrom <= now + tolerance) || !(now <= validTo))
                        throw new OutOfMemoryException();
                    if (lic.UsageType == LicenseUsageType.None)
                        throw new UsageException();
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription is rejected only when its remaining time is known and not
                    // positive and there is no positive extra time; a null DaysLeft passes.
                    var daysLeft = lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        var extraDaysLeft = lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new MemberAccessException();
                    }
                    break;
                // Usage type None and any unlisted usage type both stop the export with an
                // exception.
                case LicenseUsageType.None:
                    throw new NotSupportedException();
                default:
                    throw new InvalidCastException();
            }

            // Parameters and the field list are resolved before a cursor exists, so a failure here
            // leaves nothing to release.
            trackCancel.Message = Resource.Executor_ValidatingParameters;
            ValidateParameters();
            trackCancel.Message = Resource.PrepareSourceData;
            var originalFieldList = GetSupportedFields(DataSource);
            CheckForCancellation(trackCancel);

            // Declared outside the try so that the finally block can release the COM cursor after
            // success, an exception or cancellation.
            ICursor iCursor = null;
            try
            {
                int count;
                PrepareDataSource(out iCursor, out count);

                CheckForCancellation(trackCancel);

                // Progress runs from 0 to 100: the header moves it to 5 and rows fill the range
                // from 5 to 100.
                trackCancel.MinRange = 0;
                trackCancel.MaxRange = 100;
                trackCancel.StepValue = 1;

                var encoding = Encoding ?? Encoding.Default;

                trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, 0, count);
                // The false argument makes the writer overwrite an existing file instead of
                // appending to it.
                using (var writer = new StreamWriter(FileName, false, encoding))
                {
                    //Export header
                    var fieldsHeader = ExportFieldAliases ? originalFieldList.Select(fieldInfo => fieldInfo.Alias)
                        : originalFieldList.Select(fieldInfo => fieldInfo.Field.Name);
                    var header = fieldsHeader.ToArray<object>();
                    // The first field column is always titled "id". The same header array is later
                    // passed to FillWithValues as the buffer for each row.
                    header[0] = "id";
                    var xyzHeader = SelectedXYZ.Select(s => s.Value).ToArray();
                    var newHeader = ExportAttributesToCsvFileExecutor.JoinValues(xyzHeader, true);
                    // The header line is laid out as id, then the selected coordinate titles, then
                    // the remaining field titles, matching the row layout in
                    // ExportSinglePointRecord.
                    writer.WriteLine(string.Format("{0},{1},{2}",header[0], newHeader, ExportAttributesToCsvFileExecutor.JoinValues(header.Skip(1).ToArray(), true)));
                    trackCancel.Position = 5;
                    
                    //Export rows
                    if (iCursor != null)
                    {
                        var valueManager = new ValueManager(DomainAndSubtypeDescriptions, DataSource.Table.AttributeTable as ISubtypes, originalFieldList);
                        var featureCount = 0;
                        // Together with the check after each feature, this timestamp limits
                        // progress updates to about one per 100 ms.
                        var timeStamp = DateTime.UtcNow;

                        IRow row;
                        while ((row = iCursor.NextRow()) != null)
                        {
                            CheckForCancellation(trackCancel);
                            var feature = (IFeature)row;
                            var shapeCopy = feature.ShapeCopy;

                            // Features with a null or empty shape are skipped before featureCount
                            // is incremented, so they do not advance progress.
                            if (shapeCopy == null) continue;
                            if (shapeCopy.IsEmpty) continue;
                            // Projection happens only when an output reference is set with a
                            // nonzero SpatialReferenceImpl. An empty shape after projection aborts
                            // the whole export.
                            if (OutputSpatialReference != null && OutputSpatialReference.SpatialReferenceImpl != 0)
                                shapeCopy.Project(OutputSpatialReference);
                            if (shapeCopy == null || shapeCopy.IsEmpty)
                            {
                                throw new Exception(Resource.ExportAttributesExecutor_ProjectionError);
                            }

                            // A geographic coordinate system is kept so that
                            // ExportSinglePointRecord can convert angular units; a projected
                            // system leaves this null and the coordinates stay raw.
                            IGeographicCoordinateSystem geographicCoordinateSystem = null;
                            if (shapeCopy != null)
                            {
                                geographicCoordinateSystem = shapeCopy.SpatialReference as IGeographicCoordinateSystem;
                            }

                            if (shapeCopy.GeometryType == esriGeometryType.esriGeometryPoint)
                            {
                                ExportSinglePointRecord(valueManager, header, row, geographicCoordinateSystem, shapeCopy as IPoint, writer);
                            }
                            else
                            {
                                // Only vertices of the configured PointType are enumerated; a null
                                // enumerator skips the feature without counting it.
                                var pointsEnum = BuildPointVertices(shapeCopy, new[] { PointType });
                                if (pointsEnum == null)
                                    continue;

                                IPoint point;
                                int partIndex, pointIndex;
                                do
                                {
                                    CheckForCancellation(trackCancel);
                                    //getting new point
                                    pointsEnum.Next(out point, out partIndex, out pointIndex);
                                    // A null point marks the end of the vertices and leaves the
                                    // loop.
                                    if (point == null)
                                        break;
                                    ExportSinglePointRecord(valueManager, header, row, geographicCoordinateSystem, point, writer);
                                } while (pointsEnum != null);
                            }

                            featureCount++;
                            if (DateTime.UtcNow - timeStamp > TimeSpan.FromMilliseconds(100))
                            {
                                timeStamp = DateTime.UtcNow;
                                trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, featureCount, count);
                                // Integer arithmetic maps rows onto the range from 5 to 100. For
                                // example, count 200 and featureCount 100 give 9500 / 200 = 47, so
                                // the position is 52.
                                trackCancel.Position = 5 + featureCount * 95 / count;
                            }
                        }
                    }
                }
                trackCancel.Position = 100;
            }
            finally
            {
                // The cursor is a COM object, so it is released explicitly rather than left to
                // garbage collection.
                if (iCursor != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(iCursor);
            }
        }
        /// <summary>
        /// Writes one CSV line for a single point: the id value, the selected coordinates in X, Y,
        /// Z order, then the row's remaining attribute values.
        /// </summary>
        private void ExportSinglePointRecord(ValueManager valueManager, object[] header, IRow row, IGeographicCoordinateSystem geographicCoordinateSystem, IPoint point, TextWriter writer)
        {
            //Write values to row
            bool[] isNull;
            // The row's values are written into the shared header array, whose first slot supplies
            // the id column below.
            valueManager.FillWithValues(header, row, true, out isNull);

            IAngularUnit angularUnit = null;
            // Conversion applies only when an angular mode is chosen and the point lies in a
            // geographic system; otherwise X and Y are written with plain ToString.
            bool flagNeedConvert = AngularUnitsMode != XyConvertMode.NONE && point != null && geographicCoordinateSystem != null;
            if (flagNeedConvert)
            {
                angularUnit = geographicCoordinateSystem.CoordinateUnit;
            }

            // Multiplying by RadiansPerUnit turns the native angular unit into radians before
            // formatting. For example, 45 degrees times π/180 gives about 0.785, formatted as a
            // longitude because the second argument is true.
            var x = flagNeedConvert
                ? FormatCoordinate(point.X * angularUnit.RadiansPerUnit, true)
                : point.X.ToString();
            var y = flagNeedConvert
                ? FormatCoordinate(point.Y * angularUnit.RadiansPerUnit, false)
                : point.Y.ToString();
            string z;
            List<string> xyzList = new List<string>();

            // Z is always written unconverted, whatever the angular mode.
            z = point.Z.ToString();

            // Coordinates are appended in fixed X, Y, Z order, and only for the keys present in
            // SelectedXYZ.
            if (SelectedXYZ.ContainsKey(CoordinateParameter.X))
            {
                xyzList.Add(x);
            }

            if (SelectedXYZ.ContainsKey(CoordinateParameter.Y))
            {
                xyzList.Add(y);
            }

            if (SelectedXYZ.ContainsKey(CoordinateParameter.Z))
            {
                xyzList.Add(z);
            }

            var xyzArray = xyzList.ToArray();
            string newXYZ = ExportAttributesToCsvFileExecutor.JoinValues(xyzArray, true);

            string otherValue = ExportAttributesToCsvFileExecutor.JoinValues(header.Skip(1).ToArray(), true);
            if (otherValue == null)
            {
                otherValue = "";
            }
            string subString = otherValue;
            // The pattern deletes every character other than digits, '(', ')', ',', '|' and '-'.
            // For example, "abc,1.5,-2" becomes ",15,-2".
            subString = Regex.Replace(subString, @"[^0-9(,|\,)-]", string.Empty);

            //Export to file
            writer.WriteLine(string.Format("{0},{1},{2}", header[0], newXYZ, subString));
        }

        #endregion
    }
}
