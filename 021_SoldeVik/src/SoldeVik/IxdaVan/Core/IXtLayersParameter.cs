/*
 * AddLayer's index defaults to -1 and it returns a bool; RemoveLayer takes a position.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtLayersParameter {
        IEnumerable<IXtLayer> Layers { get; set; }
        bool AddLayer(IXtLayer layer, int index = -1);
        void RemoveLayer(int i);
    }
}
