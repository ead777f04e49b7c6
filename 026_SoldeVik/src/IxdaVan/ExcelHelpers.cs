/*
 * Stateless Excel interop helpers: a short random identifier built from a GUID, attachment to an
 * already running Excel through COM, and a toggle of Excel's Interactive flag.
 */
namespace IxdaVan
{
    using System;
    using System.Runtime.InteropServices;

    using Microsoft.Office.Interop.Excel;

    using SoldeVik.IxdaVan.Logging;

    internal static class ExcelHelpers
    {
        #region Public Methods
        /// <summary>
        /// Base64 of the 16 GUID bytes; '+' and '/' are swapped for '_' and '-', and one further
        /// string is stripped.
        /// </summary>
        public static string NewUniqueId()
        {
            return Convert.ToBase64String( Guid.NewGuid().ToByteArray() )
              .Replace( '+', '_' )
              .Replace( '/', '-' )
              .Replace( StringLookup.Decrypt( "", 62101 ), String.Empty );
        }
        #endregion

        [System.Diagnostics.DebuggerHidden]
        public static Application GetRunningExcel()
        {
            try
            {
                // Returns null instead of throwing when no running instance is registered.
                return (Application)Marshal.GetActiveObject( StringLookup.Decrypt( "", 60587 ) );
            }
            catch ( COMException )
            {
                return null;
            }
        }

        /// <summary>
        /// Turns Interactive off and back on only if it was on; any error is logged.
        /// </summary>
        public static bool PulseInteractive( this Application app )
        {
            try
            {
                if (!app.Interactive) {
                    return false;
                }
                app.Interactive = false;

                app.Interactive = true;
            }
            catch ( Exception ex )
            {
                Logger.Error( ex, StringLookup.Decrypt( "", 58675 ) );
                return true;
            }

            return false;
        }
    }
}
