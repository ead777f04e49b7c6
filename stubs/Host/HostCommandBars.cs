// Part of the host program's stand-in: the document's command bars (its menus and toolbars), found by class id.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostCommandBars : ICommandBars
    {
        public List<HostCommandItem> Bars { get; } = new List<HostCommandItem>();

        public ICommandItem Find(object identifier, bool noRecurse = false, bool noCreate = false)
        {
            return Bars.FirstOrDefault(b => b.Is(identifier)) ?? (noRecurse ? null : Bars.Select(b => b.Find(identifier)).FirstOrDefault(i => i != null));
        }
    }
}
