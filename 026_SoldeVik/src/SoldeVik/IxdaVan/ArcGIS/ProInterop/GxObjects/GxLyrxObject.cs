/*
 * Catalog item for a layer file whose layer is read through LayerFile. The first Layer read opens
 * the file at _path, serializes the layer into _layerStream, and returns it. Later reads rebuild
 * the layer from that stream instead of reopening the file. Refresh and Close drop the stream, so
 * the next read goes back to disk. COM registration adds the class key through GxRootObjects, and
 * EditProperties shows a layer property sheet built from the same Layer getter.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils.AL;
using System;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.ArcGIS.ProInterop;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects
{
    /// <summary>
    /// The fixed Guid is what the inherited ClassID reports and what the register functions write
    /// under the CLSID key.
    /// </summary>
    [ComVisible(true)]
    [Guid("8115CAC4-592A-4735-ACDD-709A1267E864")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects.GxLyrxObject")]
    public sealed class GxLyrxObject : GxBaseObject, IGxLayerSource, IGxLayer, IGxFile
    {
        /// <summary>
        /// Stays null until a Layer read opens the file and persists the layer, and goes back to
        /// null whenever ReleaseLayerFile runs.
        /// </summary>
        private IStream _layerStream;

        #region Custom GxObject plugin registration routines
        [ComRegisterFunction, ComVisible(false)]
        private static void RegisterFunction(System.Type registerType)
        {
            // The doubled braces in the format string yield literal braces around the default GUID
            // text, giving a key such as HKEY_CLASSES_ROOT\CLSID\{8115cac4-...}.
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

        public GxLyrxObject(string path)
            : base(path, Resources.Lyrx16, Resources.Lyrx32)
        {
        }

        /// <summary>
        /// Return category string
        /// </summary>
        public override string Category
        {
            get { return Resources.Lyrx_Category; }
        }

        /// <summary>
        /// Return resource context menu.
        /// </summary>
        public override UID ContextMenu
        {
            get { return UIDUtils.GetUid<LyrxContextMenu>(); }
        }

        /// <summary>
        /// Return internal object name of ID that will be used to construct a layer file to represent this catalog object.
        /// </summary>
        public override IName InternalObjectName
        {
            get { return new LyrxObjectName(_path); }
        }

        /// <summary>
        /// The EditProperties method edits the properties of the Gx Object. The method is called when the user 
        /// selects a menu item that is associated with this method.
        /// </summary>
        public override void EditProperties(int hParent)
        {
            // This read can open the file from disk when nothing is cached; if no layer comes
            // back, no dialog is shown.
            var layer = Layer;

            if (layer == null)
                return;

            var layers = new SetClass();
            layers.Add(layer);

            var propertySheet = new ComPropertySheetClass
            {
                Title = Resources.Lyrx_Properties_Caption,
                HideApplyButton = true
            };

            // The category list is cleared first so the sheet shows only pages registered under
            // the single layer-properties category added next.
            propertySheet.ClearCategoryIDs();
            propertySheet.AddCategoryID(new UIDClass
            {
                Value = "{34B37BCA-9951-45a4-951C-204E03B6164B}"// esriCarto.LayerPropertiesCategory
            });

            propertySheet.EditProperties(layers, hParent);
        }

        /// <summary>
        /// Dropping the cached stream makes the next Layer read reopen the file, so changes made on
        /// disk become visible.
        /// </summary>
        public override void Refresh()
        {
            ReleaseLayerFile();
        }

        #region IGxLayerSource
        public ILayer Layer
        {
            get
            {
                ILayer layer = null;
                if (_layerStream != null)
                {
                    // With a cached stream, the layer is rebuilt from the serialized copy rather
                    // than by opening the file again.
                    layer = StreamUtilities.LoadFromStream<ILayer>(_layerStream);
                }
                else
                {
                    // Load the lyrx file
                    var layerFile = new SoldeVik.IxdaVan.ArcGISProInterop.LayerFile();
                    layerFile.Open(_path);
                    layer = layerFile.Layer;

                    // Force loading the output layer
                    try
                    {
                        // If the cast or the save fails, the cache is cleared and the layer just
                        // opened is still returned, so every later read reopens the file.
                        var persistStream = (IPersistStream)layer;

                        _layerStream = StreamUtilities.SaveToStream(persistStream);
                    }
                    catch (Exception)
                    {
                        ReleaseLayerFile();
                    }
                }

                return layer;
            }
            // Assigned values are ignored, and the layer always comes from the file or the cache.
            set
            {
                // Not implemented
            }
        }
        #endregion

        #region IGxLayer
        public void New()
        {
            // Not implemented
        }

        public void Open()
        {
            // Not implemented
        }

        public void Close(bool saveChanges)
        {
            // saveChanges is ignored; closing only drops the cached stream.
            ReleaseLayerFile();
        }

        public void Edit()
        {
            // Not implemented
        }

        public void Save()
        {
            // Not implemented
        }
        #endregion

        #region IGxFile
        public string Path
        {
            get
            {
                return _path;
            }
            // The path cannot be set through this property and changes only through Rename in the
            // base class.
            set
            {
                // Not implemented
            }
        }
        #endregion

        /// <summary>
        /// Release layer file
        /// </summary>
        private void ReleaseLayerFile()
        {
            try
            {
                if (_layerStream != null)
                {
                    // Releases every runtime wrapper reference to the COM stream at once. The
                    // field is cleared after the release, and any exception is swallowed, so
                    // Refresh and Close never fail at this step.
                    Marshal.FinalReleaseComObject(_layerStream);
                }

                _layerStream = null;
            }
            catch
            {
                // Not concerned
            }
        }
    }
}
