using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.AL;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    public class CatalogFilterTests
    {
        [Fact]
        public void TheCompositeFilterTakesWhatAnySubfilterTakesAndTheWorkspaceFilterFoldersAndFeatureDatasets()
        {
            var filter = new GxCompositeFilter(new GxFilterFileFolderClass(), new GxWorkspaceFilter());

            Assert.True(filter.CanDisplayObject(new Folder()));
            Assert.True(filter.CanDisplayObject(new Dataset { Type = esriDatasetType.esriDTFeatureDataset }));
            Assert.False(filter.CanDisplayObject(new Dataset { Type = esriDatasetType.esriDTTable }));
            var result = esriDoubleClickResult.esriDCRDefault;
            Assert.True(filter.CanChooseObject(new Folder(), ref result));
            Assert.False(new GxCompositeFilter().CanChooseObject(new Folder(), ref result));
        }

        private class Item : IGxObject
        {
            public string Name => "item";
            public string Category => "";
            public UID ClassID => null;
            public IGxObject Parent => null;
            public bool IsValid => true;
        }

        private class Folder : Item, IGxFolder
        {
        }

        private class Dataset : Item, IGxDataset
        {
            public esriDatasetType Type { get; set; }
        }
    }
}
