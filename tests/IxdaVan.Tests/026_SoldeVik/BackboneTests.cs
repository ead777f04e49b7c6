// Part 026: the classes the host creates and that connect the suite to the start.
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.SystemUI;
using IxdaVan.Host;
using SoldeVik.IxdaVan.ArcGIS.GeoRss;
using SoldeVik.IxdaVan.ArcGIS.Toolbar;
using SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus;
using Xunit;

namespace IxdaVan.Tests.Backbone
{
    public class BackboneTests
    {
        [Fact]
        public void TheHostFindsTheRegisteredToolbarAndReadsItsItems()
        {
            var registry = new Registry(typeof(SoldeVikToolbar).Assembly);
            Assert.Contains(typeof(SoldeVikInteractiveToolbar), registry.InCategory(MxCommandBars.Keys));

            var toolbar = (IToolBarDef)System.Activator.CreateInstance(registry.Find("{C5445C38-254D-4814-A0B5-B7B722C33DB3}"));
            var item = new HostItemDef();
            toolbar.GetItemInfo(1, item);
            Assert.Equal(("SoldeVik.IxdaVan.ArcGIS.CircleBuffer", true), (item.ID, item.Group));
        }

        [Fact]
        public void AMenuRegistersAsAPaletteWithItsCaptionFromTheToolsResources()
        {
            var registry = new Registry(typeof(GoToMenu).Assembly);
            Assert.Contains(typeof(GoToMenu), registry.InCategory(MxPalettes.Keys));

            var menu = new GoToMenu();
            var item = new HostItemDef();
            menu.GetItemInfo(6, item);
            Assert.Equal(("63655", 7, "SoldeVik.IxdaVan.ArcGIS.GoToXYTool"), (menu.Caption, menu.ItemCount, item.ID));
        }

        [Fact]
        public void TheGeoRssConnectionMenuGivesItsItemsWithTheGroupItBegins()
        {
            var menu = new GeoRssConnectionContextMenu();
            var item = new HostItemDef();
            menu.GetItemInfo(2, item);
            Assert.False(item.Group);
            menu.GetItemInfo(3, item);
            Assert.Equal(("SoldeVik.IxdaVan.CommandTag.GeoRssConnectionPropertiesCommand", 1, true), (item.ID, item.SubType, item.Group));
        }
    }
}
