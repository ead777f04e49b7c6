/*
 * Creates COM objects by CLSID: the string overload parses a GUID string, which throws
 * FormatException if malformed, and both overloads resolve the type with GetTypeFromCLSID before
 * instantiating it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ESRI.ArcGIS.Framework;

namespace IxdaVan
{
  internal static class ComActivator
  {
    public static object CreateComObject(string className)
    {
      Guid guid = new Guid(className);
      return Activator.CreateInstance(System.Type.GetTypeFromCLSID(guid));
    }
    public static object CreateComObject(Guid guid)
    {
      return System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(guid));
    }
  }
}
