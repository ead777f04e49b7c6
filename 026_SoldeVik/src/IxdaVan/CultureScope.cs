/*
 * Switches the current thread's culture to Excel's user-interface language for the lifetime of a
 * disposable scope, and builds a date-time format string from Excel's international settings.
 * Create gets the language id through the Office LanguageSettings COM object, builds a CultureInfo
 * from it, puts it on the calling thread and records both the old and the new culture. Dispose
 * writes the old culture back to whichever thread calls it, so it belongs on the thread that
 * called Create. FormatLocaleSummary reads the application directly and does not depend on any
 * scope.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace IxdaVan
{
    internal sealed class CultureScope : IDisposable
    {
        private CultureInfo originalCulture;
        private CultureInfo scopedCulture;

        private CultureScope()
        {
        }

        public CultureInfo OriginalCulture
        {
            get { return originalCulture; }
            private set { originalCulture = value; }
        }

        public CultureInfo ScopedCulture
        {
            get { return scopedCulture; }
            private set { scopedCulture = value; }
        }

        /// <summary>
        /// Only CurrentCulture is restored; CurrentUICulture is never touched by this class.
        /// Calling Dispose more than once just assigns the same original culture again.
        /// </summary>
        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = OriginalCulture;
        }

        public static CultureScope Create(Application app)
        {
            if ((object) app == null)
            {
                throw new ArgumentNullException("app");
            }

            CultureInfo orig = Thread.CurrentThread.CurrentCulture;
            // The CultureInfo is built before the thread culture is assigned. If the id is not a
            // known culture, the constructor throws and the thread keeps its old culture.
            CultureInfo scoped = new CultureInfo(GetLanguageId(app));
            Thread.CurrentThread.CurrentCulture = scoped;
            return new CultureScope { OriginalCulture = orig, ScopedCulture = scoped };
        }

        public static int GetLanguageId(Application app)
        {
            return GetLanguageId(app, MsoAppLanguageID.msoLanguageIDUI);
        }

        private static int GetLanguageId(Microsoft.Office.Interop.Excel._Application app, MsoAppLanguageID id)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            // This rejects numeric values cast to MsoAppLanguageID that match no named member.
            if (!Enum.IsDefined(typeof(MsoAppLanguageID), id))
            {
                throw new InvalidEnumArgumentException("id", (int) id, typeof(MsoAppLanguageID));
            }

            Microsoft.Office.Core.LanguageSettings languageSettings = app.LanguageSettings;
            int languageID = languageSettings.LanguageID[id];
            // Releasing the LanguageSettings wrapper right away drops this reference to the Excel
            // COM object instead of holding it until garbage collection.
            Marshal.ReleaseComObject(languageSettings);
            return languageID;
        }

        public static string FormatLocaleSummary(Microsoft.Office.Interop.Excel._Application app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            // Each leading-zero flag picks two or one repeated code characters, and the
            // four-digit-year flag picks four or two.
            int dayDigits = Convert.ToBoolean(app.get_International(XlApplicationInternational.xlDayLeadingZero)) ? 2 : 1;
            int monthDigits = Convert.ToBoolean(app.get_International(XlApplicationInternational.xlMonthLeadingZero)) ? 2 : 1;
            int yearDigits = Convert.ToBoolean(app.get_International(XlApplicationInternational.xl4DigitYears)) ? 4 : 2;

            string dateSeparator = Convert.ToString(app.get_International(XlApplicationInternational.xlDateSeparator));
            char dayCode = Convert.ToChar(app.get_International(XlApplicationInternational.xlDayCode));
            char monthCode = Convert.ToChar(app.get_International(XlApplicationInternational.xlMonthCode));
            char yearCode = Convert.ToChar(app.get_International(XlApplicationInternational.xlYearCode));
            // Placeholder 0 is the date separator, followed by a space. Then come two date parts
            // with no character between them, a slash, and the third part. For example, with
            // separator ".", codes d, m and y, both leading-zero flags set, four-digit years and
            // order 1, the result is ". ddmm/yyyy H:mm:ss".
            string format = "{0} {1}{2}/{3} H:mm:ss";
            int dateOrder = Convert.ToInt32(app.get_International(XlApplicationInternational.xlDateOrder));

            string day = new string(dayCode, dayDigits);
            string month = new string(monthCode, monthDigits);
            string year = new string(yearCode, yearDigits);

            // Order 1 gives day-month-year and order 2 gives year-month-day. Any other value,
            // including 0, falls through to month-day-year.
            if (dateOrder == 1)
            {
                return string.Format(format, dateSeparator, day, month, year);
            }

            if (dateOrder == 2)
            {
                return string.Format(format, dateSeparator, year, month, day);
            }

            return string.Format(format, dateSeparator, month, day, year);
        }
    }
}
