/*
 * Joins the CIM version and build with a dot and parses the result, returning null when parsing
 * fails.
 */
using System;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
  internal static class VersionExtensions
  {
    internal static Version ToSystemVersion(this CIMVersion source)
    {
      Version result;
      if (!Version.TryParse($"{source.Version}.{source.Build}", out result))
        return null;
      return result;
    }
  }
}
