using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan.Host;
using SoldeVik.AttributeInfo.Independent.Entities;
using IxdaVan.Tests.SoldeVikCommon;
using Xunit;

namespace IxdaVan.Tests.AttributeTable
{
    [Collection("WinForms")]
    public class AttributeGridTests
    {
        private static readonly Assembly Product = typeof(SoldeVik.AttributeInfo.OpenTableInForm).Assembly;

        private static object Call(object target, string name, params object[] args)
        {
            try { return target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args); }
            catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
        }

        private static object Get(object target, string name) =>
            target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        private static object New(string type, params object[] args) =>
            Activator.CreateInstance(Product.GetType(type), BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, args, null);

        /// <summary>A presenter over the table, as the tabbed control makes it for a tab, with its grid attached.</summary>
        private static object Present(HostApplication application, MemoryTable table)
        {
            var extension = application.Extensions.Values.First(x => x.GetType().Name == "AttributeGridPersistenceExtension");
            var manager = Product.GetType("AttributeTable.IDescriptionProvider").GetProperty("Description").GetValue(extension);
            var context = New("AttributeTable.ToolContext", manager, table, application.Document, null, null, application);
            var control = New("SoldeVik.AttributeInfo.UI.TabbedAttrTableControl");
            Call(control, "AddTab", context, "t", "t", false, null);
            var presenter = Call(control, "GetPresenter", "t");
            Control grid = ((Control)control).Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).SelectMany(c => c.Controls.Cast<Control>()).First(c => c.GetType().Name == "AttributeGrid");
            Call(presenter, "AttachGrid", true, grid);
            return presenter;
        }

        private static object Cell(object presenter, int column, int row) => Call(presenter, "GetCellValue", column, row, -1);

        private static void WithGrid(Action<MemoryTable, object> test)
        {
            var application = new HostApplication();
            using (new HostWindow(new Registry(Product), application))
            try
            {
                var table = new MemoryTable(MemoryTable.Field("OID", esriFieldType.esriFieldTypeOID), MemoryTable.Field("NAME"), MemoryTable.Field("SHAPE", esriFieldType.esriFieldTypeGeometry))
                    .Add(1, "b").Add(2, "c").Add(3, "a");
                test(table, Present(application, table));
            }
            finally { application.Visible = false; }
        }

        private static void Set(object target, string name, object value) =>
            target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        private static string[] Names(object presenter, int column) =>
            Enumerable.Range(0, (int)Get(presenter, "Count")).Select(row => (string)Cell(presenter, column, row)).ToArray();

        [Fact]
        public void TheGridShowsTheTablesFieldsAndHidesAColumnInTheLayersFieldInfo()
        {
            WithGrid((table, presenter) =>
            {
                var columns = (IList<ColumnInfo>)Get(presenter, "Columns");
                Assert.Equal(new[] { "OID", "NAME", "SHAPE" }, columns.Select(c => c.Name));
                Assert.Equal(new[] { "b", "c", "a" }, Names(presenter, 1));

                Call(presenter, "SetColumnFormat", 1, Enum.ToObject(Product.GetType("AttributeTable.ItemKind"), 1), false);
                Assert.False(table.Infos[1].Visible);
                Assert.True(table.Infos[0].Visible);
            });
        }

        [Fact]
        public void RowsAreSortedByAFieldBothWaysAndNotByTheShape()
        {
            WithGrid((table, presenter) =>
            {
                var columns = (IList<ColumnInfo>)Get(presenter, "Columns");
                Set(presenter, "SortingOptions2", new List<SortingOption> { new SortingOption(0, true, columns[1]) });
                Assert.Equal(new[] { "a", "b", "c" }, Names(presenter, 1));
                Set(presenter, "SortingOptions2", new List<SortingOption> { new SortingOption(0, false, columns[1]) });
                Assert.Equal(new[] { "c", "b", "a" }, Names(presenter, 1));

                Set(presenter, "SortingOptions2", new List<SortingOption> { new SortingOption(0, true, columns[2]) });
                Assert.Empty((IList<SortingOption>)Get(presenter, "SortingOptions2"));
                Assert.Equal(new[] { "b", "c", "a" }, Names(presenter, 1));
            });
        }

        [Fact]
        public void ShowingSelectedRowsOnlyFiltersTheGridUntilSwitchedOff()
        {
            WithGrid((table, presenter) =>
            {
                Call(presenter, "ShowSelectedOnly", new List<int> { 3 });
                Assert.Equal(new[] { "a" }, Names(presenter, 1));
                Set(presenter, "IsModified", false);
                Assert.Equal(3, (int)Get(presenter, "Count"));
            });
        }
    }
}
