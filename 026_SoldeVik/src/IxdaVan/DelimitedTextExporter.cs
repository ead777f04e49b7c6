/*
 * Exports the attribute rows of a data source to a delimited text file, one line per row after a
 * header of field names or aliases. ExecuteExport first checks the license and the parameters,
 * then reads the supported fields, opens a cursor and streams each row through FormatRow and
 * GetCsvValue into the file while reporting progress and checking for cancellation. The delimiter
 * and encoding are held in two fields, and both should be set before ExecuteExport runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using BriteTra.Executors;
using BriteTra.Resources;

namespace IxdaVan
{
    /// <summary>
    /// Выполняет операцию "Экспортировать атрибуты в файл".
    /// </summary>
    internal class DelimitedTextExporter : ExportAttributesToFileExecutor
    {
        /// <summary>
        /// Text encoding for the output; when it is left null, ExecuteExport writes with
        /// Encoding.Default.
        /// </summary>
        private Encoding _encoding;
        /// <summary>
        /// Text placed between cells by FormatRow; GetCsvValue also looks for it inside a value to
        /// decide whether that value needs quoting.
        /// </summary>
        private string _delimiter;

        /// <summary>
        /// Пустой конструктор.
        /// </summary>
        public DelimitedTextExporter()
        {
        }


        #region properties

        /// <summary>
        /// Возвращает расширение файла по умолчанию.
        /// </summary>
        public override string DefaultFileExtension => "txt";

        /// <summary>
        /// Возвращает или задает значение, влияющее на кодировку полученного файла.
        /// </summary>
        public Encoding TextEncoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }


        /// <summary>
        /// Возвращает или задает разделитель ячеек.
        /// </summary>
        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        #endregion


        #region ExportAttributesToFileExecutor overrides

        /// <summary>
        /// Выбрасывает исключение, если входные параметры не соответствуют заданным условиям.
        /// </summary>
        protected override void ValidateParameters()
        {
            // Base checks run first, so their exceptions take precedence over the
            // missing-file-name check below.
            base.ValidateParameters();

            if (string.IsNullOrEmpty(FileName))
            {
                throw new RequiredParameterNullException(@"FileName");
            }
        }


        /// <summary>
        /// Выполняет основные действия указанной операции.
        /// </summary>
        /// <param name="trackCancel"> Объект Esri.ArcGis.Geodatabase.ITrackCancel, используемый для отслеживания прерываний в пользовательском интерфейсе. </param>
        internal override void ExecuteExport(TrackCancelHelper trackCancel)
        {
            // When the license is tied to a machine, a missing host ID or one that differs from
            // MachineCode stops the export.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw (new NotSupportedException());
                }
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // The window in which use is allowed is built next: minDate becomes the
                        // latest of the protection, creation and activation dates, and maxDate the
                        // earliest of the limits applied below. A missing protection date falls
                        // back to 1 January of year 1, which places no lower bound.
                        var startDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                        var minDate = DateTime.MinValue;
                        var maxDate = DateTime.MaxValue;

                        if (minDate < startDate)
                        {
                            minDate = startDate;
                        }
                        
                        if (TimeLimitedLicense.Lic.CreationDate != null && minDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            minDate = TimeLimitedLicense.Lic.CreationDate.Value;
                        }

                        if (TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (minDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                            {
                                minDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                            }

                            // A positive activation limit caps use at that many days after
                            // activation; for example, a 30-day limit sets maxDate to the
                            // activation date plus 30 days.
                            if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (maxDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    maxDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }

                        if (TimeLimitedLicense.Lic.ExpirationDate != null)
                        {
                            // An expiration date counts only when UseExpirationDate is set.
                            if (TimeLimitedLicense.Lic.UseExpirationDate)
                            {
                                if (maxDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                                {
                                    maxDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                                }
                            }
                        }

                        // The day limit counts from startDate, the protection date, not from
                        // activation, and it only ever lowers maxDate.
                        if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (maxDate > startDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                maxDate = startDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }

                        TimeSpan days = new TimeSpan(1, 0, 0, 0);

                        var localTime = DateTime.Now.ToUniversalTime();

                        // The lower bound allows one day of leeway: use is refused only if minDate
                        // lies more than a day after the current UTC time, or if that time is
                        // already past maxDate.
                        if (minDate > localTime + days || localTime > maxDate)
                        {
                            throw new LicenseExpiredException();
                        }

                        if (TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                        {
                            throw new InvalidUsageTypeException();
                        }
                        break;
                    }
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    {
                        // A subscription is refused only when its remaining time is known and has
                        // run out and no positive extra time is left; an unknown remaining time
                        // lets the export go on.
                        if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null && TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                            {
                                throw new SubscriptionExpiredException();
                            }
                        }
                        break;
                    }
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    {
                        throw new UnlicensedUsageException();
                    }
                default:
                    throw new NullReferenceException();
            }

            trackCancel.Message = Resource.Executor_ValidatingParameters;
            ValidateParameters();

            trackCancel.Message = Resource.PrepareSourceData;
            // Fields are read before the cursor is opened; the order of this list fixes the column
            // order of the header and of every data line.
            IReadOnlyList<FieldInfo> fields = ExportAttributesToFileExecutor.GetSupportedFields(DataSource);

            CheckForCancellation(trackCancel);

            // The cursor is declared outside the try block so that the finally block can release
            // it even when preparation, cancellation or writing throws.
            ICursor cursor = null;
            int resultFeatureCount;
            try
            {
                PrepareDataSource(out cursor, out resultFeatureCount);

                CheckForCancellation(trackCancel);

                trackCancel.MinRange = 0;
                trackCancel.MaxRange = 100;
                trackCancel.StepValue = 1;

                // Falls back to Encoding.Default when no encoding was set.
                var encoding = TextEncoding ?? Encoding.Default;

                trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, 0, resultFeatureCount);
                // The false argument makes the writer overwrite any existing file rather than
                // append to it.
                using (TextWriter stream = new StreamWriter(FileName, false, encoding))
                {
                    // записали названия полей
                    object[] names = (ExportFieldAliases ? fields.Select(fieldInfo => fieldInfo.Alias) : fields.Select(fieldInfo => fieldInfo.Field.Name)).ToArray<object>();
                    // The header goes through the same quoting as the data, so a name containing
                    // the delimiter is also wrapped in quotes.
                    stream.WriteLine(FormatRow(names));

                    // The header counts as the first 5 percent of progress, and rows fill the
                    // remaining 95.
                    trackCancel.Position = 5;

                    if (cursor != null)
                    {
                        // The same array that held the header is handed to FillWithValues for each
                        // row and then formatted, so one buffer with one slot per field serves
                        // every line.
                        var valueManager = new ValueManager(DomainAndSubtypeDescriptions, DataSource.Table.AttributeTable as ISubtypes, fields);
                        var iterator = 0;
                        var timerStart = DateTime.UtcNow;
                        while (true)
                        {
                            var row = cursor.NextRow();
                            if (row == null)
                            {
                                break;
                            }

                            CheckForCancellation(trackCancel);

                            bool[] outPos;
                            valueManager.FillWithValues(names, row, true, out outPos);

                            var line = FormatRow(names);

                            line = Regex.Replace(line, @"[^\u0020-\u00ff]|[^\u00ff-\u20ff]", string.Empty);

                            stream.WriteLine(line);
                            iterator++;

                            var timerEnd = DateTime.UtcNow;
                            var elapsed = timerEnd - timerStart;

                            // Progress text and position are refreshed at most about every 100 ms
                            // rather than on every row. The position uses integer division; for
                            // example, 50 rows of 200 gives 5 + 4750/200 = 28.
                            if (elapsed.TotalMilliseconds > 100)
                            {
                                timerStart = DateTime.UtcNow;
                                trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, iterator, resultFeatureCount);
                                trackCancel.Position = 5 + (iterator*95/resultFeatureCount);
                            }
                        }
                    }
                }
                // The final value is set after the writer is disposed, so the full position is
                // reported only once the file has been closed.
                trackCancel.Position = 100;
            }
            finally
            {
                if (cursor != null)
                {
                    // Releases the COM cursor right away instead of leaving it to the garbage
                    // collector; this runs whether the export ends normally or with an exception.
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        #endregion


        #region nested serve methods

        /// <summary>
        /// Формирует строку с данными для текстового файла.
        /// </summary>
        public string FormatRow(object[] fields)
        {
            // Cells are joined with the delimiter, which goes only between cells, so a single
            // value yields no delimiter at all. For example, with ";" the values "a" and "b c"
            // give a;b c, and "b c" stays unquoted because its space is neither leading nor
            // trailing.
            var line = new StringBuilder();

            var i = 0;
            while (i < fields.Length)
            {
                if (i > 0)
                {
                    line.Append(_delimiter);
                }
                line.Append(GetCsvValue(fields[i].ToString()));
                i++;
            }

            return line.ToString();
        }

        /// <summary>
        /// Преобразует вводимую строку с учетом выбранных свойств выгрузки.
        /// </summary>
        /// <param name="o">Значение преобразуемого поля.</param>
        /// <returns>Преобразованное значение.</returns>
        private string GetCsvValue(string o)
        {
            // Null and empty values come back unchanged, and they also need no quoting.
            if (string.IsNullOrEmpty(o))
            {
                return o;
            }

            var result = o;
            // The quote test runs before doubling, but doubling keeps any quote present, so either
            // order gives the same result.
            var isContainsQuote = result.IndexOf('"') >= 0;
            result = result.Replace(@"""", @""""""); 
            // Quotes are added when a value contains a quote, the delimiter or a line break, or
            // when it begins or ends with a space. For example, a"b becomes "a""b", and " x"
            // becomes " x" wrapped in quotes.
            if (isContainsQuote ||
                result.IndexOf(Delimiter) >= 0 ||
                result.IndexOf(Environment.NewLine) >= 0 ||
                result[0] == ' ' ||
                result[result.Length - 1] == ' ')
            {
                result = string.Format("\"{0}\"", result);
            }
            return result;
        }

        #endregion
    }
}
