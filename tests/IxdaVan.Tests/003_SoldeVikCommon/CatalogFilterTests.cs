using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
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

        [Fact]
        public void TheStylelessDialogHandsItsSettingsToTheHostDialogAndRunsItOnItsOwnThread()
        {
            var dialog = new StylelessGxDialog();
            var filter = new GxWorkspaceFilter();
            dialog.AddFilter(filter, true);
            dialog.Name = "output";

            Assert.Same(filter, dialog.ObjectFilter);
            Assert.Equal("output", ((GxDialogClass)dialog.InnerDialog).Name);
            Assert.False(dialog.DoModalOpen(0, out var selection));
            Assert.Null(selection);
        }

        private class Item : IGxObject
        {
            public string Name => "item";
            public string Category => "";
            public string FullName => "item";
            public IName InternalObjectName => null;
            public UID ClassID => null;
            public IGxObject Parent => null;
            public bool IsValid => true;
            public string BaseName => Name;
            public void Attach(IGxObject parent, IGxCatalog pCatalog) { }
            public void Detach() { }
            public void Refresh() { }
        }

        private class Folder : Item, IGxFolder
        {
        }

        private class Dataset : Item, IGxDataset
        {
            public esriDatasetType Type { get; set; }
            IDataset IGxDataset.Dataset => throw new System.NotSupportedException();
        }
    }
}
