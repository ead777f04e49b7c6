using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    [Collection("WinForms")]
    public class FieldsSelectorTests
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
    }
}
