using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using Xunit;

namespace IxdaVan.Tests.SoldeVikUtils
{
    public class ConfiguratorTests : IDisposable
    {
        // The configs' registry key; its name comes from hidden strings, so the stand-in gives their numbers.
        private const string ConfigKey = "58087";

        public ConfiguratorTests() => Dispose();

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(ConfigKey, false);

        private static T Load<T>() where T : TopConfig
        {
            var config = (T)Activator.CreateInstance(typeof(T), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { Configs.Instance.ConfigManager }, null);
            config.LoadPropertes();
            return config;
        }

        [Fact]
        public void SavedSettingsLoadBackIntoANewConfig()
        {
            var config = Configs.Instance.ExportTable2Text;
            Assert.False(config.ExportDomainDescriptions);
            config.ExportDomainDescriptions = true;
            config.TextEncoding = TextEncoding.UTF8;
            config.ApplyChanges();

            var loaded = Load<ExportTable2TextConfig>();
            Assert.True(loaded.ExportDomainDescriptions);
            Assert.Equal(TextEncoding.UTF8, loaded.TextEncoding);
            Assert.False(loaded.OpenFileAfterCreation);
        }

        [Fact]
        public void AValueEditedInTheConfiguratorsGridReachesTheConfig()
        {
            var config = Load<ExportTable2TextConfig>();
            var properties = new PropertyDescriptorCollection(config.GetWrappedProperties().ToArray());
            var grid = new DynamicObject<ExportTable2TextConfig>(config, properties);

            properties["OpenFileAfterCreation"].SetValue(grid, true);

            Assert.True(config.OpenFileAfterCreation);
        }

        [Fact]
        public void StoredValuesThatDoNotParseFallBackToTheDefaults()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(ConfigKey))
            {
                key.SetValue("Period", "fortnight");
                key.SetValue("CheckNewVersionEnabled", "maybe");
            }

            var config = Load<UpdateNotificationConfig>();
            Assert.Equal(14, config.CheckPeriod);
            Assert.True(config.EnableNewVersionCheck);
        }
    }
}
