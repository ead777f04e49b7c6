using System.Linq;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.UI.Panels;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    [Collection("WinForms")]
    public class PanelTests
    {
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void TheDescriptionPanelShowsTheAbstractAndWritesTheEditBack()
        {
            var manager = MetadataManagerTests.Load("<idinfo><descript><abstract>Roads</abstract><langdata>en</langdata><purpose>Routing</purpose></descript></idinfo>");
            using (var panel = new DescriptPanel())
            {
                panel.SetMetadata(panel.GetRelatedDataFrom(manager));
                var text = Find<TextBox>(panel, "textBox_Abstract");
                Assert.Equal("Roads", text.Text);
                Assert.False(panel.IsDataDirty);

                text.Text = "Roads and tracks";
                Assert.True(panel.IsDataDirty);
                panel.SetRelatedDataTo(manager, panel.GetMetadata());
            }
            Assert.Equal("Roads and tracks", manager.GetDescriptData().Abstract);
            Assert.Equal("Routing", manager.GetDescriptData().Purpose);
        }

        [Fact]
        public void TheCoordinateSystemPanelKeepsTheGeographicSystemAndSwitchesToALocalOne()
        {
            var manager = MetadataManagerTests.Load("<spref><horizsys><geograph><latres>0.5</latres><longres>0.25</longres><geogunit>Decimal degrees</geogunit></geograph></horizsys></spref>");
            using (var panel = new HorizontalCoordinateSystemPanel())
            {
                panel.SetMetadata(panel.GetRelatedDataFrom(manager));
                var shown = (HorizontalCoordinateSystemData)panel.GetMetadata();
                Assert.True(shown.IsGeograph);
                Assert.Equal("0.25", shown.Geograph.Longres);

                Find<ComboBox>(panel, "mCoordinateSystemType").SelectedIndex = 2;
                panel.SetRelatedDataTo(manager, panel.GetMetadata());
            }
            var written = manager.GetHorizontalCoordinateSystemData();
            Assert.True(written.IsLocal);
        }
    }
}
