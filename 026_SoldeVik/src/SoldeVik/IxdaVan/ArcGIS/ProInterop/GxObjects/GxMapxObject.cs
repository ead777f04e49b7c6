using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGIS.ProInterop;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects
{
    [ComVisible(true)]
    [Guid("81096B9E-1941-47BA-A49D-B7373BA5DD02")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects.GxMapxObject")]
    public sealed class GxMapxObject : GxBaseObject, IGxLayerSource, IGxMap, IGxMapPageLayout
    {
        private IStream _mapStream;
        private IPageLayout _pageLayout;

        #region Custom GxObject plugin registration routines
        [ComRegisterFunction, ComVisible(false)]
        private static void RegisterFunction(System.Type registerType)
        {
            GxRootObjects.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        /// <summary>
        /// Required method for unregistration.
        /// </summary>
        /// <param name="registerType">The register type.</param>
        [ComUnregisterFunction, ComVisible(false)]
        private static void UnregisterFunction(System.Type registerType)
        {
            GxRootObjects.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }
        #endregion

        public GxMapxObject(string path)
            : base(path, Resources.Mapx16, Resources.Mapx32)
        {
        }

        /// <summary>
        /// Return category string
        /// </summary>
        public override string Category
        {
            get { return Resources.Mapx_Category; }
        }

        /// <summary>
        /// Return resource context menu.
        /// </summary>
        public override UID ContextMenu
        {
            get { return UIDUtils.GetUid<MapxContextMenu>(); }
        }

        /// <summary>
        /// Return internal object name of ID that will be used to construct a layer file to represent this catalog object.
        /// </summary>
        public override IName InternalObjectName
        {
            get { return new MapxObjectName(_path); }
        }

        /// <summary>
        /// The EditProperties method edits the properties of the Gx Object. The method is called when the user 
        /// selects a menu item that is associated with this method.
        /// </summary>
        public override void EditProperties(int hParent)
        {
            var map = Map;

            if (map == null)
                return;

            var maps = new SetClass();
            maps.Add(map);

            var propertySheet = new ComPropertySheetClass
            {
                Title = Resources.Mapx_Properties_Caption,
                HideApplyButton = true
            };

            propertySheet.EditProperties(maps, hParent);
        }

        public override void Refresh()
        {
            ReleaseMapFile();
            _pageLayout = null;
        }

        /// <summary>
        /// Returns the page layout from the map document
        /// </summary>
        public IPageLayout PageLayout
        {
            get
            {
                if (_pageLayout == null)
                {
                    try
                    {
                        var map = Map;
                        var pageLayout = new PageLayoutClass();

                        var maps = new MapCollection();
                        maps.Add(map);

                        pageLayout.ReplaceMaps(maps);
                        pageLayout.Page.FormID = esriPageFormID.esriPageFormA4;
                        pageLayout.Page.QuerySize(out var width, out var height);

                        // Add the map to the page layout
                        var mapFrame = new MapFrameClass
                        {
                            Map = map,
                            Geometry = GeometryUtils.CreatePolygon(0.5, 0.5, width - 1, height - 1)
                        };
                        ((IGraphicsContainer)pageLayout).AddElement(mapFrame, 0);

                        _pageLayout = pageLayout;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "gxMapx.PageLayout");
                    }
                }

                return _pageLayout;
            }
        }

        /// <summary>
        /// Returns the map from the map document
        /// </summary>
        public IMap Map
        {
            get
            {
                IMap map = null;

                if (_mapStream != null)
                {
                    map = StreamUtilities.LoadFromStream<IMap>(_mapStream);
                }
                else
                {
                    // Load the mapx file
                    var mapFile = new MapDocumentLoader();
                    mapFile.Load(_path);
                    map = mapFile.Map;

                    // Force loading the output map
                    try
                    {
                        var persistStream = (IPersistStream)map;

                        _mapStream = StreamUtilities.SaveToStream(persistStream);
                    }
                    catch (Exception)
                    {
                        ReleaseMapFile();
                    }
                }

                return map;
            }
        }

        /// <summary>
        /// Release map file
        /// </summary>
        private void ReleaseMapFile()
        {
            if (_mapStream != null)
            {
                Marshal.FinalReleaseComObject(_mapStream);
            }

            _mapStream = null;
        }
    }
}
