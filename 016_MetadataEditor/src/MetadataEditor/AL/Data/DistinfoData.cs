/*
 * Keeps a list of distribution entries, each bundling four strings with three nested data objects.
 * The outer constructor starts Items as an empty list. Each Entry constructor creates its own
 * TimePeriodData, ContactInfoData and StandardOrderProcessData, so a new entry's sub-objects are
 * non-null until replaced.
 */
using System;
using System.Collections.Generic;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class DistinfoData : Common.AL.Data.AbstractData
    {
        private IList<Entry> _items;

        /// <summary>
        /// Items starts empty rather than null, so callers can add entries at once, though its
        /// setter can still replace it with null.
        /// </summary>
        public DistinfoData()
        {
            _items = new List<Entry>();
        }

        public IList<Entry> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        [Serializable]
        public class Entry
        {
            #region Properties

            private string _resdesc;

            public string Resdesc
            {
                get { return _resdesc; }
                set { _resdesc = value; }
            }

            private string _distliab;

            public string Distliab
            {
                get { return _distliab; }
                set { _distliab = value; }
            }

            private string _custom;

            public string Custom
            {
                get { return _custom; }
                set { _custom = value; }
            }

            private string _techpreq;

            public string Techpreq
            {
                get { return _techpreq; }
                set { _techpreq = value; }
            }

            private TimePeriodData _availabl;

            public TimePeriodData Availabl
            {
                get { return _availabl; }
                set { _availabl = value; }
            }

            private ContactInfoData _distrib;

            public ContactInfoData Distrib
            {
                get { return _distrib; }
                set { _distrib = value; }
            }

            private StandardOrderProcessData _stdorder;

            public StandardOrderProcessData Stdorder
            {
                get { return _stdorder; }
                set { _stdorder = value; }
            }

            #endregion Properties

            /// <summary>
            /// Each entry builds fresh sub-objects, so two entries share an Availabl, Distrib or
            /// Stdorder instance only if a caller assigns the same one to both.
            /// </summary>
            public Entry()
            {
                _resdesc = "";
                _distliab = "";
                _custom = "";
                _techpreq = "";
                _availabl = new TimePeriodData();
                _distrib = new ContactInfoData();
                _stdorder = new StandardOrderProcessData();
            }
        }
    }
}
