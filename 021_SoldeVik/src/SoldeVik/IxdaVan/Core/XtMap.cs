/*
 * XtMap is a thin facade over an IXtMapBridge: every property and method forwards to the bridge
 * held in _bridge, which is set once at construction and never replaced. Raw bridge items are
 * turned into wrapper types on the way out, through XtBaseLayer.CreateXtLayer,
 * XtSpatialReference.Create or a new StandaloneTable. Wrapper arguments are unwrapped on the way
 * in. All collection properties are deferred LINQ queries, so the bridge is read again each time
 * they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Core
{
    public class XtMap : IXtMap
    {
        private readonly IXtMapBridge _bridge;

        /// <summary>
        /// Create an XtMap instance backed by the default map bridge
        /// </summary>
        public XtMap()
        {
            // The global:: prefix makes this resolve to the top-level IxdaVan namespace rather
            // than SoldeVik.IxdaVan.
            _bridge = new global::IxdaVan.MapBridge();
        }

        /// <summary>
        /// Create an XtMap instance
        /// </summary>
        /// <param name="mapBridge"> Underlying map implementation.  Must not be null</param>
        public XtMap(IXtMapBridge mapBridge)
        {
            if (mapBridge == null)
            {
                throw new ArgumentNullException("IXtMapBridge");
            }
            _bridge = mapBridge;
        }

        /// <summary>
        /// The setter writes straight through to the bridge, so a rename is seen by anything else
        /// sharing that bridge.
        /// </summary>
        public string Name
        {
            get { return _bridge.Name; }
            set { _bridge.Name = value; }
        }

        public string Description
        {
            get { return _bridge.Description; }
        }

        public IEnumerable<IXtTocItem> TocItems
        {
            // Layers come first and standalone tables follow, for example two layers and one table
            // give three items in that order.
            get { return Layers.OfType<IXtTocItem>().Concat(StandaloneTables.OfType<IXtTocItem>()); }
        }

        public IEnumerable<IXtLayer> Layers
        {
            // Because Select is deferred, the bridge is queried and each item passed through
            // CreateXtLayer again on every enumeration.
            get { return _bridge.Layers.Select(x => XtBaseLayer.CreateXtLayer(x)); }
        }

        public IEnumerable<IXtLayer> GraphicsLayers
        {
            get { return _bridge.GraphicsLayers.Select(x => XtBaseLayer.CreateXtLayer(x)); }
        }

        public IEnumerable<IXtStandaloneTable> StandaloneTables
        {
            // Each enumeration builds new StandaloneTable objects, so the same table seen twice is
            // not the same instance.
            get { return _bridge.StandaloneTables.Select(t => new global::IxdaVan.StandaloneTable(t)); }
        }

        public IEnumerable<IXtSpatialReference> LayerSpatialReferences
        {
            get { return _bridge.LayerSpatialReferences.Select(x => XtSpatialReference.Create(x)); }
        }

        public void AddLayer(IXtLayer layer)
        {
            // Unlike AddTable and AddStandaloneTable, which pass the inner TableBridge, this hands
            // the bridge the wrapper layer itself.
            _bridge.AddLayer(layer);
        }

        public void AddTable(IXtTable xtTable)
        {
            _bridge.AddTable(xtTable.TableBridge);
        }

        public void AddStandaloneTable(IXtStandaloneTable xtTable)
        {
            _bridge.AddStandaloneTable(xtTable.TableBridge);
        }

        public void RemoveLayer(IXtLayer layer)
        {
            _bridge.RemoveLayer(layer);
        }

        public void Draw(IXtGeometry geometry, XtFill fill, XtOutline outline)
        {
            // Fill and outline may be null and are passed on as null, but geometry is dereferenced
            // and must not be null.
            _bridge.Draw(geometry.Bridge, fill != null ? fill.Bridge : null, outline != null ? outline.Bridge : null);
        }

        public void ClearDrawings()
        {
            _bridge.ClearDrawings();
        }

        /// <summary>
        /// dx and dy default to 1 and are forwarded unchanged to the bridge.
        /// </summary>
        public void ZoomTo(IXtGeometry geometry, double dx = 1, double dy = 1)
        {
            _bridge.ZoomTo(geometry.Bridge, dx, dy);
        }

        public void PanTo(IXtGeometry geometry)
        {
            _bridge.PanTo(geometry.Bridge);
        }

        public XtEnvelope FullExtent
        {
            get { return _bridge.FullExtent; }
        }

        public XtEnvelope CurrentExtent
        {
            get { return _bridge.CurrentExtent; }
        }

        public XtEnvelope GraphicsExtent
        {
            get { return _bridge.GraphicsExtent; }
        }

        public object OriginalObject
        {
            get { return _bridge.OriginalObject; }
        }

        public XtEnvelope SelectedGraphicsExtent
        {
            get { return _bridge.SelectedGraphicsExtent; }
        }

        public IXtSpatialReference SpatialReference
        {
            // A new wrapper is made through XtSpatialReference.Create on each read.
            get { return XtSpatialReference.Create(_bridge.SpatialReference); }
        }

        public SoldeVik.Utils.AL.Units MapUnits
        {
            get { return _bridge.MapUnits; }
        }

        public SoldeVik.Utils.AL.Units DistanceUnits
        {
            get { return _bridge.DistanceUnits; }
        }

        public bool HasGraphics
        {
            get { return _bridge.HasGraphics; }
        }

        public bool HasSelectedGraphics
        {
            get { return _bridge.HasSelectedGraphics; }
        }

        public double MapScale
        {
            get { return _bridge.MapScale; }
        }
    }
}
