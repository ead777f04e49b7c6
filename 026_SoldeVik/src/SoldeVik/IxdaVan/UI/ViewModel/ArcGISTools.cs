/*
 * Holds a single method whose tool sequence is returned as null.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class ArcGISTools
    {
        public IEnumerable<string> GetTools()
        {
            return null;
        }
    }
}
