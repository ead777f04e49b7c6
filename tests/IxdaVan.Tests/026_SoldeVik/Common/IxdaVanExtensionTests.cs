// Part 026: the suite's main extension (IxdaVanExtension) as the host starts it, and its update check's rule.
using System;
using System.Threading.Tasks;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using IxdaVan.Host;
using Microsoft.Win32;
using HostRegistry = IxdaVan.Host.Registry;
using Registry = Microsoft.Win32.Registry;
using SoldeVik.Common;
using SoldeVik.Common.Extensions;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommonExtensions
{
    [Collection("WinForms")]
    public class IxdaVanExtensionTests
    {
        private sealed class PaidCommand : SoldeVikBaseCommand
        {
            public bool Executed;
            public override bool Enabled => true;
            protected override void DoExecute() { Executed = true; }
        }

        [Fact]
        public void TheHostStartsTheExtensionWhichStaysDisabledUntilTheUserEnablesIt()
        {
            var application = new HostApplication();
            using (new HostWindow(new HostRegistry(typeof(IxdaVanExtension).Assembly), application))
            {
                var extension = application.FindExtensionByName("IxdaVan");
                Assert.IsType<IxdaVanExtension>(extension);
                Assert.NotEqual(esriExtensionState.esriESEnabled, ((IExtensionConfig)extension).State);
                Assert.False(IxdaVanExtensionHelper.Enabled);
                Assert.False(((ICommand)new PaidCommand()).Enabled);
            }
        }

        [Fact]
        public void EnabledByTheUserTheExtensionStillLetsNoPaidCommandRunWithoutALicence()
        {
            var application = new HostApplication();
            using (new HostWindow(new HostRegistry(typeof(IxdaVanExtension).Assembly), application))
            {
                var config = IxdaVanExtensionHelper.ExtensionConfig;
                config.State = esriExtensionState.esriESEnabled;
                try
                {
                    var command = new PaidCommand();
                    Assert.True(((ICommand)command).Enabled);
                    ((ICommand)command).OnClick();
                    Assert.False(command.Executed);
                }
                finally
                {
                    config.State = esriExtensionState.esriESDisabled;
                }
            }
        }

        [Fact]
        public async Task AFailedUpdateCheckIsRecordedAndTriedAgainAfterHalfAnHour()
        {
            // The manifest's address is a hidden string: the stand-in's number names a file here that does not
            // exist, so the check fails on this machine without any network.
            var type = typeof(IxdaVanExtension).Assembly.GetType("IxdaVan.UpdateChecker");
            var keyPath = (string)type.GetField("RegistryKeyPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
            try
            {
                var checker = Activator.CreateInstance(type, true);
                Func<bool> due = () => (bool)type.GetMethod("ShouldCheckNow").Invoke(checker, null);
                Assert.True(due());

                await (Task)type.GetMethod("CheckForUpdateAsync").Invoke(checker, null);
                Assert.False((bool)type.GetProperty("HasCachedManifest").GetValue(checker));
                Assert.False(due());

                // The last check's time is kept in ten-minute slots: twenty minutes back it is not yet due, forty it is.
                Action twentyMinutesBack = () =>
                {
                    using (var key = Registry.CurrentUser.OpenSubKey(keyPath, true))
                        foreach (var name in key.GetValueNames())
                            if ((int)key.GetValue(name) > 1)
                                key.SetValue(name, (int)key.GetValue(name) - 2, RegistryValueKind.DWord);
                };
                twentyMinutesBack();
                Assert.False(due());
                twentyMinutesBack();
                Assert.True(due());
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
            }
        }
    }
}
