/*
 * Keeps an ordered list of process step entries. Each entry holds version, description, date and
 * time strings, a ContactInfoData and two string lists. The constructors create the list, the
 * contact and both string lists and set every string to empty, so a new Entry has no null member.
 * Date and Time stay as text and are never parsed, and setters store any value given, null
 * included.
 */
using System;
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class ProcessStepData : AbstractData
    {
        private IList<Entry> _items;

        public ProcessStepData() 
        { 
            _items = new List<Entry>();
        }

        public IList<Entry> Items { get { return _items; } set { _items = value; } }

        #region Entry
        [Serializable]
        public class Entry
        {
            private string _version;
            private string _description;
            private string _date;
            private string _time;
            private ContactInfoData _contact;
            /// <summary>
            /// Both lists start empty and are handed out directly, so callers add or remove items
            /// on the Entry's own instances. A setter swaps in a different list.
            /// </summary>
            private IList<string> _sucAbbriviation;
            private IList<string> _spcAbbriviation;
            public Entry() 
            { 
                _version = "";
                _description = "";
                _date = "";
                _time = "";
                _contact = new ContactInfoData();
                _sucAbbriviation = new List<string>();
                _spcAbbriviation = new List<string>();
            }
            public ContactInfoData Contact { get { return _contact; } set { _contact = value; } }
            public string Version { get { return _version; } set { _version = value; } }
            public string Description { get { return _description; } set { _description = value; } }
            public string Date { get { return _date; } set { _date = value; } }
            public string Time { get { return _time; } set { _time = value; } }
            public IList<string> SucAbbriviation { get { return _sucAbbriviation; } set { _sucAbbriviation = value; } }
            public IList<string> SpcAbbriviation { get { return _spcAbbriviation; } set { _spcAbbriviation = value; } }
        }
        #endregion
    }
}
