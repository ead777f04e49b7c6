/*
 * Reports and controls map drawing in an ArcMap application. Drawing reads the refresh state of
 * the active view through the document captured at construction. TimerInterval and CancelDrawing
 * go through the display's cancel tracker, which is looked up again on every access. When the
 * document, view, display or tracker is missing, members return null or false or do nothing rather
 * than throw.
 */
namespace IxdaVan {
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Framework;
    using System;
    using SoldeVik.Utils.AL;

    internal sealed class DrawingStatus : IDrawingStatus {
        private readonly IApplication application;
        private readonly IMxDocument document;

        public DrawingStatus(IApplication application) {
            if (application == null) {
                throw new ArgumentNullException(StringLookup.blr("뿺욁퀀껌뚥飣毦䆭奊䵣䳮忂胀폼톉筱勄稻駈椿䒆曯分鍘껫秱剏", 63270));
            }
            this.application = application;
            // Captured once; if the document is not an IMxDocument this stays null and Drawing
            // then always reports false.
            this.document = application?.Document as IMxDocument;
        }

        /// <summary>
        /// Re-evaluated on each use, and null when the application is not an IMxApplication or has
        /// no display.
        /// </summary>
        private ITrackCancel CancelTracker {
            get {
                IAppDisplay display;
                IMxApplication mxApplication = this.application as IMxApplication;
                if (mxApplication == null) {
                    display = null;
                } else {
                    display = mxApplication.Display;
                }
                if (display == null) {
                    return null;
                }
                return display.CancelTracker;
            }
        }

        public bool Drawing {
            get {
                IActiveView activeView;
                IMxDocument document = this.document;
                if (document == null) {
                    activeView = null;
                } else {
                    activeView = document.ActiveView;
                }
                // A view that does not implement IViewRefresh is treated as not drawing.
                if (!(activeView is IViewRefresh refresh)) {
                    return false;
                }
                return refresh.Drawing;
            }
        }

        public int? TimerInterval {
            get {
                ITrackCancel cancel = this.CancelTracker;
                if (cancel == null) {
                    return null;
                }
                // The tracker's CheckTime, or null when there is no tracker.
                return cancel.CheckTime;
            }
        }

        public void CancelDrawing() {
            ITrackCancel cancel = this.CancelTracker;
            // With no tracker the call does nothing.
            if (cancel != null) {
                cancel.Cancel();
            }
        }
    }
}
