using System.Linq;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.UI.Panels;
using Xunit;

namespace IxdaVan.Tests.MetadataStandardsNAP
{
    [Collection("WinForms")]
    public class ListEditorPanelTests
    {
        private class RangeList : MD_RangeDimensionListPanel
        {
            public void Add(int type) { cbType.SelectedIndex = type; btAdd.PerformClick(); }
            public void Remove(int item) { ccRDList.SelectedIndex = item; btRemove.PerformClick(); }
        }

        [Fact]
        public void ItemsAddedAndRemovedReachTheData()
        {
            using (var form = new Form())
            {
                var list = new RangeList();
                form.Controls.Add(list);
                form.Show();
                list.Metadata = new[] { new MD_RangeDimension { SequenceIdentifier = "1" } };

                list.Add(1);
                var band = list.Controls.Find("tbSeqId", true).First(c => c.Visible && c.Parent.Visible);
                band.Text = "2";
                list.Add(0);
                list.Remove(0);

                var items = list.Metadata.Cast<MD_RangeDimension>().ToList();
                Assert.Equal(2, items.Count);
                Assert.IsType<MD_Band>(items[0]);
                Assert.Equal("2", items[0].SequenceIdentifier);
                Assert.IsType<MD_RangeDimension>(items[1]);
            }
        }
    }
}
