using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using Localization2;
using SoldeVik.IxdaVan.Core;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    public abstract partial class ShowCmdBase : SoldeVikFreeCommand
    {
        /// <summary>
        /// Active view events source used for the AfterDraw hook; the class draws only after the
        /// geography phase is drawn.
        /// </summary>
        IActiveViewEvents_Event pActiveViewEvents;
        /// <summary>
        /// Layers still being drawn; each redraw replaces this list with only those layers whose
        /// feature class still resolves.
        /// </summary>
        List<IFeatureLayer> pFeatureLayers;
        #region abstract
        /// <summary>
        /// Gets the drawing caption.
        /// </summary>
        /// <value>The drawing caption.</value>
        protected abstract string DrawingCaption { get; }

        /// <summary>
        /// Determines whether [is feature layer acceptable] [the specified feature layer].
        /// </summary>
        /// <param name="featureLayer">The feature layer.</param>
        /// <returns>True if acceptable; otherwise false</returns>
        protected abstract bool IsFeatureLayerAcceptable(IFeatureLayer featureLayer);

        /// <summary>
        /// Draws the feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="display">The display.</param>
        /// <param name="trackCancel">The track cancel.</param>
        protected abstract void DrawFeature(IFeature feature, IDisplay display, ITrackCancel trackCancel);

        /// <summary>
        /// Initializes the draw geometry.
        /// </summary>
        protected abstract void InitializeDrawGeometry();
        #endregion

        /// <summary>
        /// Gets a value indicating whether the command is Checked.
        /// </summary>
        /// <value><c>true</c> if Checked; otherwise, <c>false</c>.</value>
        public override bool Checked
        {
            get
            {
                return IsActivated;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the command is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public override bool Enabled
        {
            get
            {
                if (!IsValidDocument) return false;

                bool enabled;
                // While active, the command stays enabled only as long as at least one drawn layer
                // remains.
                if (IsActivated && pFeatureLayers.Any())
                {
                    // still drawing layers
                    enabled = true;
                }
                else if (IsActivated)
                {
                    // Active but every layer dropped out on the last redraw, so drawing is stopped
                    // below.
                    enabled = false;
                }
                else
                {
                    // should have layers
                    enabled = GetLayers().Any();
                }

                // stop drawing when not enabled
                if (!enabled) Deactivate();

                // Reading Enabled has a side effect: a false result always deactivates the
                // command.
                return enabled;
            }
        }
        bool _isActivated;
        /// <summary>
        /// Gets a value indicating whether this instance is activated.
        /// </summary>
        /// <value><c>true</c> if this instance is activated; otherwise, <c>false</c>.</value>
        public bool IsActivated
        {
            get { return _isActivated; }
            private set { _isActivated = value; }
        }

        /// <summary>
        /// Draws the geometry.
        /// </summary>
        /// <param name="featureLayer">The feature layer.</param>
        /// <param name="display">The display.</param>
        /// <param name="spatialFilter">The spatial filter.</param>
        protected void DrawGeometry(IFeatureLayer featureLayer, IDisplay display, ISpatialFilter spatialFilter)
        {
            // layer must be visible
            if (!IsVisible(featureLayer))
                return;

            // featureclass should exist
            if (GetFeatureClass(featureLayer) == null)
                return;

            // initialize geometry
            InitializeDrawGeometry();

            // get features from feature layer
            var features = featureLayer.GetFeatures(spatialFilter, featureLayer.HasSelection(), recycle: true);

            // cancel tracker
            var ct = new CancelTrackerClass
            {
                CancelOnClick = true,
                CancelOnKeyPress = true,
            };

            // draw features
            foreach (IFeature feature in features)
            {
                // check cancellation to break execution
                if (!ct.Continue())
                    throw new System.OperationCanceledException();

                // draw the feature
                DrawFeature(feature, display, ct);
            }
        }

        /// <summary>
        /// Gets the layers.
        /// </summary>
        /// <returns>IEnumerable&lt;IFeatureLayer&gt;.</returns>
        protected IEnumerable<IFeatureLayer> GetLayers()
        {
            // The contents view selection is either a single layer, a set of layers, or something
            // else that yields no layers.
            var item = ((IMxDocument)Document).CurrentContentsView.GetSelectedObject<object>();
            var fl = item as ESRI.ArcGIS.Carto.IFeatureLayer;

            if (fl != null)
            {
                if (IsFeatureLayerAcceptable(fl))
                    yield return fl;
            }
            else
            {
                // Several layers selected at once arrive as a set; non feature layers in it are
                // skipped.
                var set = item as ESRI.ArcGIS.esriSystem.ISet;
                if (set != null)
                {
                    // Only layers the derived command accepts are returned; an empty or mixed
                    // selection can yield nothing.
                    var layers = set.AsEnumerable().OfType<IFeatureLayer>().Where(IsFeatureLayerAcceptable);
                    foreach (var layer in layers)
                    {
                        yield return layer;
                    }
                }
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        protected override void DoExecute()
        {
            // start/stop activation
            // reactivate
            if (!IsActivated)
            {
                // Toggle: a first execute starts drawing, the next one stops it.
                Activate();
                return;
            }

            // deactivate
            Deactivate();
        }

        /// <summary>
        /// Gets the output spatial reference.
        /// </summary>
        /// <returns>ISpatialReference.</returns>
        protected virtual ISpatialReference GetOutputSpatialReference()
        {
            // Null means no target spatial reference is known; features are then requested without
            // a set output projection.
            var mxDoc = Document as IMxDocument;
            if (mxDoc == null) { return null; }

            // try to get from focusmap
            var av = mxDoc.ActiveView;
            if (av == null) { return null; }

            var map = av.FocusMap;
            if (map == null) { return null; }

            return map.SpatialReference;
        }

        /// <summary>
        /// Validates the specified layers.
        /// </summary>
        /// <param name="layers">The layers.</param>
        /// <returns>System.String.</returns>
        protected virtual Tuple<string, IEnumerable<IFeatureLayer>> Validate(IEnumerable<IFeatureLayer> layers)
        {
            // Default accepts every layer with no message; the string is meant for a reason to
            // refuse.
            return Tuple.Create((string)null, layers);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        void Refresh()
        {
            if (Document is IMxDocument mxDoc)
            {
                // Redrawing only the geography phase raises AfterDraw for that phase, which
                // triggers the extra graphics.
                mxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, null);
            }
        }

        /// <summary>
        /// Handles the AfterDraw event of the active view.
        /// </summary>
        /// <param name="display">The display.</param>
        /// <param name="phase">The phase.</param>
        void pActiveViewEvents_AfterDraw(IDisplay display, esriViewDrawPhase phase)
        {
            // Other phases are ignored so the graphics are drawn once per redraw, on top of the
            // features.
            if (phase == esriViewDrawPhase.esriViewGeography)
            {
                OnAfterDrawSelection(display);
            }
        }
        /// <summary>
        /// Called when after draw selection.
        /// </summary>
        /// <param name="display">The display.</param>
        private void OnAfterDrawSelection(IDisplay display)
        {
            // VALIDATING CODE SEQUENCE
            // =================================================================
            var mxDoc = Document as IMxDocument;
            // Without a map document or active view there is nothing to draw over, so drawing is
            // stopped.
            if (mxDoc == null)
            {
                Deactivate();
                return;
            }

            var activeView = mxDoc.ActiveView;
            if (activeView == null)
            {
                Deactivate();
                return;
            }

            // Status text is set before the possibly slow feature loop so the user sees that
            // drawing is under way.
            Application.StatusBar.Message[0] = DrawingCaption + Resource.CmdSteps_SelectLinePoint + Resource.PleaseWait;
            // =================================================================

            // HANDLING CODE
            // =================================================================
            try
            {
                var spatialReference = GetOutputSpatialReference();
                // build selected feature layers list
                var selectedFeatureLayers = new List<IFeatureLayer>();
                // A layer whose feature class cannot be resolved is left out of the rebuilt list
                // and stops being drawn.
                foreach (var selectedFeatureLayer in pFeatureLayers)
                {
                    var featureClass = GetFeatureClass(selectedFeatureLayer);

                    if (featureClass != null)
                    {
                        var shapeFieldName = featureClass.ShapeFieldName;

                        // project visible extent into geodataset spatial reference before spatial search
                        var envelope = activeView.Extent;
                        var geoDataset = featureClass as IGeoDataset;
                        // The view extent is in map coordinates; the search envelope must be in
                        // the data's own reference to match features.
                        envelope.Project(geoDataset.SpatialReference);

                        // create spatial filter on visible extent
                        var spatialFilter = new SpatialFilterClass
                        {
                            Geometry = envelope,
                            SpatialRel = esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects,
                            SubFields = shapeFieldName,
                        };
                        // Shapes come back in the map's reference so they line up with the
                        // display; a null reference leaves them unprojected.
                        spatialFilter.set_OutputSpatialReference(shapeFieldName, spatialReference);

                        // Invisible layers draw nothing here but are still kept in the list, so
                        // they reappear when made visible again.
                        DrawGeometry(selectedFeatureLayer, display, spatialFilter);

                        selectedFeatureLayers.Add(selectedFeatureLayer);
                    }
                }
                // Reached only when the loop completes; a cancel by click or key press leaves the
                // previous list unchanged.
                pFeatureLayers = selectedFeatureLayers;
            }
            catch (System.OperationCanceledException)
            { }
            // =================================================================
        }

        /// <summary>
        /// Gets a value indicating whether the document is a map with layers.
        /// </summary>
        bool IsValidDocument
        {
            get
            {
                // VALIDATING CODE SEQUENCE
                // =================================================================
                var mxDoc = Document as IMxDocument;
                // Drawing needs an ArcMap document whose active view is a data view map with at
                // least one layer; a layout view fails this.
                if (mxDoc == null) return false;

                var map = mxDoc.ActiveView as IMap;
                if (map == null) return false;

                if (map.LayerCount == 0) return false;

                // oke..
                return true;
                // =================================================================
            }
        }

        /// <summary>
        /// Gets the feature class.
        /// </summary>
        /// <param name="featureLayer">The feature layer.</param>
        /// <returns>IFeatureClass.</returns>
        protected static IFeatureClass GetFeatureClass(IFeatureLayer featureLayer)
        {
            // deal with maps extending GraphicsLayer (may have FeatureLayer which do not have Displayfeatureclass)
            var displayTable = featureLayer as ESRI.ArcGIS.Carto.IDisplayTable;
            // Tried first so a layer with a display table, such as a joined one, draws from that
            // table rather than the base class.
            if (displayTable != null)
                return (IFeatureClass)displayTable.DisplayTable;

            // deal with FDO featurelayers/ EFD featurelayers
            var fDOfl = featureLayer as ESRI.ArcGIS.Carto.IGeoFeatureLayer;
            // Display feature class respects a definition query or selection set the layer shows.
            if (fDOfl != null)
                return fDOfl.DisplayFeatureClass;

            // deal with regular featurelayers
            return featureLayer.FeatureClass;
        }

        /// <summary>
        /// Determines whether [is visible] [the specified layer].
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        protected bool IsVisible(ILayer layer)
        {
            // VALIDATING CODE SEQUENCE
            // =================================================================
            var mxDoc = Document as IMxDocument;
            if (mxDoc == null) return false;

            // active map
            var map = mxDoc.ActiveView as IMap;
            if (map == null) return false;
            // =================================================================

            // HANDLING CODE
            // =================================================================
            bool vis;
            // A layer not found anywhere in the map counts as invisible.
            return IsVisible(map, layer, out vis) && vis;
        }

        /// <summary>
        /// Determines whether the specified layer is visible in the map or composite layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <returns>
        ///   <c>true</c> if the specified layer is in the map or composite layer; otherwise, <c>false</c>.
        /// </returns>
        bool IsVisible(IMap map, ILayer layer, out bool visible)
        {
            visible = false;
            // Top level layers are searched in order; the first match decides visibility.
            for (int l = 0, lc = map.LayerCount; l < lc; l++)
            {
                var lyr = map.Layer[l];
                // seach embedded
                // true if found.
                if (IsVisible(lyr, layer, out visible))
                {
                    return true;
                }
            }

            // fallback, if not found return false and break out..
            return false;
        }
        /// <summary>
        /// Determines whether the specified layer is visible in the map or composite layer.
        /// </summary>
        /// <param name="lyr">The layer.</param>
        /// <param name="layer">The layer.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <returns>
        ///   <c>true</c> if the specified layer is in the map or composite layer; otherwise, <c>false</c>.
        /// </returns>
        bool IsVisible(ILayer lyr, ILayer layer, out bool visible)
        {
            // Visibility is reported only when found; otherwise the out value stays false.
            visible = false;

            // composite?
            var lg = lyr as ICompositeLayer;
            if (lg != null)
            {
                for (int l = 0, lc = lg.Count; l < lc; l++)
                {
                    var lyr2 = lg.Layer[l];
                    // search embedded
                    // true if found.
                    bool visible2;
                    if (IsVisible(lyr2, layer, out visible2))
                    {
                        // initialize variable if found
                        visible = lyr.Visible && visible2;
                        return true;
                    }
                }
            }
            else
            {
                // match pointers?
                if (lyr == layer)
                {
                    // initialize variable and return true
                    visible = lyr.Visible;
                    return true;
                }
            }

            // fallback
            return false;
        }
    }
}
