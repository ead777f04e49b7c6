// Part of the host program's stand-in: an item of its command bars, found by its class id (and subtype). A toolbar
// or menu is an item that holds items; it is shown or hidden by Dock.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace IxdaVan.Host
{
    public class HostCommandItem : ICommandItem, ICommandBar
    {
        private readonly List<HostCommandItem> _items = new List<HostCommandItem>();
        private HostCommandItem _parent;

        public HostCommandItem(object identifier, string caption = null)
        {
            Identifier = identifier;
            Caption = caption;
        }

        public object Identifier { get; }
        public string Caption { get; set; }
        public string Name => (Identifier as UID)?.Value?.ToString() ?? Caption;
        public string Tooltip { get; set; }
        public ICommand Command => null;
        public esriCommandTypes Type => _items.Count == 0 && Identifier != null ? esriCommandTypes.esriCmdTypeCommand : esriCommandTypes.esriCmdTypeMenu;
        public bool Visible { get; private set; }
        public IReadOnlyList<HostCommandItem> Items => _items;

        public bool Group { get; set; }
        public UID ID => Identifier as UID;
        public int Index => _parent == null ? -1 : _parent._items.IndexOf(this);
        public int Count => _items.Count;
        public ICommandItem this[object index] => _items[(int)index];

        public ICommandItem Add(UID identifier, ref object index)
        {
            return Insert(new HostCommandItem(identifier), index);
        }

        public ICommandBar CreateMenu(string name, ref object index)
        {
            return Insert(new HostCommandItem(null, name), index);
        }

        public void Dock(esriDockFlags dockFlags, ICommandBar referenceBar)
        {
            Visible = dockFlags == esriDockFlags.esriDockShow;
        }

        public ICommandItem Find(object identifier, bool noRecurse)
        {
            foreach (var item in _items)
            {
                if (item.Is(identifier)) return item;
                var found = noRecurse ? null : item.Find(identifier, false);
                if (found != null) return found;
            }
            return null;
        }

        public bool IsVisible() => Visible;

        public void Delete() => _parent?._items.Remove(this);
        public void Refresh() { }
        public void Execute() { }
        public void Reset() { }

        /// <summary>Same class id (case aside) and, between two UIDs, the same subtype.</summary>
        public bool Is(object identifier)
        {
            string Value(object id) => (id as UID)?.Value?.ToString() ?? id as string;
            return Identifier != null && string.Equals(Value(Identifier), Value(identifier), StringComparison.OrdinalIgnoreCase)
                && (!(Identifier is UID mine) || !(identifier is UID other) || mine.SubType == other.SubType);
        }

        private HostCommandItem Insert(HostCommandItem item, object index)
        {
            item._parent = this;
            if (index is int position) _items.Insert(position, item);
            else _items.Add(item);
            return item;
        }
    }
}
