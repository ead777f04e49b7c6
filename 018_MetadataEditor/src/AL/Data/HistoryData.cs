/*
 * Holds a serializable change log as a list of entries whose five text fields all start as empty
 * strings. Log can be read and extended, or replaced wholesale through its setter. Nothing here
 * validates entries or orders them. The nested static class only supplies two string constants.
 */
using System;
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data {
    [Serializable()]
    public class HistoryData : AbstractData {
        /// <summary>
        /// Starts as an empty list, so Log returns null only if a caller assigns null.
        /// </summary>
        private IList<Entry> _log = new List<Entry>();


        public HistoryData() {
        }


        public IList<Entry> Log {
            get {
                return _log;
            }
            set {
                _log = value;
            }
        }


        [Serializable()]
        public class Entry {
            /// <summary>
            /// Fields default to empty strings rather than null, so reading an unset property of a
            /// new Entry yields "".
            /// </summary>
            private string _changeset = string.Empty;
            private string _user = string.Empty;
            private string _date = string.Empty;
            private string _comment = string.Empty;
            private string _changeType = string.Empty;

            public Entry() {
            }

            public string Changeset {
                get {
                    return _changeset;
                }
                set {
                    _changeset = value;
                }
            }

            public string User {
                get {
                    return _user;
                }
                set {
                    _user = value;
                }
            }

            /// <summary>
            /// The date is kept as plain text; no format is parsed or enforced here.
            /// </summary>
            public string Date {
                get {
                    return _date;
                }
                set {
                    _date = value;
                }
            }

            public string Comment {
                get {
                    return _comment;
                }
                set {
                    _comment = value;
                }
            }

            public string ChangeType {
                get {
                    return _changeType;
                }
                set {
                    _changeType = value;
                }
            }
        }

        /// <summary>
        /// The compared values are the literals below, not the constant names.
        /// </summary>
        public static class HistoryDataTypes {
            public const string Metadata = "Metadata";
            public const string Rawdata = "Data";
        }
    }
}
