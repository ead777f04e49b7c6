using System.Runtime.InteropServices;

namespace SoldeVik.Common.Licensing
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("34b355f1-3090-4372-921e-0fa4c4bd0fb6")]
    public interface ILicenseNotificationDialog
    {
        /// <summary>
        /// The licence status is passed as an IxdaVan.ExportFormat value.
        /// </summary>
        bool Show(global::IxdaVan.ExportFormat licenseStatus);
    }
}
