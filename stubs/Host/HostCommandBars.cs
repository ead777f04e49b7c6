// Part of the host program's stand-in: the document's command bars (its menus and toolbars), found by class id.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostCommandBars : ICommandBars
    {
        public List<HostCommandItem> Bars { get; } = new List<HostCommandItem>();

        public ICommandItem Find(object identifier, bool noRecurse, bool noCreate)
        {
            return Bars.FirstOrDefault(b => b.Is(identifier)) ?? (noRecurse ? null : Bars.Select(b => b.Find(identifier, false)).FirstOrDefault(i => i != null));
        }
    }
}
