using System.IO;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.UI.Forms;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    // A metadata document opened in the editor: the layout's panels each show their part of the document.
    [Collection("WinForms")]
    public class MetadataEditorFormTests
    {
        [Fact]
        public void TheOpenedDocumentsHistoryIsShownInTheLayoutsPanel()
        {
            var written = new MetadataEditorTests.Manager();
            written.SetHistoryData(new HistoryData.Entry { Changeset = "0", Comment = "created" });
            string xml = null;
            written.MetadataSaving += (sender, e) => xml = e.Metadata;
            written.Save();

            var document = new MetadataEditorTests.Manager();
            document.SetXml(xml);
            using (var form = new MetadataEditorForm { Manager = document })
            {
                MetadataEditorCreator.InitializeSettings(form, new MetadataEditorInitSettings
                {
                    AssemblyFile = Path.GetFileName(typeof(MetadataEditorTests.HistoryPanel).Assembly.Location),
                    Groups = new[] { new GroupPanelSettings { GroupName = "General", Settings = new[] { new PanelSettings { Name = "History", Type = typeof(MetadataEditorTests.HistoryPanel).FullName } } } }
                });
                form.Show();

                var tree = (TreeView)form.GetType().GetField("tvPanels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                var panel = (MetadataEditorTests.HistoryPanel)tree.Nodes[0].Nodes[0].Tag;
                Assert.Equal("History", panel.Text);
                Assert.Equal("created", ((HistoryData)panel.Shown).Log.Single().Comment);
            }
        }
    }
}
