/*
 * Defines three shortcut menus (package, layer and map) and two of the commands they list. Each
 * menu registers its CLSID key with both the Gx and Mx command-bar helpers on COM registration,
 * and fills its item list in the constructor by type name. The save-as-LYR command is enabled only
 * for a single selected layer object in Catalog. On execute it asks for a target path and writes a
 * layer file, bracketing that work with a statistics increment and release. The add-map command
 * appends the selected map object's map to the open ArcMap document and makes it the active view.
 */
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus
{
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.LpkxContextMenu"), Guid("84703E46-8435-46F2-B5E0-5E942B92E3A6")]
    public sealed class LpkxContextMenu : BaseMenu, IShortcutMenu
    {
        [ComVisible(false), ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false), ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        static void ArcGISCategoryRegistration(Type registerType)
        {
            // Doubled braces yield literal ones, e.g.
            // HKEY_CLASSES_ROOT\CLSID\{84703E46-8435-46F2-B5E0-5E942B92E3A6}; the unregister path
            // rebuilds the same string so both helpers drop the entry they were given.
            var clsid = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
            GxCommandBars.Register(clsid);
            MxCommandBars.Register(clsid);
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            var clsid = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
            GxCommandBars.Unregister(clsid);
            MxCommandBars.Unregister(clsid);
        }

        /// <summary>
        /// Items are added by full type name, which here matches each item's ProgId attribute (for
        /// example SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.SaveLyrxAsLyrMenuItem); the call order
        /// is the order the items appear.
        /// </summary>
        public LpkxContextMenu()
        {
			AddItem(typeof(SaveLyrxAsLyrMenuItem).FullName);
			AddItem(typeof(AddMapxToProjectMenuItem).FullName);
			AddItem(typeof(SaveLpkxAsLpkMenuItem).FullName);
        }

        public override string Caption => Resources.Lpkx_ContextMenu_Caption;

		public override string Name => Resources.Lpkx_ContextMenu_Name;

	}

	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.SaveLyrxAsLyrMenuItem"), Guid("82514DEB-C784-497D-B8B2-4576C5A18F5E")]
    public sealed class SaveLyrxAsLyrMenuItem : Commands.SoldeVikPaidCommand, IMenuItem2
    {
        public SaveLyrxAsLyrMenuItem()
        {
            // The command name is the full type name, the same string the menus pass to AddItem.
            _name = GetType().FullName;
            _caption = Resources.Lyrx_SaveAsLyr_Caption;
            _bitmap = Resources.Save;
            _toolTip = Resources.Lyrx_SaveAsLyr_TooltipHeading;
            _message = Resources.Lyrx_SaveAsLyr_Tooltip;
		}

		public override bool Enabled
        {
            get
            {
                try
                {
                    // Requires a Catalog application and exactly one layer object in the
                    // selection: none selected or two selected both give false.
                    return (Application as ESRI.ArcGIS.CatalogUI.IGxApplication) is var gx && gx != null &&
                        GxObjectUtils.GetSelection(gx).OfType<GxObjects.GxLyrxObject>().Count() == 1;
                }
                catch (Exception)
                {
                    // Any failure while reading the selection turns into a disabled item instead
                    // of an exception escaping the Enabled query.
                    return false;
                }
            }
        }

        public void OnPopup(ICommandBar pParentMenu) { }

        public void OnClose() { }

        protected override void DoExecute()
        {
            SaveAsLyr();
        }

        public void SaveAsLyr()
        {
            // Takes the first layer object in the selection and needs a non-null Layer; if any
            // check fails the method returns without showing a dialog.
            if ((Application as ESRI.ArcGIS.CatalogUI.IGxApplication) is var gx && gx != null &&
                GxObjectUtils.GetSelection(gx).OfType<GxObjects.GxLyrxObject>().FirstOrDefault() is GxObjects.GxLyrxObject lyrx &&
                    lyrx.Layer is var layer && layer != null)
            {
                var pathIn = lyrx.FullName;
                // Suggests the same base name with the new extension in the source folder, e.g.
                // C:\data\roads.lyrx gives roads.lyr in C:\data.
                var nameOut = System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(pathIn, @".lyr"));
                var saveFileDialog = new System.Windows.Forms.SaveFileDialog()
                {
                    InitialDirectory = System.IO.Path.GetDirectoryName(pathIn),
                    FileName = nameOut,
                    DefaultExt = @".lyr",
                    AddExtension = true,
                    CheckFileExists = false,
                    CheckPathExists = true,
                    CreatePrompt = false,
                    OverwritePrompt = true,
                    Filter = Resources.Lyrx_SaveAsLyr_Filter,
                    Title = Resources.Lyrx_SaveAsLyr_DialogTitle,
                };
                // Cancelling returns here, before the statistics increment, so no release call is
                // made either.
                if (saveFileDialog.ShowDialog(Win32Window.From(Application)) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // The finally block releases the statistics entry even when writing the layer file
                // throws; the exception itself still propagates to the caller.
                try
                {
                    global::IxdaVan.StatisticsRegistry.IncrementValue(Commands.SoldeVikCommandIndices.SaveLyrx.AsAttributeName(), Statistics.StatisticsPropertyType.SaveLyrx, 1);

                    var pathOut = saveFileDialog.FileName;

                    // Creates the layer file at the chosen path, copies the selected layer into
                    // it, then writes it; Save comes last so the file holds the replaced contents.
                    var lyrLayer = new ESRI.ArcGIS.Carto.LayerFileClass();
                    lyrLayer.New(pathOut);
                    lyrLayer.ReplaceContents(layer);
                    lyrLayer.Save();
                }
                finally
                {
                    // Releases under the same SaveLyrx attribute name that was incremented,
                    // passing false and an empty property-type array.
                    global::IxdaVan.StatisticsRegistry.ReleaseProperties(Commands.SoldeVikCommandIndices.SaveLyrx.AsAttributeName(), false, new Statistics.StatisticsPropertyType[0]);
                }
            }
        }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.AddMapxToProjectMenuItem"), Guid("8AED7EC5-DC5F-4DBE-A6CD-DC5F2851EAF8")]
    public sealed class AddMapxToProjectMenuItem : Commands.SoldeVikPaidCommand, IMenuItem2
    {
        public AddMapxToProjectMenuItem()
        {
            _name = GetType().FullName;
            _caption = Resources.Mapx_AddToProject_Caption;
            _bitmap = Resources.Add;
            _toolTip = Resources.Mapx_AddToProject_TooltipHeading;
            _message = Resources.Mapx_AddToProject_Tooltip;
		}

		/// <summary>
		/// Only checks for an ArcMap application; the selection and document are validated later
		/// inside AddDataFrame.
		/// </summary>
		public override bool Enabled => Application is ESRI.ArcGIS.ArcMapUI.IMxApplication;

		public void OnPopup(ICommandBar pParentMenu) { }

        public void OnClose() { }

        protected override void DoExecute()
        {
            AddDataFrame();
        }

        public void AddDataFrame()
        {
            // Every cast and null check must pass, including a selected object that is a map
            // object with a non-null Map; otherwise nothing is added.
            if ((Document as ESRI.ArcGIS.ArcMapUI.IMxDocument) is var mxDocument && mxDocument != null &&
                (Application as ESRI.ArcGIS.CatalogUI.IGxApplication) is var gx && gx != null &&
                gx.SelectedObject is GxObjects.GxMapxObject mapx && mapx != null &&
                mapx.Map is var map && map != null)
            {
                // The map is added to the document's collection first, and that updated collection
                // is then handed to the page layout so the layout holds the same set of maps.
                var maps = mxDocument.Maps;
                maps.Add(map);
                var view = map as ESRI.ArcGIS.Carto.IActiveView;
                mxDocument.PageLayout.ReplaceMaps(maps);
                // The contents view is refreshed after the layout change, and the new map is then
                // made the active view.
                mxDocument.CurrentContentsView.Refresh(mxDocument);
                mxDocument.ActiveView = view;
            }
        }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.LyrxContextMenu"), Guid("8671522B-B237-4622-A1E2-5D5DBB31C1D9")]
    public sealed class LyrxContextMenu : BaseMenu, IShortcutMenu
    {
        [ComVisible(false), ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false), ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        static void ArcGISCategoryRegistration(Type registerType)
        {
            var clsid = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
            GxCommandBars.Register(clsid);
            MxCommandBars.Register(clsid);
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            var clsid = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
            GxCommandBars.Unregister(clsid);
            MxCommandBars.Unregister(clsid);
        }

        /// <summary>
        /// Lists the same first three items as the package menu plus a save-by-map item. BeginGroup
        /// makes the following mxd-related item start a separate group.
        /// </summary>
        public LyrxContextMenu()
        {
            AddItem(typeof(SaveLyrxAsLyrMenuItem).FullName);
            AddItem(typeof(AddMapxToProjectMenuItem).FullName);
            AddItem(typeof(SaveLpkxAsLpkMenuItem).FullName);
            AddItem(typeof(SaveLyrxByMapxMenuItem).FullName);
            BeginGroup();
            AddItem(typeof(SaveMapxByMxdMenuItem).FullName);
        }

        public override string Caption => Resources.Lyrx_ContextMenu_Caption;

		public override string Name => Resources.Lyrx_ContextMenu_Name;

	}

	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.MapxContextMenu"), Guid("82563D1E-2F04-416A-9201-B1A05A32F7C0")]
    public sealed class MapxContextMenu : BaseMenu, IShortcutMenu
    {
        [ComVisible(false), ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false), ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        static void ArcGISCategoryRegistration(Type registerType)
        {
            var clsid = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
            GxCommandBars.Register(clsid);
            MxCommandBars.Register(clsid);
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            var clsid = $@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}";
            GxCommandBars.Unregister(clsid);
            MxCommandBars.Unregister(clsid);
        }

        /// <summary>
        /// Puts the save-as-map item alone in the first group, then repeats the layer menu's list,
        /// including its final grouped item.
        /// </summary>
        public MapxContextMenu()
        {
			AddItem(typeof(SaveMapxAsMapMenuItem).FullName);
			BeginGroup();
			AddItem(typeof(SaveLyrxAsLyrMenuItem).FullName);
			AddItem(typeof(AddMapxToProjectMenuItem).FullName);
			AddItem(typeof(SaveLpkxAsLpkMenuItem).FullName);
			AddItem(typeof(SaveLyrxByMapxMenuItem).FullName);
			BeginGroup();
			AddItem(typeof(SaveMapxByMxdMenuItem).FullName);
        }

        public override string Caption => Resources.Mapx_ContextMenu_Caption;

		public override string Name => Resources.Mapx_ContextMenu_Name;

	}
}
