/*
 * ArcMap command that toggles the Layer Properties dockable window. On creation it looks up the
 * dockable window and the LayerPropertiesExtension and caches both; Checked and Enabled read only
 * the cached window. DoExecute passes a chain of guards (application, window, focus map,
 * extension, extension enabled) before flipping the window's visibility. An open is counted in the
 * statistics registry only when the window ends up visible.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.LayerProperties;
using BriteTra.Resources;
using BriteTra.UI.DockableWindows;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Launches the Layer Properties dockable window
    /// </summary>
    [Guid ("bb031295-04a1-4254-a512-e76741835e4e")]
    [ProgId ("SoldeVik.IxdaVan.ArcGIS.Commands.LayerPropertiesCmd")]
    [ClassInterface (ClassInterfaceType.None)]
    [ComVisible (true)]
    public sealed class LayerPropertiesCmd :
        SoldeVikPaidCommand
    {
        #region Fields

        /// <summary>
        /// Set once by OnCreate. If the lookup finds nothing it stays null, which keeps the command
        /// disabled and makes DoExecute return early.
        /// </summary>
        private IDockableWindow _dockableWindow;
        private LayerPropertiesExtension _layerPropertiesExtension;
        public const string _NAME = "LayerProperties";

        #endregion

        #region Constructors

        public LayerPropertiesCmd ()
        {
            _name = global::IxdaVan.StringLookup.Decrypt ("", 58332);
            _caption = Configs.Instance.LayerProperties.Name;
            _message = Configs.Instance.LayerProperties.Message;
            _toolTip = Configs.Instance.LayerProperties.ToolTip;
            _bitmap = ImageManager.GetBitmap (_name);
        }

        /// <summary>
        /// Both lookups need Application, so they run here. Each does nothing if its field is
        /// already set.
        /// </summary>
        protected override void OnCreate ()
        {
            FindDockableWindow ();
            FindExtension ();
        }

        #endregion

        #region Overriden class methods

        public override bool Checked
        {
            get
            {
                return _dockableWindow != null && _dockableWindow.IsVisible ();
            }
        }

        public override bool Enabled
        {
            get
            {
                // A found window is not enough: its UserData must be an ILayerPropertiesControl,
                // or the command stays disabled.
                return _dockableWindow != null && _dockableWindow.UserData is ILayerPropertiesControl;
            }
        }

        /// <summary>
        /// Find the Layer Properties dockable window.
        /// </summary>
        private void FindDockableWindow ()
        {
            if (_dockableWindow == null)
                _dockableWindow = Localization2.ArcGisUtils.FindDockableWindow (Application, global::IxdaVan.ComIdentifiers.ResourceLabels.LayerPropertiesWindow);
        }

        /// <summary>
        /// Find the Layer Properties Extension
        /// </summary>
        private void FindExtension ()
        {
            if (_layerPropertiesExtension == null && Application != null)
            {
                // The extension is found by its class GUID, passed to FindExtensionByCLSID. If the
                // match is not a LayerPropertiesExtension, the as cast leaves the field null.
                var guid = new UIDClass { Value = typeof (LayerPropertiesExtension).GUID.ToString (global::IxdaVan.StringLookup.Decrypt ("", 59038)) };
                _layerPropertiesExtension = Application.FindExtensionByCLSID (guid) as LayerPropertiesExtension;
            }
        }

        protected override void DoExecute ()
        {
            IApplication application = Application;
            if (application == null)
            {
                Logger.Info (global::IxdaVan.StringLookup.Decrypt ("", 59392));
                return;
            }
            var dockableWindow = _dockableWindow;
            if (dockableWindow == null)
            {
                Logger.Info (global::IxdaVan.StringLookup.Decrypt ("", 63522));
                return;
            }
            var map = Document as IMxDocument;
            var imxDocument = map;
            if (imxDocument == null || imxDocument.FocusMap == null)
            {
                return;
            }
            // Visibility is read before any change so the later Show call can toggle it: a visible
            // window is hidden and a hidden one is shown.
            var isVisible = _dockableWindow.IsVisible();
            // Without the extension the window can only be closed here, never opened.
            if (_layerPropertiesExtension == null)
            {
                Logger.Info(global::IxdaVan.StringLookup.Decrypt ("", 63648));
                if (isVisible)
                {
                    _dockableWindow.Show(false);
                }
                return;
            }
            // The extension updates the window before its Enabled flag is checked. When that flag
            // is false, the user sees an information box and the window keeps its current state.
            _layerPropertiesExtension.UpdateDockableWindow ();
            if (_layerPropertiesExtension.Enabled == false)
            {
                MessageBox.Show (Owner, LayerPropertiesResources.ResourceText127, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _dockableWindow.Show (!isVisible);

            // Visibility is checked again after Show so that hiding the window is not counted as
            // an open.
            if (_dockableWindow.IsVisible())
            {
                global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Open, 1);
            }
        }

        #endregion
    }
}
