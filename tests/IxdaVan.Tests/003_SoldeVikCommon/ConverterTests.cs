using System;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    public class ConverterTests
    {
        [Fact]
        public void TheRestructurerCopiesEachRowThroughItsFieldMappingInOneSavedEdit()
        {
            var output = Table();
            var converter = Restructurer(Table().Add("alpha one", Point(1, 1)).Add("bETA", Point(20, 20)), output, CapitalizationType.Word);

            converter.Execute(null);

            Assert.Equal(new object[] { "Alpha One", "Beta" }, output.Rows.Select(r => r.Values[0]));
            Assert.Equal(20, ((IPoint)output.Rows[1].Values[1]).X);
            Assert.True(output.Saved);
        }

        [Fact]
        public void TheIntersectRestructurerClipsToItsEnvelopeAndDropsWhatFallsOutside()
        {
            var output = Table();
            var envelope = new EnvelopeClass();
            envelope.PutCoords(0, 0, 10, 10);
            var converter = new IntersectTableRestructurer(Table().Add("in", Point(1, 1)).Add("out", Point(20, 20)).Add("edge", Point(10, 5)), envelope, false, false, null)
            {
                OutputTable = output,
                FieldMapping = new[] { new ConversionInfo(0), new ConversionInfo(1) }
            };

            converter.Execute(null);

            Assert.Equal(new object[] { "in", "edge" }, output.Rows.Select(r => r.Values[0]));
        }

        [Fact]
        public void ACancelledRunStopsBeforeTheNextRowAndDiscardsTheEdit()
        {
            var output = Table();
            var converter = Restructurer(Table().Add("a", Point(1, 1)).Add("b", Point(2, 2)), output);

            Assert.Throws<UserCancelException>(() => converter.Execute(new CancelAfter(4)));

            Assert.Single(output.Rows);
            Assert.False(output.Saved);
        }

        [Fact]
        public void AnEmptyInputIsSkippedAndANonEditableOutputFieldGetsNoValue()
        {
            var skipped = Table();
            var empty = new TableRestructer(Table(), true, false, null) { OutputTable = skipped, FieldMapping = new[] { new ConversionInfo(0) } };
            empty.Execute(null);
            Assert.True(empty.SkipLayer);
            Assert.Empty(skipped.Rows);

            var readOnly = new MemoryTable(MemoryTable.Field("NAME", editable: false));
            Restructurer(Table().Add("a", Point(1, 1)), readOnly).Execute(null);
            Assert.Null(readOnly.Rows.Single().Values[0]);
        }

        [Fact]
        public void ATransformationNeedsBothTablesAndAnOutputFieldForEachMappedOne()
        {
            Assert.ThrowsAny<Exception>(() => new TableTransformationInfo(Table(), null, new[] { 0 }));
            Assert.ThrowsAny<Exception>(() => new TableTransformationInfo(Table(), new MemoryTable(MemoryTable.Field("NAME")), new[] { 0, 1 }));
            Assert.Equal("SHAPE", new TableTransformationInfo(Table(), Table(), new[] { 1, 0 }).FindOutputField("NAME"));
        }

        private static MemoryTable Table()
        {
            return new MemoryTable(MemoryTable.Field("NAME"), MemoryTable.Field("SHAPE", esriFieldType.esriFieldTypeGeometry));
        }

        private static TableRestructer Restructurer(MemoryTable input, MemoryTable output, CapitalizationType capitalization = CapitalizationType.None)
        {
            var mapping = new[] { new ConversionInfo(0) { Capitalization = capitalization }, new ConversionInfo(1) };
            return new TableRestructer(input, false, false, null) { OutputTable = output, FieldMapping = mapping.Take(output.Fields.FieldCount).ToArray() };
        }

        private static IPoint Point(double x, double y)
        {
            var point = new PointClass();
            point.PutCoords(x, y);
            return point;
        }
    }
}
