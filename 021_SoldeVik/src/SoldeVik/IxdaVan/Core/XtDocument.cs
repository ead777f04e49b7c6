/*
 * Presents a document through core types by forwarding to an IXtDocumentBridge and wrapping its
 * results: maps in XtMap and XtMaps, selected layers through XtBaseLayer.CreateXtLayer, and
 * selected tables in StandaloneTable.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoldeVik.IxdaVan.Core
{
    public class XtDocument : IXtDocument
    {
        /// <summary>
        /// Can be null, because the constructor does not check it; only the two selection
        /// properties guard against null, and the other members would throw NullReferenceException.
        /// </summary>
        private IXtDocumentBridge _docBridge;

        public XtDocument(IXtDocumentBridge docBridge)
        {
            _docBridge = docBridge;
        }

        public string Title
        {
            get
            {
                return _docBridge.Title;
            }
        }

        public IXtMap FocusMap
        {
            get
            {
                return new XtMap(_docBridge.FocusMap);
            }
        }

        public IXtMaps Maps
        {
            get
            {
                return new XtMaps(_docBridge.Maps);
            }
        }

        public object OriginalObject
        {
            get
            {
                return _docBridge.OriginalObject;
            }
        }

        public void UpdateContents()
        {
            _docBridge.UpdateContents();
        }

        public IEnumerable<IXtTocItem> SelectedTocItems
        {
            get
            {
                // Layers come first, then tables; both sequences are lazy, so each enumeration
                // reads the bridge's selection again, once for each sequence.
                return this.SelectedLayers.OfType<IXtTocItem>().Concat(
                       this.SelectedStandaloneTables.OfType<IXtTocItem>());
            }
        }

        public IEnumerable<IXtLayer> SelectedLayers
        {
            get
            {
                if (_docBridge != null)
                {
                    // Select is deferred, so each layer is wrapped only when the result is
                    // enumerated.
                    return _docBridge.SelectedLayers.Select(l => XtBaseLayer.CreateXtLayer(l));
                }

                return Enumerable.Empty<IXtLayer>();
            }
        }

        public IEnumerable<IXtStandaloneTable> SelectedStandaloneTables
        {
            get
            {
                if (_docBridge != null)
                {
                    return _docBridge.SelectedStandaloneTables.Select(t => new global::IxdaVan.StandaloneTable(t));
                }

                return Enumerable.Empty<IXtStandaloneTable>();
            }
        }
     }
}
