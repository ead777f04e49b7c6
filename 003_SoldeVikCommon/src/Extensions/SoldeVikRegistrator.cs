/*
 * Docks and shows one ArcGIS command bar, found by a fixed UID, when the per-user ShowToolbar
 * setting is 1. Startup registers document events only when an Application is available, and
 * Shutdown unregisters them. DockToolbar unregisters as soon as the setting is off; once the bar
 * is found it shows the bar if hidden, resets the setting to 0 and unregisters, so docking happens
 * once each time the setting is turned on.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System.Runtime.InteropServices;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Common.Extensions {
    [Guid("BC48A5E7-C11D-43c2-8078-1162F8F80EF3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.Common.Extensions.SoldeVikRegistrator")]
    public partial class SoldeVikRegistrator : SoldeVikBaseExtension {
        private IDocumentEvents_Event _documentEvents;

        public SoldeVikRegistrator() {
        }

        public override string Name {
            get {
                return "SoldeVik All Tools Registrator";
            }
        }

        public override void Startup() {
            if (Application == null) {
                return;
            }

            RegisterEvents();
        }

        public override void Shutdown() {
            UnregisterEvents();
        }

        private void DockToolbar() {
            if (!ShowToolbar) {
                UnregisterEvents();
                return;
            }

            var commandBar = FindToolbar();
            if (commandBar == null) {
                // The toolbar was not found yet: the events stay registered and the setting stays
                // 1, so a later call can try again.
                return;
            }

            if (!commandBar.IsVisible()) {
                commandBar.Dock(esriDockFlags.esriDockShow, null);
            }

            ShowToolbar = false;
            UnregisterEvents();
        }

        private ICommandBar FindToolbar() {
            try {
                //get the external toolbar from the CommandBars collections
                var uid = new UIDClass { Value = "{1ed3f663-04c8-437d-9f23-27143300d23c}" };
                // Any error here, the cast included, is logged and treated as the toolbar not
                // being found.
                return (ICommandBar)Application.Document.CommandBars.Find(uid, false, false);
            } catch (Exception exception) {
                Logger.Error(exception);
                return null;
            }
        }

        private const string _showToolbar = "ShowToolbar";

        private static bool ShowToolbar {
            get {
                try {
                    // Reads a per-user value that defaults to 0; only a stored value converting to
                    // 1 gives true, and any read or conversion error gives false.
                    var ShowToolbar = ConfigurationManager.LoadSettings(ConfigurationType.User, string.Empty, _showToolbar, 0);
                    if (ShowToolbar != null) {
                        return System.Convert.ToInt32(ShowToolbar) == 1;
                    }
                } catch {
                }

                return false;
            }

            set {
                ConfigurationManager.SaveSettings(ConfigurationType.User, string.Empty, _showToolbar, value ? 1 : 0);
            }
        }
    }
}
