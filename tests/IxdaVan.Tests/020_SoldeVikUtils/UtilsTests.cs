using System;
using System.ComponentModel;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using Xunit;
using SpatialReference = SoldeVik.Utils.AL.SpatialReference;

namespace IxdaVan.Tests.SoldeVikUtils
{
    public class UtilsTests
    {
        [Fact]
        public void UnitsConvertByTheirConversionFactorsAndMatchTheHostsUnits()
        {
            Assert.Equal(0.3048, UnitConverter.MetersPerUnit(Units.Feet), 10);
            Assert.Equal(1609.3472, UnitConverter.MetersPerUnit(esriUnits.esriMiles), 10);
            Assert.Equal(Units.Meters, UnitConverter.ConvertToUnits(esriUnits.esriMeters));
            Assert.Equal(esriAreaUnits.esriHectares, UnitConverter.ConvertToEsriUnits(XtAreaUnits.Hectares));
        }

        [Fact]
        public void UnitsWithoutALengthOrOutsideTheEnumerationAreRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => UnitConverter.MetersPerUnit(Units.DecimalDegrees));
            Assert.Throws<ArgumentOutOfRangeException>(() => UnitConverter.ConvertToUnits(esriUnits.esriUnitsLast));
            Assert.Throws<InvalidEnumArgumentException>(() => UnitConverter.ConvertToUnits((esriUnits)99));
        }

        [Fact]
        public void FieldNamesThatClashWithTakenNamesAreRenamed()
        {
            var result = FieldNameValidator.Validate(new[]
            {
                new FieldNameValidator.FieldDescription("AREA", esriFieldType.esriFieldTypeDouble),
                new FieldNameValidator.FieldDescription("Name", esriFieldType.esriFieldTypeString),
            }, new[] { "area" }, (IWorkspace)null);

            Assert.Equal("Name", result.NewNames[1]);
            Assert.NotEqual("AREA", result.NewNames[0]);
            Assert.StartsWith("AREA", result.NewNames[0]);
            Assert.Equal(result.NewNames[0], result.FixedFieldsDescriptions[0].Name);
        }

        [Fact]
        public void SpatialReferencePrecisionIsConvertedOnlyWhereTheWorkspaceDiffers()
        {
            var workspace = new ShapefileWorkspaceFactoryClass().OpenFromFile("/data/roads", 0);
            var high = new UnknownCoordinateSystemClass { IsHighPrecision = true };
            var low = new UnknownCoordinateSystemClass();

            Assert.True(SpatialReference.IsNullOrUnknown(null));
            Assert.True(high.IsHighPrecisionSpatialReference());
            Assert.True(high.ShouldConvertSpatialReferencePrecisionFor(workspace));
            Assert.False(low.ShouldConvertSpatialReferencePrecisionFor(workspace));
            Assert.Throws<ArgumentNullException>(() => low.ShouldConvertSpatialReferencePrecisionFor(null));
        }

        [Fact]
        public void WorkspacesAreEqualByFactoryAndPath()
        {
            var shapefiles = new ShapefileWorkspaceFactoryClass();
            var roads = shapefiles.OpenFromFile("/data/Roads", 0);

            Assert.True(WorkspaceExtensions.Equals(roads, shapefiles.OpenFromFile("/DATA/roads", 0)));
            Assert.False(WorkspaceExtensions.Equals(roads, shapefiles.OpenFromFile("/data/Rivers", 0)));
            Assert.False(WorkspaceExtensions.Equals(roads, new CadWorkspaceFactoryClass().OpenFromFile("/data/Roads", 0)));
        }
    }
}
