/*
 * Holds a named selection with a generated identifier and a list of string IDs for layer
 * selections. AddLayersSelID keeps that list free of duplicates.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Tools.SelectionsManager
{
    public class SelectionExtensionItem
    {
        private string _name;
        private string _uid;
        private IList<string> _layersSelIDs;

        public SelectionExtensionItem(string name) : this()
        {
            Name = name;
        }

        public SelectionExtensionItem()
        {
            // The "B" format wraps the GUID in braces.
            UID = System.Guid.NewGuid().ToString("B");
            LayersSelIDs = new List<string>();
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string UID
        {
            get { return _uid; }
            set { _uid = value; }
        }

        public IList<string> LayersSelIDs
        {
            get { return _layersSelIDs; }
            private set { _layersSelIDs = value; }
        }

        public void AddLayersSelID(string id)
        {
            // Adding an ID that is already present does nothing, so IDs stay unique.
            if (!LayersSelIDs.Contains(id))
                LayersSelIDs.Add(id);
        }

        public void RemoveLayerSelByID(string id)
        {
            // Removing an absent ID does nothing.
            LayersSelIDs.Remove(id);
        }
    }
}
