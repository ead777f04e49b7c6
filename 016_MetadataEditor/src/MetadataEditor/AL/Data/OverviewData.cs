/*
 * Keeps a list of overview entries, each a string plus a list of strings. The outer constructor
 * starts Items empty, and each Entry constructor sets its string to empty text and its list to a
 * new empty list.
 */
using System;
using System.Collections.Generic;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class OverviewData : Common.AL.Data.AbstractData
    {
        private IList<Entry> _items;

        public IList<Entry> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public OverviewData()
        {
            _items = new List<Entry>();
        }

        [Serializable]
        public class Entry
        {
            #region Properties

            private string _eaover;

            public string Eaover
            {
                get { return _eaover; }
                set { _eaover = value; }
            }

            /// <summary>
            /// Each entry owns its own list, so adding to one entry's Eadetcit leaves the other
            /// entries unchanged.
            /// </summary>
            private IList<string> _eadetcit;

            public IList<string> Eadetcit
            {
                get { return _eadetcit; }
                set { _eadetcit = value; }
            }

            #endregion Properties

            public Entry()
            {
                _eaover = "";
                _eadetcit = new List<string>();
            }
        }
    }
}
