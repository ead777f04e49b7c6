using System;
using Microsoft.Win32;
using Xunit;

namespace IxdaVan.Tests.Reg64Tests
{
    public class Reg64Tests
    {
        const string ProgId = "SoldeVik.IxdaVan.Geoprocessing.Base.SoldeVikGPFunctionFactory";
        const string Clsid = "{BC8FC068-2986-40BB-8A2E-7AA83C673FE3}";

        static void Run(params string[] args)
        {
            Type.GetType("IxdaVan.GP.Reg64.Program, IxdaVan.GP.Reg64").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { args });
        }

        [Fact]
        public void RegistersTheFactoryAndRemovesItWithU()
        {
            Run();
            using (var progIdKey = Registry.ClassesRoot.OpenSubKey(ProgId + "\\CLSID"))
                Assert.Equal(Clsid, progIdKey.GetValue(null));
            using (var server = Registry.ClassesRoot.OpenSubKey("CLSID\\" + Clsid + "\\InprocServer32"))
            {
                Assert.Equal(ProgId, server.GetValue("Class"));
                Assert.EndsWith("IxdaVan.NET.dll", (string)server.GetValue("CodeBase"));
            }

            Run("/u");
            Assert.Null(Registry.ClassesRoot.OpenSubKey(ProgId));
            Assert.Null(Registry.ClassesRoot.OpenSubKey("CLSID\\" + Clsid));
        }
    }
}
