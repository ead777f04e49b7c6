/*
 * Wraps a list of maps as an IMaps collection, so every operation goes straight to that list.
 * Create is the one method that builds a map, appending a new MapClass before returning it. Reset
 * empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal sealed class MapCollection : IMaps
    {
        private IList<IMap> mapList;

        public MapCollection() : this(new List<IMap>()) { }

        /// <summary>
        /// Keeps the caller's list by reference, so changes made through this collection appear in
        /// that list and the other way round.
        /// </summary>
        public MapCollection(IList<IMap> maps)
        {
            mapList = maps;
        }

        public int Count => mapList.Count;

        public void Add(IMap Map)
        {
            mapList.Add(Map);
        }

        /// <summary>
        /// Goes through Add, so the new map is already last in the list when it is returned.
        /// </summary>
        public IMap Create()
        {
            var map = new MapClass();
            Add(map);
            return map;
        }

        public void Remove(IMap Map)
        {
            mapList.Remove(Map);
        }

        public void RemoveAt(int index)
        {
            mapList.RemoveAt(index);
        }

        public void Reset()
        {
            mapList.Clear();
        }

        public IMap get_Item(int Index)
        {
            return mapList[Index];
        }
    }
}
