using System.Data;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using IxdaVan.Host;
using MetadataEditor.AL.Data;
using MetadataEditor.Toolbar.Extensions;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    [Collection("WinForms")]
    public class MetadataToolbarTests
    {
        // A layer's data source whose metadata the host says cannot be edited.
        internal class ReadOnlySource : IName, IMetadata, IMetadataEdit
        {
            public object Open() { return null; }
            public string NameString { get; set; }
            public IPropertySet Metadata { get; set; }
            public void Synchronize(esriMetadataSyncAction action, int interval) { }
            public bool CanEditMetadata { get { return false; } }
        }

        [Fact]
        public void TheHostStartsTheMetadataExtensionsAndItsCommandsWaitForTheSuitesExtension()
        {
            var application = new HostApplication();
            var registry = new Registry(typeof(DataHistoryExtension).Assembly);
            using (new HostWindow(registry, application))
            {
                var started = application.Extensions.Values.Select(e => e.Name).ToList();
                Assert.Contains("Data History Extension", started);
                Assert.Contains("Metadata Synchronize 10.0", started);

                var command = (ICommand)System.Activator.CreateInstance(registry.Find("MetadataEditor.Toolbar.ViewMetadataCommand"));
                command.OnCreate(application);
                Assert.False(command.Enabled);
            }
            foreach (var extension in application.Extensions.Values)
                extension.Shutdown();
        }

        [Fact]
        public void SynchronizingSkipsAnInvalidLayerAndRefusesReadOnlyMetadata()
        {
            var extension = new MetadataSynchronizeExtension();
            var layer = new FeatureLayerClass { DataSourceName = new ReadOnlySource() };

            extension.UpdateLayersMetadata((object)layer);

            layer.Valid = true;
            Assert.Throws<ReadOnlyException>(() => extension.UpdateLayersMetadata((object)layer));
        }

        [Fact]
        public void HistoryIsNotSavedWithoutMetadataAnEntryOrAutoSave()
        {
            var extension = new DataHistoryExtension();
            var entry = new HistoryData.Entry { Comment = "Dredged" };

            Assert.False(extension.TrySaveDataHistory(null, entry));
            Assert.False(extension.TrySaveDataHistory(new ReadOnlySource(), null));
            Assert.False(extension.TrySaveDataHistory(new ReadOnlySource(), entry));
        }
    }
}
