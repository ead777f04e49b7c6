/*
 * Adapts an ArcMap document to IXtDocumentBridge so the core can read its title, maps and
 * table-of-contents selection. Map members work only when the wrapped object also implements
 * IMxDocument; otherwise they return null or do nothing. Selected layers and standalone tables
 * both come from one private property that turns the contents view's selection into an ISet, which
 * is then filtered by type and wrapped through the factory.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    internal sealed class DocumentBridge : IXtDocumentBridge
    {
        /// <summary>
        /// Held as the general IDocument; each map member casts to IMxDocument when it runs.
        /// </summary>
        private readonly IDocument _docOrMxDoc;
        public DocumentBridge(IDocument docOrMxDoc)
        {
            if (docOrMxDoc == null)
                throw new ArgumentNullException("docOrMxDoc");

            _docOrMxDoc = docOrMxDoc;
        }

        public string Title
        {
            get
            {
                return _docOrMxDoc.Title;
            }
        }

        public IXtMapBridge FocusMap
        {
            get
            {
                // Gives null, not an empty bridge, for a non-map document; each read creates a new
                // MapBridge.
                var mxDoc = _docOrMxDoc as IMxDocument;
                if (mxDoc == null)
                    return null;

                return new MapBridge(mxDoc.FocusMap);
            }
        }

        public IXtMapsBridge Maps
        {
            get
            {
                var mxDoc = _docOrMxDoc as IMxDocument;
                if (mxDoc == null)
                    return null;

                return new XtMapsBridge(mxDoc.Maps);
            }
        }

        public object OriginalObject
        {
            get
            {
                return _docOrMxDoc;
            }
        }

        public void UpdateContents()
        {
            // Does nothing when the document is not a map document.
            var mxDoc = _docOrMxDoc as IMxDocument;
            if (mxDoc != null)
                mxDoc.UpdateContents();
        }

        private ISet CurrentContentsViewSelectedItems
        {
            // Without this attribute, .NET 4 and later would not deliver an
            // AccessViolationException to the catch below.
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            get
            {
                var mxDoc = _docOrMxDoc as IMxDocument;
                if (mxDoc == null)
                    return null;

                // Three shapes become one ISet: a view that supports multi-selection gives its
                // SelectedItems; a single SelectedItem that is already a set is passed through;
                // any other item is wrapped in a new one-element set.
                try
                {
                    var cv = mxDoc.CurrentContentsView;
                    if (cv == null)
                    {
                        return null;
                    }
                    else if (cv is IContentsViewSelection)
                    {
                        return ((IContentsViewSelection)cv).SelectedItems;
                    }
                    else
                    {
                        var selection = cv.SelectedItem;
                        var asSet = selection as ISet;
                        if (asSet != null)
                        {
                            return asSet;
                        }
                        else
                        {
                            var selectionAsSet = new SetClass();
                            selectionAsSet.Add(selection);
                            return selectionAsSet;
                        }
                    }
                }
                catch (AccessViolationException)
                {
                    // A faulting contents view is treated like no selection, so callers get an
                    // empty sequence.
                    return null;
                }
            }
        }

        public IEnumerable<IXtLayerBridge> SelectedLayers
        {
            get
            {
                // As an iterator, this reads the selection when enumeration starts, and again on
                // every new enumeration.
                var selItems = this.CurrentContentsViewSelectedItems;

                if (selItems != null)
                {
                    // The set keeps its own cursor, so it is reset to start from the first item.
                    selItems.Reset();
                    object sel;
                    // Stops at the first null from Next; items that are not layers are skipped.
                    while ((sel = selItems.Next()) != null)
                    {
                        var layer = sel as ILayer;
                        if (layer != null)
                        {
                            yield return SoldeVik.IxdaVan.Core.XtAoFactory.Instance.CreateLayerBridge(layer);
                        }
                    }
                }

                yield break;
            }
        }

        public IEnumerable<IXtStandaloneTableBridge> SelectedStandaloneTables
        {
            get
            {
                var selItems = this.CurrentContentsViewSelectedItems;
                if (selItems != null)
                {
                    selItems.Reset();
                    object sel;
                    while ((sel = selItems.Next()) != null)
                    {
                        // Same walk as SelectedLayers, but keeps only standalone tables, so a
                        // mixed selection is split between the two properties.
                        var table = sel as IStandaloneTable;
                        if (table != null)
                        {
                            yield return SoldeVik.IxdaVan.Core.XtAoFactory.Instance.CreateStandaloneTableBridge(table);
                        }
                    }
                }

                yield break;
            }
        }
    }
}
