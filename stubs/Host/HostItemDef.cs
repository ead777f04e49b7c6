// Part of the start (the host program's stand-in): the item definition that a toolbar or menu fills in.
using ESRI.ArcGIS.SystemUI;

namespace IxdaVan.Host
{
    public class HostItemDef : IItemDef
    {
        public string ID { get; set; }
        public bool Group { get; set; }
        public int SubType { get; set; }
    }
}
