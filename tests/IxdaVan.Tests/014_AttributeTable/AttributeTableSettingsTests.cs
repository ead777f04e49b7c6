using System;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.Utils.AL;
using Xunit;

namespace IxdaVan.Tests.AttributeTable
{
    public class AttributeTableSettingsTests
    {
        [Fact]
        public void TheOpenModesAreKeptForEveryConfigAndBadOnesRefused()
        {
            var config = new AttributeInfoConfig();
            config.DefaultOpenTableMode = OpenAttributeTableMode.LastUsedDockableWindow;
            config.DrawFeatureImageMode = DrawFeatureImageMode.ShapePicture;

            var other = new AttributeInfoConfig();
            Assert.Equal(OpenAttributeTableMode.LastUsedDockableWindow, other.DefaultOpenTableMode);
            Assert.Equal(DrawFeatureImageMode.ShapePicture, other.DrawFeatureImageMode);
            Assert.Throws<ArgumentException>(() => config.DefaultOpenTableMode = (OpenAttributeTableMode)9);
            Assert.Equal(OpenAttributeTableMode.LastUsedDockableWindow, other.DefaultOpenTableMode);

            // A stored value the enum does not name reads as the host's own table.
            ConfigurationManager.SaveSettings(ConfigurationType.CommonApplicationData, "15210", "15184", 99);
            Assert.Equal(OpenAttributeTableMode.ArcMapAttributeTable, other.DefaultOpenTableMode);
        }
    }
}
