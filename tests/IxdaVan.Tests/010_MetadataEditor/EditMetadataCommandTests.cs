using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.SystemUI;
using IxdaVan.Host;
using MetadataEditor.Toolbar.Commands;
using MetadataEditor.UI.Forms;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    [Collection("WinForms")]
    public class EditMetadataCommandTests
    {
        private class TableOfContents : IContentsView
        {
            public object SelectedItem { get; set; }
            public bool ProcessEvents { get; set; }
            public void Refresh(object item) { }
        }

        [Fact]
        public void TheEditCommandWaitsForALayerWithMetadataAndTheLicence()
        {
            var application = new HostApplication();
            var registry = new Registry(typeof(EditMetadataCommand).Assembly);
            var document = (HostDocument)application.Document;
            document.CurrentContentsView = new TableOfContents();
            var command = (EditMetadataCommand)System.Activator.CreateInstance(registry.Find("MetadataEditor.Toolbar.EditMetadataCommand"));
            ((ICommand)command).OnCreate(application);
            Assert.False(command.Enabled);

            // A layer with metadata makes the command ready, but the host sees it disabled while the suite's
            // extension is off, and a click stops at the licence check: no editor opens.
            document.CurrentContentsView.SelectedItem = new FeatureLayerClass { Valid = true, DataSourceName = new MetadataToolbarTests.ReadOnlySource() };
            Assert.True(command.Enabled);
            Assert.False(((ICommand)command).Enabled);
            ((ICommand)command).OnClick();
            Assert.Empty(Application.OpenForms.OfType<MetadataEditorForm>());
        }
    }
}
