/*
 * COM-visible IUnknown callbacks for sending statistics and telemetry and for showing update
 * notices, plus the flags result that an update notice returns.
 */
using System;
using System.Runtime.InteropServices;

namespace SoldeVik.Common.Extensions
{
    [Guid("DC800A94-8428-4913-BC44-47A249DA1E8F")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStatisticsSender
    {
        void Invoke();
    }

    [ComVisible(true)]
    [Guid("1A0DBC46-7133-4D48-BEBC-786864CD9094")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITelemetrySender
    {
        void Invoke();
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("26441FE5-4A02-49DC-A6FE-140F529B57F5")]
    public interface IUpdateNotifier
    {
        /// <summary>
        /// Receives the current and new version strings and two URLs, and returns the choice as
        /// flags.
        /// </summary>
        UpdateNotificationResult Notify(string currentVersion, string newVersion, string whatsNewUrl, string downloadUrl);
    }

    /// <summary>
    /// EnableAll is 0 and sets no bit, while DisableAll | DisableSpecificVersion combines to 3.
    /// </summary>
    [Serializable]
    [Flags]
    [Guid("34C612A9-F4FD-4386-BF3B-B96C493FA5F6")]
    [ComVisible(true)]
    public enum UpdateNotificationResult
    {
        EnableAll = 0,
        DisableAll = 1,
        DisableSpecificVersion = 2,
    }
}
