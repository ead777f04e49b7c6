// Part 026, BriteTra: how an attribute export writes a field's value as text.
using System;
using BriteTra.Executors;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace IxdaVan.Tests.BriteTra
{
    public class ExportFieldTests
    {
        private static FieldInfo Field(esriFieldType type) => new FieldInfo(new FieldClass { Name = "f", Type = type });

        [Fact]
        public void AValueIsWrittenAsTextUnlessItIsEmptyOrBinary()
        {
            Assert.Equal("12", Field(esriFieldType.esriFieldTypeInteger).AsString(12));
            Assert.Equal("{A}", Field(esriFieldType.esriFieldTypeGUID).AsString(new UIDClass { Value = "{A}" }));
            Assert.Equal("", Field(esriFieldType.esriFieldTypeString).AsString(DBNull.Value));
            Assert.Equal("", Field(esriFieldType.esriFieldTypeBlob).AsString(new byte[1]));
            Assert.Throws<ArgumentNullException>(() => new FieldInfo(null));
        }
    }
}
