/*
 * Holds a serializable tree of plain property bags: one general record plus lists of online and
 * offline transfer entries, with no logic beyond storing fields and setting constructor defaults.
 * The outer class has no constructor, so GeneralInfo, OnlineInfo and OfflineInfo stay null until a
 * caller assigns them. Each nested class sets its own strings to empty text and its lists to new
 * empty lists. Data runs three levels deep, from the outer object to OnlineTransfter to Computer,
 * and every value passes through the public properties without checks.
 */
using System;
using System.Collections.Generic;

namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// This attribute sits on the outer class and on each nested class because nested types do not
    /// inherit it. Without it on any one of them, formatter-based runtime serialization of an
    /// instance holding that object would throw.
    /// </summary>
    [Serializable]
    public class DigitalTransferInformationData
    {
        /// <summary>
        /// Null until assigned, because no constructor creates a default General, so readers must
        /// check before dereferencing it.
        /// </summary>
        private General _general;
        /// <summary>
        /// Both transfer lists also start null rather than empty, so code that adds entries must
        /// first assign a list, for example OnlineInfo = new List&lt;OnlineTransfter&gt;().
        /// </summary>
        private IList<OnlineTransfter> _online;
        private IList<OfflineTransfter> _offline;

        public General GeneralInfo
        {
            get { return _general; }
            set { _general = value; }
        }

        /// <summary>
        /// The setter stores the given reference as is, so the caller and this object share one
        /// list instance, and later changes made through either are seen by both.
        /// </summary>
        public IList<OnlineTransfter> OnlineInfo
        {
            get { return _online; }
            set { _online = value; }
        }

        #region Offline

        public IList<OfflineTransfter> OfflineInfo
        {
            get { return _offline; }
            set { _offline = value; }
        }

        /// <summary>
        /// One offline transfer entry, made of two string lists and three single strings, each set
        /// to empty by the constructor.
        /// </summary>
        [Serializable]
        public class OfflineTransfter
        {
            private IList<string> _recden;
            private IList<string> _recfmt;
            private string _offmedia;
            private string _recdenu;
            private string _compat;

            /// <summary>
            /// The setter accepts null, which would replace the empty list the constructor made;
            /// nothing here restores it.
            /// </summary>
            public IList<string> Recden
            {
                get { return _recden; }
                set { _recden = value; }
            }

            public IList<string> Recfmt
            {
                get { return _recfmt; }
                set { _recfmt = value; }
            }

            public string Offmedia
            {
                get { return _offmedia; }
                set { _offmedia = value; }
            }

            public string Recdenu
            {
                get { return _recdenu; }
                set { _recdenu = value; }
            }

            public string Compat
            {
                get { return _compat; }
                set { _compat = value; }
            }

            /// <summary>
            /// Starting every string at empty text and every list empty lets a new entry be read or
            /// appended to without null checks, until a setter stores null.
            /// </summary>
            public OfflineTransfter()
            {
                _recden = new List<string>();
                _recfmt = new List<string>();
                _offmedia = "";
                _recdenu = "";
                _compat = "";
            }
        }

        #endregion Offline
        /// <summary>
        /// The single general record, with eight strings and two flags.
        /// </summary>
        [Serializable]
        public class General
        {
            #region Properties

            /// <summary>
            /// No field is checked for format; whatever string is set is returned unchanged.
            /// </summary>
            private string _formname, _formvern, _formverd, _formspec, _formcont, _filedec, _transize, _dssize;
            /// <summary>
            /// The constructor does not touch these flags, so both start false. They are stored
            /// apart from the string fields, and nothing here keeps them in step with those fields.
            /// </summary>
            private bool _isNumberVersion, _isDataVersion;

            public string Formname
            {
                get { return _formname; }
                set { _formname = value; }
            }

            public string Formvern
            {
                get { return _formvern; }
                set { _formvern = value; }
            }

            public string Formverd
            {
                get { return _formverd; }
                set { _formverd = value; }
            }

            public string Formspec
            {
                get { return _formspec; }
                set { _formspec = value; }
            }

            public string Formcont
            {
                get { return _formcont; }
                set { _formcont = value; }
            }

            public string Filedec
            {
                get { return _filedec; }
                set { _filedec = value; }
            }

            public string Transize
            {
                get { return _transize; }
                set { _transize = value; }
            }

            public string Dssize
            {
                get { return _dssize; }
                set { _dssize = value; }
            }

            public bool IsNumberVersion
            {
                get { return _isNumberVersion; }
                set { _isNumberVersion = value; }
            }

            public bool IsDataVersion
            {
                get { return _isDataVersion; }
                set { _isDataVersion = value; }
            }

            #endregion Properties

            public General()
            {
                _formname = "";
                _formvern = "";
                _formverd = "";
                _formspec = "";
                _formcont = "";
                _filedec = "";
                _transize = "";
                _dssize = "";
            }
        }

        #region Online
        /// <summary>
        /// One online transfer entry, holding two strings and its own list of Computer records.
        /// </summary>
        [Serializable]
        public class OnlineTransfter
        {
            #region Properties

            private string _accinstr;

            public string Accinstr
            {
                get { return _accinstr; }
                set { _accinstr = value; }
            }

            private string _oncomp;

            public string Oncomp
            {
                get { return _oncomp; }
                set { _oncomp = value; }
            }

            /// <summary>
            /// The constructor creates this list empty for each entry, so entries share Computer
            /// lists only if a caller assigns the same list to two of them.
            /// </summary>
            private IList<Computer> _computers;

            public IList<Computer> Computers
            {
                get { return _computers; }
                set { _computers = value; }
            }

            #endregion Properties

            public OnlineTransfter()
            {
                _accinstr = "";
                _oncomp = "";
                _computers = new List<Computer>();
            }

            /// <summary>
            /// Nested inside OnlineTransfter, so outside code refers to it as
            /// DigitalTransferInformationData.OnlineTransfter.Computer.
            /// </summary>
            [Serializable]
            public class Computer
            {
                #region Properties

                /// <summary>
                /// Networkr, Dialtel and Dialfile each start as their own empty list and can hold
                /// any number of strings, duplicates included.
                /// </summary>
                private IList<string> _networkr;

                public IList<string> Networkr
                {
                    get { return _networkr; }
                    set { _networkr = value; }
                }

                private IList<string> _dialtel;

                public IList<string> Dialtel
                {
                    get { return _dialtel; }
                    set { _dialtel = value; }
                }

                private IList<string> _dialfile;

                public IList<string> Dialfile
                {
                    get { return _dialfile; }
                    set { _dialfile = value; }
                }

                private string _lowbps;

                public string Lowbps
                {
                    get { return _lowbps; }
                    set { _lowbps = value; }
                }

                private string _highbps;

                public string Highbps
                {
                    get { return _highbps; }
                    set { _highbps = value; }
                }

                private string _numdata;

                public string Numdata
                {
                    get { return _numdata; }
                    set { _numdata = value; }
                }

                private string _numstop;

                public string Numstop
                {
                    get { return _numstop; }
                    set { _numstop = value; }
                }

                private string _parity;

                public string Parity
                {
                    get { return _parity; }
                    set { _parity = value; }
                }

                private string _compress;

                public string Compress
                {
                    get { return _compress; }
                    set { _compress = value; }
                }

                /// <summary>
                /// IsNetwork and IsDialinst are independent flags that start false. Both can be
                /// true at once, and turning one off does not clear Networkr or the dial lists.
                /// </summary>
                private bool _isNetwork;

                public bool IsNetwork
                {
                    get { return _isNetwork; }
                    set { _isNetwork = value; }
                }

                private bool _isDialinst;

                public bool IsDialinst
                {
                    get { return _isDialinst; }
                    set { _isDialinst = value; }
                }

                #endregion Properties

                /// <summary>
                /// All three lists start empty and all six strings start as empty text, so a new
                /// Computer needs no null checks before its members are used.
                /// </summary>
                public Computer()
                {
                    _networkr = new List<string>();
                    _dialtel = new List<string>();
                    _dialfile = new List<string>();
                    _lowbps = "";
                    _highbps = "";
                    _numdata = "";
                    _numstop = "";
                    _parity = "";
                    _compress = "";
                }
            }
        }

        #endregion Online
    }
}
