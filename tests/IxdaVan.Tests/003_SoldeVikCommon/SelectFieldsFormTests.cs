using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.UI;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    [Collection("WinForms")]
    public class SelectFieldsFormTests
    {
        [Fact]
        public void TheFieldsTheFilterLetsThroughAreListedAndTheTickedOnesChosen()
        {
            var rows = new MemoryTable(MemoryTable.Field("NAME"), MemoryTable.Field("CODE"), MemoryTable.Field("LOCKED", editable: false));
            var table = new StandaloneTableClass { Name = "Parcels", Valid = true, Table = rows, AttributeTable = rows };
            using (var form = new SelectFieldsForm())
            {
                form.AttributeTables = new[] { table };
                form.FilterField = f => f.Editable;
                form.Show();
                Assert.Equal(new[] { "NAME", "CODE" }, form.Fields.Select(f => f.Name));

                var list = form.Controls.Find("lv_AvailableFields", true).OfType<ListView>().Single();
                list.Items["CODE"].Checked = true;
                form.Controls.Find("_okButton", true).OfType<Button>().Single().PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("CODE", form.SelectedFields.Single().Name);
            }
        }
    }
}
