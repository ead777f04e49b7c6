// Part 026, BriteTra: which fields a KML export can extrude by (numeric) and write as text.
using BriteTra.ExportToKml;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace IxdaVan.Tests.BriteTra
{
    public class KmlTests
    {
        [Theory]
        [InlineData(esriFieldType.esriFieldTypeDouble, true, true)]
        [InlineData(esriFieldType.esriFieldTypeOID, false, true)]
        [InlineData(esriFieldType.esriFieldTypeXML, false, false)]
        public void AFieldIsExtrudedByOnlyWhenNumericAndWrittenOnlyWhenItHasText(esriFieldType type, bool numeric, bool text)
        {
            Assert.Equal((numeric, text), (KmlFieldUtils.IsNumeric(type), KmlFieldUtils.IsConvertibleToString(type)));
        }
    }
}
