/*
 * Holds a named selection with its own GUID-based UID and a list of string IDs, each linking it to
 * a layer's selection data; AddLayersSelID skips IDs already present.
 */
using System.Collections.Generic;

namespace BriteTra.Selections
{
    public class SelectionExtensionItem
    {
        public SelectionExtensionItem(string name) : this() 
        {
            this.Name = name;
        }
        public SelectionExtensionItem()
        {
            this.UID = System.Guid.NewGuid().ToString("N");
            this.LayersSelIDs = new List<string>();
        }

        public string Name { get; set; }
        public string UID { get; set; }
        // LayerExtension ID to selection info
        public IList<string> LayersSelIDs { get; private set; }

        public void AddLayersSelID(string id)
        {
            if (!this.LayersSelIDs.Contains(id))
                this.LayersSelIDs.Add(id);
        }
        public void RemoveLayerSelByID(string id)
        {
            // Removes only the first matching ID; an ID that is not present leaves the list
            // unchanged.
            this.LayersSelIDs.Remove(id);
        }
    }
}
