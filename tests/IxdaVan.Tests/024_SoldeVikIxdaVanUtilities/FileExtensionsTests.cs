using System.Collections.Generic;
using SoldeVik.IxdaVan.Utilities;
using Xunit;

namespace IxdaVan.Tests.Utilities
{
    public class FileExtensionsTests
    {
        [Fact]
        public void ExtensionsMatchWithOrWithoutDotAndCase()
        {
            Assert.True(FileExtensions.Equals(" .SHP ", FileExtensions.Shp));
            Assert.False(FileExtensions.Equals(null, FileExtensions.Shp));

            var rasters = new Dictionary<string, int>(new FileExtensions.FileExtensionEqualityComparer()) { { FileExtensions.Tif, 1 } };
            Assert.Equal(1, rasters[".TIF"]);
        }

        [Fact]
        public void AppendAndTrimExtensionOnAPath()
        {
            Assert.Equal("/data/roads.shp", "/data/roads".AppendExtension(".shp"));
            Assert.Equal("kml", "..kml".TrimExtension());
        }
    }
}
