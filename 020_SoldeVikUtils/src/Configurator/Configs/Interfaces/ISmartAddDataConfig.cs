/*
 * Settings contract for adding data: named filters that map keys to string lists, a history depth
 * count, four per-layer flags, a context-menu flag and an AddInGroup value for AddLayerIn.
 */
using System.Collections.Generic;

namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public interface ISmartAddDataConfig: IConfig
    {
        Dictionary<string, IList<string>> Filters { get; set; }
        bool ReplaceInTOCContextMenu { get; set; }
        int HistoryDeep { get; set; }
        bool ZoomToLayers { get; set; }
        bool LabelLayers { get; set; }
        bool MarkAsOnlySelectable { get; set; }
        bool OpenAttributeTable { get; set; }
        AddInGroup AddLayerIn { get; set; }
    }
}
