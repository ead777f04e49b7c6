// Part 026, Tools: the many-to-one tools' output storage (the output path by the workspace's kind) and tolerance
// (kept non-negative, converted into the units of the output's spatial reference).
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.Utils.AL;
using Xunit;

namespace IxdaVan.Tests.Tools
{
    public class Many2OneTests
    {
        [Fact]
        public void AShapefileOutputIsNamedInItsFolder()
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "out");
            var storage = new OutputStorage();
            storage.InitFromGpTool(new WorkspaceClass(folder, new ShapefileWorkspaceFactoryClass(), esriWorkspaceType.esriFileSystemWorkspace), "roads");

            Assert.Equal(GxTableType.GxShapefileTableType, storage.TableType);
            Assert.Equal(System.IO.Path.Combine(folder, "roads.shp"), storage.Path);
        }

        [Fact]
        public void AToleranceIsConvertedIntoTheUnitsOfTheSpatialReference()
        {
            double feet = 0.3048;
            var unit = new LinearUnitClass();
            unit.DefineEx("Foot", null, null, null, ref feet);
            var tolerance = new Tolerance { Value = 2, Units = esriUnits.esriKilometers };

            Assert.Equal(2000 / 0.3048, tolerance.Convert(new ProjectedCoordinateSystemClass { CoordinateUnit = unit }), 6);
            tolerance.Value = -1;
            tolerance.Units = esriUnits.esriUnitsLast;
            Assert.Equal((0.0, esriUnits.esriUnknownUnits, false), (tolerance.Value, tolerance.Units, tolerance.HasValue));
        }
    }
}
