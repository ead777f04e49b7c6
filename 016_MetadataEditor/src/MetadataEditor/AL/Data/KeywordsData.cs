/*
 * Holds four keyed collections of string lists, each a SortedList whose keys are kept in order by
 * the default string comparer. No constructor creates them, so all four are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class KeywordsData : Common.AL.Data.AbstractData
    {
        /// <summary>
        /// SortedList.Add throws ArgumentException on a duplicate key and ArgumentNullException on
        /// a null key, while setting through the indexer replaces the list stored under an existing
        /// key.
        /// </summary>
        private SortedList<string, List<string>> _thems;

        public SortedList<string, List<string>> Thems
        {
            get { return _thems; }
            set { _thems = value; }
        }

        private SortedList<string, List<string>> _places;

        public SortedList<string, List<string>> Places
        {
            get { return _places; }
            set { _places = value; }
        }

        private SortedList<string, List<string>> _stratums;

        public SortedList<string, List<string>> Stratums
        {
            get { return _stratums; }
            set { _stratums = value; }
        }

        private SortedList<string, List<string>> _temporals;

        public SortedList<string, List<string>> Temporals
        {
            get { return _temporals; }
            set { _temporals = value; }
        }
    }
}
