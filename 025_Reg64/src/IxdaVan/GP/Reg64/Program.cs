using System;
using System.IO;
using System.Reflection;

namespace IxdaVan.GP.Reg64
{
  class Program
  {
    const string gpProgId = "SoldeVik.IxdaVan.Geoprocessing.Base.SoldeVikGPFunctionFactory";
    const string gpClsid = "{BC8FC068-2986-40BB-8A2E-7AA83C673FE3}";

    static void Main (string[] args)
    {
      try
      {
        #if !IXDAVAN_LITE_BUILD
        if (args == null || args.Length == 0)
        {
          string asmVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
          string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
          using (Microsoft.Win32.RegistryKey xKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(gpProgId))
          {
            xKey.SetValue(null, gpProgId);
            using (Microsoft.Win32.RegistryKey clsidKey = xKey.CreateSubKey("CLSID"))
              clsidKey.SetValue(null, gpClsid);
          }
          using (Microsoft.Win32.RegistryKey clsidKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("CLSID"))
          using (Microsoft.Win32.RegistryKey gpClsidKey = clsidKey.CreateSubKey(gpClsid))
          {
            gpClsidKey.SetValue(null, gpProgId);
            using (Microsoft.Win32.RegistryKey subKey = gpClsidKey.CreateSubKey("InprocServer32"))
            {
              subKey.SetValue(null, "mscoree.dll");
              subKey.SetValue("ThreadingModel", "Both");
              subKey.SetValue("Class", gpProgId);
              subKey.SetValue("RuntimeVersion", "v4.0.30319");
              subKey.SetValue("CodeBase", string.Format("file:///{0}", Path.Combine(folder, "IxdaVan.NET.dll")));
              subKey.SetValue("Assembly", string.Format("IxdaVan.NET, Version={0}, Culture=neutral, PublicKeyToken=710af3d574a7eb86", asmVersion));
              using (Microsoft.Win32.RegistryKey bversionKey = subKey.CreateSubKey(asmVersion))
              {
                bversionKey.SetValue("Class", gpProgId);
                bversionKey.SetValue("RuntimeVersion", "v4.0.30319");
                bversionKey.SetValue("CodeBase", string.Format("file:///{0}", Path.Combine(folder, "IxdaVan.NET.dll")));
                bversionKey.SetValue("Assembly", string.Format("IxdaVan.NET, Version={0}, Culture=neutral, PublicKeyToken=710af3d574a7eb86", asmVersion));
              }
            }
            using (Microsoft.Win32.RegistryKey subKey = gpClsidKey.CreateSubKey("ProgId"))
              subKey.SetValue(null, gpProgId);
          }
        }
        else
        {
          if (string.Equals (args[0], "/u", StringComparison.InvariantCultureIgnoreCase))
          {
            using (Microsoft.Win32.RegistryKey clsidKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("CLSID"))
              clsidKey.DeleteSubKeyTree(gpClsid, false);
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(gpProgId, false);
          }
        }
        #endif
      }
      catch (Exception exc)
      {
        Console.WriteLine("Failed to register SoldeVik GoP for 64bit environment: " + exc.Message);
        System.Diagnostics.Trace.TraceError("Failed to register SoldeVik GoP for 64bit environment: " + exc.Message);
      }
    }
  }
}
