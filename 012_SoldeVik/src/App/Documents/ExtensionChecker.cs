/*
 * Checks whether the application context can find one particular extension. The identifier for
 * that extension, and three others, are parsed from shared strings once for the whole type. Each
 * instance caches its lookup result after the first query.
 */
using ESRI.ArcGIS.esriSystem;
using System;
using SoldeVik.MultipleLayouts;

namespace App.Documents
{
  internal sealed class ExtensionChecker
  {
    internal const string ExtensionGuidText = "{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}";
    private static readonly Guid extensionGuid;
    private static readonly Guid requiredExtensionGuid;
    private static readonly Guid additionalGuid;
    private static readonly Guid alternateGuid;
    private ApplicationContext context;
    /// <summary>
    /// This is null until HasExtension first runs, and then holds the cached answer. Extensions
    /// loaded or removed afterwards are not seen by this instance.
    /// </summary>
    private bool? hasExtension;

    internal bool HasExtension
    {
      get
      {
        if (!hasExtension.HasValue)
        {
          // The GUID is formatted with a format string from the shared table before the lookup. A
          // null result counts as the extension being absent.
          IExtension extension = context.FindExtension(requiredExtensionGuid.ToString(StartupLoader.GetSharedString(15502)));
          hasExtension = new bool?(extension != null);
        }
        return hasExtension.Value;
      }
    }

    internal ExtensionChecker(ApplicationContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(StartupLoader.GetSharedString(15727));
      }
      this.context = context;
    }

    static ExtensionChecker()
    {
      extensionGuid = new Guid(StartupLoader.GetSharedString(15730));
      requiredExtensionGuid = new Guid(StartupLoader.GetSharedString(15647));
      additionalGuid = new Guid(StartupLoader.GetSharedString(15556));
      alternateGuid = new Guid(StartupLoader.GetSharedString(15585));
    }
  }
}
