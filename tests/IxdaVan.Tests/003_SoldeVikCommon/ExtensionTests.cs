using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using IxdaVan.Host;
using SoldeVik.Common.Extensions;
using SoldeVik.Utils.AL;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    [Collection("WinForms")]
    public class ExtensionTests
    {
        private const string SoldeVikMenu = "{851FF828-D3CA-4DBD-9243-ADB5D905A65F}";

        [Fact]
        public void TheHostFindsTheCommonExtensionsByTheirRegistrationAndStartsThem()
        {
            var application = new HostApplication();
            using (new HostWindow(new Registry(typeof(SoldeVikBaseExtension).Assembly), application))
            {
                var started = application.Extensions.Values.Select(e => e.Name).ToList();
                Assert.Contains("SoldeVik Localization Manager", started);
                Assert.Contains("SoldeVik.Common", started);
                Assert.Contains("SoldeVik All Tools Registrator", started);
            }
            foreach (var extension in application.Extensions.Values)
                extension.Shutdown();
        }

        [Fact]
        public void TheInitializationManagerPutsTheSuiteMenuOnceBeforeTheContextMenusItem()
        {
            // No main menu bar here: the geoprocessing menu's host class would be made through COM, which Mono lacks.
            var application = new HostApplication();
            var layerMenu = Bar(application, "esriArcMap_LayerContextMenu", "{82af9ff6-e2ee-11d2-8f9e-000000000001}", 9);

            Start(new SoldeVikInitializationManager(), application);
            Start(new SoldeVikInitializationManager(), application);

            var menu = layerMenu.Find(new UIDClass { Value = SoldeVikMenu, SubType = 2 }, true);
            Assert.Equal(0, menu.Index);
            Assert.True(menu.Group);
            Assert.Equal(2, layerMenu.Count);
        }

        [Fact]
        public void TheRegistratorShowsTheToolbarOnTheFirstDocumentThatHasIt()
        {
            ConfigurationManager.SaveSettings(ConfigurationType.User, string.Empty, "ShowToolbar", 1);
            var application = new HostApplication();
            var document = (HostDocument)application.Document;
            var registrator = new SoldeVikRegistrator();
            Start(registrator, application);

            document.New();
            var toolbar = Bar(application, "{1ed3f663-04c8-437d-9f23-27143300d23c}", null, 0);
            document.Open("second.mxd");
            Assert.True(toolbar.IsVisible());
            Assert.Equal(0, ShowToolbar());

            ConfigurationManager.SaveSettings(ConfigurationType.User, string.Empty, "ShowToolbar", 1);
            document.Open("third.mxd");
            Assert.Equal(1, ShowToolbar());
            registrator.Shutdown();
            ConfigurationManager.SaveSettings(ConfigurationType.User, string.Empty, "ShowToolbar", 0);
        }

        [Fact]
        public void TheLocalizationManagerStartsAndStopsAndReportsAFileThatNoCultureHolds()
        {
            var manager = new LocalizationManager();
            Start(manager, new HostApplication());
            var missing = Assert.Throws<FileNotFoundException>(() => LocalizationManager.GetLocalizedFilePath("missing.xml"));
            Assert.StartsWith(ConfigurationManager.APP_DIRECTORY, missing.FileName);
            manager.Shutdown();
        }

        private static void Start(IExtension extension, HostApplication application)
        {
            object hook = application;
            extension.Startup(ref hook);
        }

        private static int ShowToolbar()
        {
            return Convert.ToInt32(ConfigurationManager.LoadSettings(ConfigurationType.User, string.Empty, "ShowToolbar", -1));
        }

        private static HostCommandItem Bar(HostApplication application, string id, string item, int subType)
        {
            var bar = new HostCommandItem(new UIDClass { Value = id });
            ((HostCommandBars)application.Document.CommandBars).Bars.Add(bar);
            object missing = Type.Missing;
            if (item != null)
                bar.Add(new UIDClass { Value = item, SubType = subType }, ref missing);
            return bar;
        }
    }
}
