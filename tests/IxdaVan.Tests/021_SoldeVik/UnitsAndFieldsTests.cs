// Part 021: the area unit conversion and the field type helpers that tools call.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.AL;
using Xunit;

namespace IxdaVan.Tests.Core
{
    public class UnitsAndFieldsTests
    {
        [Fact]
        public void AreaIsConvertedToTheUnitsOfTheTargetSpatialReference()
        {
            var area = new XtAreaParameter("Buffer", "min_area") { Area = 2.5, XtAreaUnits = XtAreaUnits.Hectares };
            Assert.Equal(esriAreaUnits.esriHectares, area.AreaUnits);
            Assert.Equal("2.5 Hectares", area.ValueAsText);

            var values = new ArrayClass();
            values.Add(area.GpParameter.GpParameter);
            area.GpParameter.Index = 0;
            var feet = new ProjectedCoordinateSystemClass { CoordinateUnit = new LinearUnitClass { MetersPerUnit = 0.3048 } };
            Assert.Equal(25000 / (0.3048 * 0.3048), area.GpParameter.ConvertValue(values, feet), 6);
        }

        [Fact]
        public void FieldTypesMapToTheHostsAndAreCompatibleAsTheirRulesSay()
        {
            Assert.Equal(XtFieldType.SmallInteger, esriFieldType.esriFieldTypeSmallInteger.ToXtFieldType());
            Assert.Equal(esriFieldType.esriFieldTypeGlobalID, XtFieldType.GlobalID.ToEsriFieldType());
            Assert.True(XtFieldType.SmallInteger.IsCompatibleWith(XtFieldType.Double));
            Assert.True(XtFieldType.Date.IsCompatibleWith(XtFieldType.String));
            Assert.False(XtFieldType.Double.IsCompatibleWith(XtFieldType.Integer));
            Assert.False(XtFieldType.Geometry.IsCompatibleWith(XtFieldType.String));
            Assert.True(XtFieldType.Integer.IsSubtype(XtFieldType.Double));
            Assert.False(XtFieldType.Double.IsSubtype(XtFieldType.Single));
        }
    }
}
