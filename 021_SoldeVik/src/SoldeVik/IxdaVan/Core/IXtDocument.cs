/*
 * Exposes a document's title, its focus map and its map collection. It also gives the selected
 * TocItems, layers and standalone tables, plus OriginalObject as an untyped object.
 */
using System.Collections.Generic;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtDocument {
        string Title { get; }
        IXtMap FocusMap { get; }
        IXtMaps Maps { get; }
        object OriginalObject { get; }

        void UpdateContents();

        IEnumerable<IXtTocItem> SelectedTocItems { get; }
        IEnumerable<IXtLayer> SelectedLayers { get; }
        IEnumerable<IXtStandaloneTable> SelectedStandaloneTables { get; }
    }
}
