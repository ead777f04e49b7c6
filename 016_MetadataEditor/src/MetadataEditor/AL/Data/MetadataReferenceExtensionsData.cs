/*
 * Wraps one SortedList that maps string keys to string lists, created empty by the constructor so
 * entries can be added at once; its keys stay sorted and unique.
 */
using System;
using System.Collections.Generic;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class MetadataReferenceExtensionsData : Common.AL.Data.AbstractData
    {
        private SortedList<string, List<string>> _data;

        public MetadataReferenceExtensionsData()
        {
            _data = new SortedList<string, List<string>>();
        }

        public SortedList<string, List<string>> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
