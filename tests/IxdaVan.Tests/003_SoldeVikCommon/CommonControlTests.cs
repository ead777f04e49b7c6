using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using IxdaVan.Host;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    [Collection("WinForms")]
    public class CommonControlTests
    {
        [Fact]
        public void TheFieldsSelectorListsTheTableFieldsThatPassItsFilterWithNoneChecked()
        {
            using (var selector = new FieldsSelectorControl())
            {
                selector.AttributeTable = new MemoryTable(MemoryTable.Field("NAME"), MemoryTable.Field("SHAPE", esriFieldType.esriFieldTypeGeometry));
                Assert.Equal(new[] { "NAME", "SHAPE" }, selector.Fields.Select(f => f.Name));

                selector.FilterField = f => f.Type != esriFieldType.esriFieldTypeGeometry;
                Assert.Equal(new[] { "NAME" }, selector.Fields.Select(f => f.Name));
                Assert.Empty(selector.SelectedFields);
            }
        }

        [Fact]
        public void TheSplitButtonTakesCommandsOnlyWithASeparatorBeforeAGroupAndTheFirstAsActive()
        {
            object missing = Type.Missing;
            var menu = new HostCommandItem(new UIDClass { Value = "menu" });
            menu.Add(new UIDClass { Value = "inner" }, ref missing);
            var first = new HostCommandItem(new UIDClass { Value = "first" }, "First");
            var second = new HostCommandItem(new UIDClass { Value = "second" }, "Second") { Group = true };
            using (var button = new SplitButton())
            {
                Assert.False(button.AddCommandItem(menu));
                Assert.True(button.AddCommandItem(first));
                Assert.True(button.AddCommandItem(second));

                Assert.Equal(new[] { "First", "", "Second" }, button.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.IsType<ToolStripSeparator>(button.ContextMenuStrip.Items[1]);
                Assert.Same(first, button.ActiveItem.Tag);
            }
        }
    }
}
