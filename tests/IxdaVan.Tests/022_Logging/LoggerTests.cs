using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;
using Xunit;

namespace IxdaVan.Tests.Logging
{
    public class LoggerTests : ILoggerParameters
    {
        public string CompanyName => "SoldeVik";
        public string ModuleName => "IxdaVan.Tests";
        public string LogsFolder => "IxdaVan.Tests.Logs";
        public string LogFileName => "IxdaVan.Tests.log4net.txt";
        public string RegistryKey => @"Software\SoldeVik\IxdaVan.Tests\Debug";
        public string EnabledValueName => "LoggerEnabled";
        public bool Debug => false;

        [Fact]
        public void WritesToTheNamedLogOnlyWhileTheRegistryFlagIsOn()
        {
            Logger.Initialize(this);
            var folder = Logger.GetLogFolder();
            try
            {
                Logger.Error("before the flag {0}", 1);
                Assert.False(Directory.Exists(folder));

                Logger.IsLoggingEnabled = true;
                Logger.Configure();
                Logger.Error(new InvalidOperationException("boom"), "error {0}", 2);
                Logger.Debug("debug {0}", 3);
                Logger.IsLoggingEnabled = false;
                Logger.Configure();
                Logger.Warning("after the flag {0}", 4);

                var file = Assert.Single(Directory.GetFiles(folder, LogFileName + "_*.log"));
                var text = File.ReadAllText(file, Encoding.Unicode);
                Assert.Contains(ModuleName, text);
                Assert.Contains("ERROR - error 2", text);
                Assert.Contains("boom", text);
                Assert.DoesNotContain("debug 3", text);
                Assert.DoesNotContain("flag", text);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\SoldeVik\IxdaVan.Tests", false);
                log4net.LogManager.Shutdown();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
