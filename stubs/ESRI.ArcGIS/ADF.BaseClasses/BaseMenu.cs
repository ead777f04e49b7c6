// Stand-in for the host's API (ESRI.ArcGIS.ADF.BaseClasses.BaseMenu): a plain class written from the suite's and the start's calls; no GIS engine.: the items added are kept, each with the group it begins, and GetItemInfo gives them back.
using System.Collections.Generic;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseMenu : IMenuDef
    {
        private readonly List<(string ID, int SubType, bool Group)> _items = new List<(string, int, bool)>();
        private bool _beginGroup;

        public virtual string Caption => string.Empty;

        public virtual string Name => string.Empty;

        public int ItemCount => _items.Count;

        protected void AddItem(string progId) => AddItem(progId, 0);

        protected void AddItem(string progId, int subType)
        {
            _items.Add((progId, subType, _beginGroup));
            _beginGroup = false;
        }

        /// <summary>The next item added begins a new group.</summary>
        protected void BeginGroup() => _beginGroup = true;

        public void GetItemInfo(int pos, IItemDef itemDef)
        {
            itemDef.ID = _items[pos].ID;
            itemDef.SubType = _items[pos].SubType;
            itemDef.Group = _items[pos].Group;
        }
    }
}
