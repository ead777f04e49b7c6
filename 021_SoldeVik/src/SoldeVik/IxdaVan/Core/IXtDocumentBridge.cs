/*
 * Bridge-side counterpart of IXtDocument. It has the same title, map and selection members, typed
 * with bridge interfaces, and has no SelectedTocItems member.
 */
using System.Collections.Generic;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtDocumentBridge {
        string Title { get; }
        IXtMapBridge FocusMap { get; }
        IXtMapsBridge Maps { get; }
        object OriginalObject { get; }

        void UpdateContents();

        IEnumerable<IXtLayerBridge> SelectedLayers { get; }
        IEnumerable<IXtStandaloneTableBridge> SelectedStandaloneTables { get; }
    }
}
