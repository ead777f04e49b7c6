/*
 * Holds metadata as mutable, serializable data classes that carry only text, flags, images and
 * nested lists, with no parsing or validation. Every class is a set of get/set properties over
 * private fields. Constructors turn strings into "" and collections into new empty lists, so a
 * newly built object has no null members except a few noted fields. The classes nest into trees.
 * ContactInfoData keeps CntaddrData records, CrossReferenceData entries each own a
 * CitationFullInfoData, and DetailedData runs from Entry to EntryType and Attr, then to AttrDomain
 * (with Edom, Rdom and Codesetd) and Attrvai. No state is shared between instances, and calls need
 * no order, but list setters can replace a list with null or with a list shared by another object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.Geodatabase;
using MetadataEditor.Common.AL.Data;


namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// [Serializable] lets a whole object graph go through .NET binary serialization. That path
    /// does not run constructors, so a deserialized object holds the stored field values, nulls
    /// included, rather than the "" defaults set below.
    /// </summary>
    [Serializable]
    public class CitationInfoData : AbstractData
    {
        #region fields

        /// <summary>
        /// Every scalar here is a string, including _pubdate and _pubtime. No date or time parsing
        /// happens, so any text the caller sets is stored and returned unchanged.
        /// </summary>
        private string _title;
        private string _pubdate;
        private string _pubtime;
        private string _edition;
        private string _ftname;
        private string _geoform;

        private string _othercit;
        private string _serinfo_sername; // Абсолютно не обязательное поле
        private string _serinfo_issue; // Абсолютно не обязательное поле
        private string _pubinfo_pubplace;
        private string _pubinfo_publish;
        /// <summary>
        /// _origin and _onlink are the only multi-valued fields of a citation. They start empty,
        /// but their setters accept null or a list another object also holds.
        /// </summary>
        private IList<string> _origin;
        private IList<string> _onlink;

        #endregion

        #region constructors
        /// <summary>
        /// Filling every string with "" and allocating both lists lets readers of a fresh object
        /// call Length or Add without null checks. Nothing afterwards re-checks this, since the
        /// setters store whatever they receive.
        /// </summary>
        public CitationInfoData()
        {
            _title = "";
            _pubdate = "";
            _pubtime = "";
            _edition = "";
            _ftname = "";
            _geoform = "";
            _othercit = "";
            _serinfo_sername = "";
            _serinfo_issue = "";
            _pubinfo_pubplace = "";
            _pubinfo_publish = "";
            _origin = new List<string>();
            _onlink = new List<string>();
        }
        #endregion constructors

        #region accessors

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        
        public string Pubdate
        {
            get { return _pubdate; }
            set { _pubdate = value; }
        }
        
        public string Pubtime
        {
            get { return _pubtime; }
            set { _pubtime = value; }
        }
        
        public string Edition
        {
            get { return _edition; }
            set { _edition = value; }
        }
        
        public string Ftname
        {
            get { return _ftname; }
            set { _ftname = value; }
        }

        public string Geoform
        {
            get { return _geoform; }
            set { _geoform = value; }
        }

        public string Othercit
        {
            get { return _othercit; }
            set { _othercit = value; }
        }

        public string Serinfo_sername
        {
            get { return _serinfo_sername; }
            set { _serinfo_sername = value; }
        }

        public string Serinfo_issue
        {
            get { return _serinfo_issue; }
            set { _serinfo_issue = value; }
        }

        public string Pubinfo_pubplace
        {
            get { return _pubinfo_pubplace; }
            set { _pubinfo_pubplace = value; }
        }

        public string Pubinfo_publish
        {
            get { return _pubinfo_publish; }
            set { _pubinfo_publish = value; }
        }

        /// <summary>
        /// The getter returns the live list, not a copy. Calling Origin.Add("a") then
        /// Origin.Add("b") leaves this object's Origin.Count at 2. The setter swaps the reference,
        /// so two citations given one list see each other's edits.
        /// </summary>
        public IList<string> Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public IList<string> Onlink
        {
            get { return _onlink; }
            set { _onlink = value; }
        }
        #endregion
    }
}

namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds one address record. ContactInfoData keeps a list of these, and each record can hold
    /// several address lines in Addresses next to single-valued country, state, city and postal
    /// strings.
    /// </summary>
    [Serializable]
    public class CntaddrData : AbstractData
    {
        #region fields
        string _addrtype;
        string _country;
        string _state;
        string _city;
        /// <summary>
        /// This is the record's only collection. It starts empty, while every other field is a
        /// single string starting as "".
        /// </summary>
        IList<string> _addresses;
        string _postal;
        #endregion fields

        #region constructors
        /// <summary>
        /// As in the other classes, the constructor leaves no null field, so a record added to
        /// ContactInfoData.Cntaddr straight after construction can be read safely.
        /// </summary>
        public CntaddrData()
        {
            _addrtype = "";
            _country = "";
            _state = "";
            _city = "";
            _addresses = new List<string>();
            _postal = "";
        }
        #endregion constructors

        #region accessors

        public string Addrtype
        {
            get { return _addrtype; }
            set { _addrtype = value; }
        }
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }
        /// <summary>
        /// The getter hands out the stored list itself. Adding a line through it changes this
        /// record, and assigning null through the setter makes later reads of Addresses return
        /// null.
        /// </summary>
        public IList<string> Addresses
        {
            get { return _addresses; }
            set { _addresses = value; }
        }
        public string Postal
        {
            get { return _postal; }
            set { _postal = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds company contact text plus an Image in Label. The strings start as "", but the image is
    /// left unset.
    /// </summary>
    [Serializable]
    public class CompanyInfoData : AbstractData
    {
        #region fields
        private string _company;
        private string _address;

        private string _phone;
        private string _fax;
        private string _email;

        private string _contactPerson;
        /// <summary>
        /// _label is the one field the constructor does not assign, so it stays null until Label is
        /// set. Code that draws or copies it must handle null.
        /// </summary>
        private Image _label;
        #endregion fields

        #region constructors
        /// <summary>
        /// Only the six string fields are set here, to "". _label keeps its default of null.
        /// </summary>
        public CompanyInfoData()
        {
            _company = "";
            _address = "";
            _phone = "";
            _fax = "";
            _email = "";
            _contactPerson = "";
        }
        #endregion constructors

        #region accessors
        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                _company = value;
            }
        }
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
            }
        }
        public string Fax
        {
            get
            {
                return _fax;
            }
            set
            {
                _fax = value;
            }
        }
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
            }
        }

        public string ContactPerson
        {
            get
            {
                return _contactPerson;
            }
            set
            {
                _contactPerson = value;
            }
        }

        /// <summary>
        /// The getter returns the same Image instance the object holds. Image is IDisposable, so
        /// disposing the returned value also disposes the one stored here.
        /// </summary>
        public Image Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
            }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds one contact: two flags, five single strings, four string lists, and a list of
    /// CntaddrData addresses that this object reaches by reference.
    /// </summary>
    [Serializable]
    public class ContactInfoData : AbstractData
    {
        #region fields
        /// <summary>
        /// The constructor does not set these two flags, so they start false. Nothing here links
        /// them to whether Cntper or Cntorg holds text, and nothing stops both being true at once.
        /// </summary>
        bool _isCntperp;
        bool _isCntorgp;
        string _cntper;
        string _cntorg;
        string _cntpos;
        string _hours;
        string _cntinst;
        /// <summary>
        /// The voice, fax, email and tdd lists each start empty in the constructor. A contact with
        /// no numbers therefore yields Count 0 rather than null.
        /// </summary>
        IList<string> _cntvoice;
        IList<string> _cntfax;
        IList<string> _cntemail;
        IList<string> _cnttdd;
        /// <summary>
        /// Unlike the other lists here, this field and its property use the concrete
        /// List&lt;CntaddrData&gt;. Callers get List-only members, and the setter accepts only a
        /// List or a subclass.
        /// </summary>
        List<CntaddrData> _cntaddr;
        #endregion fields

        #region constructors
        /// <summary>
        /// The lists are allocated in an order different from the field order, but each assignment
        /// is independent, so the order has no effect.
        /// </summary>
        public ContactInfoData()
        {
            _cntper = "";
            _cntorg = "";
            _cntpos = "";
            _hours = "";
            _cntinst = "";
            _cntvoice = new List<string>();
            _cntfax = new List<string>();
            _cnttdd = new List<string>();
            _cntaddr = new List<CntaddrData>();
            _cntemail = new List<string>();
        }
        #endregion constructors

        #region accessors
        public bool IsCntperp
        {
            get { return _isCntperp; }
            set { _isCntperp = value; }
        }
        public bool IsCntorgp
        {
            get { return _isCntorgp; }
            set { _isCntorgp = value; }
        }
        public string Cntper
        {
            get { return _cntper; }
            set { _cntper = value; }
        }
        public string Cntorg
        {
            get { return _cntorg; }
            set { _cntorg = value; }
        }
        public string Cntpos
        {
            get { return _cntpos; }
            set { _cntpos = value; }
        }
        public string Hours
        {
            get { return _hours; }
            set { _hours = value; }
        }
        public string Cntinst
        {
            get { return _cntinst; }
            set { _cntinst = value; }
        }
        public IList<string> Cntvoice
        {
            get { return _cntvoice; }
            set { _cntvoice = value; }
        }
        public IList<string> Cntfax
        {
            get { return _cntfax; }
            set { _cntfax = value; }
        }
        public IList<string> Cntemail
        {
            get { return _cntemail; }
            set { _cntemail = value; }
        }
        public IList<string> Cnttdd
        {
            get { return _cnttdd; }
            set { _cnttdd = value; }
        }
        /// <summary>
        /// The list holds CntaddrData objects by reference. Editing a record obtained from it
        /// changes the record inside this contact.
        /// </summary>
        public List<CntaddrData> Cntaddr
        {
            get { return _cntaddr; }
            set { _cntaddr = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Latitude and Longitude are plain strings with no range or format check. A value such as "91"
    /// or "north" is stored exactly as given.
    /// </summary>
    [Serializable]
    public class CoordinateData : AbstractData
    {
        #region fields
        string _latitude;
        string _longitude;
        #endregion fields

        #region constructors
        public CoordinateData()
        {
            _latitude = "";
            _longitude = "";
        }
        #endregion constructors

        #region accessors
        public string Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }
        public string Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds two coordinate system names as strings, both starting as "". Nothing here requires one
    /// of them to be empty when the other is set.
    /// </summary>
    [Serializable]
    public class CoordinateSystemNameData : AbstractData
    {
        #region fields

        string _projcsn;
        string _geogcsn;
        #endregion fields

        #region constructors
        public CoordinateSystemNameData()
        {
            _projcsn = "";
            _geogcsn = "";
        }
        #endregion constructors

        #region accessors

        public string Projcsn
        {
            get { return _projcsn; }
            set { _projcsn = value; }
        }
        public string Geogcsn
        {
            get { return _geogcsn; }
            set { _geogcsn = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds a list of Entry items, each pairing a description with a full citation. The list
    /// starts empty, and the getter returns it live for adding or removing entries.
    /// </summary>
    [Serializable]
    public class CrossReferenceData : AbstractData
    {
        #region fields
        private IList<Entry> _items;
        #endregion fields

        #region constructors
        public CrossReferenceData()
        {
            _items = new List<Entry>();
        }
        #endregion constructors

        #region accessors
        public IList<Entry> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }
        #endregion access

        /// <summary>
        /// Nested types do not inherit [Serializable] from their enclosing class, and binary
        /// serialization needs every type in the graph marked, so Entry carries its own attribute.
        /// It does not derive from AbstractData.
        /// </summary>
        [Serializable]
        public class Entry
        {
            #region fields
            private string _description;
            private CitationFullInfoData _citationInfo;
            #endregion fields

            #region constructors
            public Entry()
            {
                _description = "";
                // Each Entry builds its own CitationFullInfoData through that type's parameterless
                // constructor. Two entries share a citation only if a caller assigns the same
                // object to both through the setter.
                _citationInfo = new CitationFullInfoData();
            }
            #endregion constructors

            #region accessors
            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    _description = value;
                }
            }
            public CitationFullInfoData CitationInfo
            {
                get
                {
                    return _citationInfo;
                }
                set
                {
                    _citationInfo = value;
                }
            }
            #endregion accessors
        }
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds three quality strings, all starting as "". Nothing in this class checks whether any of
    /// them is filled before use.
    /// </summary>
    [Serializable]
    public class DataQualityInformationData : AbstractData
    {
        #region fields

        private string _logic;
        private string _complete;
        // End required.

        
        private string _cloud;
        

        #endregion fields
        #region constructors
        public DataQualityInformationData()
        {
            _logic = "";
            _complete = "";
            _cloud = "";
        }
        #endregion constructors
        #region accessors
        
        public string Logic
        {
            get { return _logic; }
            set { _logic = value; }
        }
        
        public string Complete
        {
            get { return _complete; }
            set { _complete = value; }
        }
        
        public string Cloud
        {
            get { return _cloud; }
            set { _cloud = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds three single strings and one list of strings, all empty after construction.
    /// </summary>
    [Serializable]
    public class DepthSystemDefinitionData : AbstractData
    {
        #region fields

        private string _depthdn;
        private string _depthdu;
        private string _depthem;
        /// <summary>
        /// _depthres is typed as the concrete List&lt;string&gt;, not IList&lt;string&gt; as in
        /// most classes here. The Depthres setter therefore rejects other IList implementations at
        /// compile time.
        /// </summary>
        private List<string> _depthres;
        #endregion fields

        #region constructors
        public DepthSystemDefinitionData()
        {
            _depthdn = "";
            _depthdu = "";
            _depthem = "";
            _depthres = new List<string>();
        }
        #endregion constructors

        #region accessors
        public string Depthdn
        {
            get { return _depthdn; }
            set { _depthdn = value; }
        }
        public string Depthdu
        {
            get { return _depthdu; }
            set { _depthdu = value; }
        }
        public string Depthem
        {
            get { return _depthem; }
            set { _depthem = value; }
        }
        public List<string> Depthres
        {
            get { return _depthres; }
            set { _depthres = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Holds four free-text fields, each set to "" by the constructor. Requiredness is not checked
    /// anywhere in this class.
    /// </summary>
    [Serializable]
    public class DescriptData : AbstractData
    {
        #region fields

        private string _abstract;
        /// <summary>
        /// Having no access modifier, _langdata is private by C# default, the same as its
        /// neighbours.
        /// </summary>
        string _langdata;
        private string _purpose;
        // end required
        private string _supplinf;
        #endregion fields

        #region constructors
        public DescriptData()
        {
            _abstract = "";
            _langdata = "";
            _purpose = "";
            _supplinf = "";
        }
        #endregion constructors

        #region accessors
        public string Abstract
        {
            get { return _abstract; }
            set { _abstract = value; }
        }
        public string Langdata
        {
            get { return _langdata; }
            set { _langdata = value; }
        }
        public string Purpose
        {
            get { return _purpose; }
            set { _purpose = value; }
        }
        public string Supplinf
        {
            get { return _supplinf; }
            set { _supplinf = value; }
        }
        #endregion accessors
    }
}
namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// Forms the root of a nested tree. Items holds Entry objects, each with one EntryType and a
    /// list of Attr, and each Attr holds AttrDomain and Attrvai objects.
    /// </summary>
    [Serializable]
    public class DetailedData : AbstractData
    {
        #region fields
        /// <summary>
        /// The inline null is overwritten, because field initializers run before the constructor
        /// body and the constructor then assigns a new empty list. A built instance therefore sees
        /// Count 0, not null.
        /// </summary>
        private IList<Entry> _items = null;
        #endregion

        #region access
        public IList<Entry> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }
        #endregion access

        #region constructors
        public DetailedData()
        {
            _items = new List<Entry>();
        }
        #endregion

        #region classes
        /// <summary>
        /// Pairs one EntryType with its list of Attr records. Both are created in the constructor,
        /// so Enttyp.Enttypl can be set right away.
        /// </summary>
        [Serializable]
        public class Entry
        {
            #region fields
            private EntryType _enttyp;
            private IList<Attr> _attr;
            #endregion fields

            #region access
            public IList<Attr> Attrs
            {
                get
                {
                    return _attr;
                }
                set
                {
                    _attr = value;
                }
            }
            public EntryType Enttyp
            {
                get
                {
                    return _enttyp;
                }
                set
                {
                    _enttyp = value;
                }
            }
            #endregion access

            #region constructors
            /// <summary>
            /// Allocating both members here lets the nested tree be filled top-down, through calls
            /// such as entry.Attrs.Add(new Attr()), without creating parents first.
            /// </summary>
            public Entry()
            {
                _enttyp = new EntryType();
                _attr = new List<Attr>();
            }
            #endregion constructors
        }



        /// <summary>
        /// Holds five descriptive strings for an entry's type, all starting as "". It has no link
        /// back to the Entry that owns it.
        /// </summary>
        [Serializable]
        public class EntryType
        {
            #region fields
            private string _enttypl;
            private string _enttypt;
            private string _enttypc;
            private string _enttypd;
            private string _enttypds;
            #endregion fields

            #region access
            public string Enttypl
            {
                get
                {
                    return _enttypl;
                }
                set
                {
                    _enttypl = value;
                }
            }
            public string Enttypt
            {
                get
                {
                    return _enttypt;
                }
                set
                {
                    _enttypt = value;
                }
            }
            public string Enttypc
            {
                get
                {
                    return _enttypc;
                }
                set
                {
                    _enttypc = value;
                }
            }
            public string Enttypd
            {
                get
                {
                    return _enttypd;
                }
                set
                {
                    _enttypd = value;
                }
            }
            public string Enttypds
            {
                get
                {
                    return _enttypds;
                }
                set
                {
                    _enttypds = value;
                }
            }
            #endregion access

            #region constructors
            public EntryType()
            {
                _enttypl = "";
                _enttypt = "";
                _enttypc = "";
                _enttypd = "";
                _enttypds = "";
            }
            #endregion constructors
        }


        /// <summary>
        /// Holds one attribute's description. Width, precision, scale, output width, decimals and
        /// index are stored as text, so "10" is not parsed or range-checked.
        /// </summary>
        [Serializable]
        public class Attr
        {
            #region fields
            private string _attrlabl;
            private string _attalias;
            private string _attrdef;
            private string _attrdefs;
            private string _attrtype;
            private string _attwidth;
            private string _atprecis;
            private string _attscale;
            private string _atoutwid;
            private string _atnumdec;
            private string _atindex;
            // Домен атрибута
            private IList<AttrDomain> _attrdomv;
            /// <summary>
            /// The begin and end date strings are independent. A Begdatea later than Enddatea, or
            /// either one empty, is accepted as is.
            /// </summary>
            private string _begdatea;
            private string _enddatea;
            private Attrvai _attrvai;     // Значения атрибутов
            private string _attrmfrq;     // Частота обновления атрибутов
            #endregion fields

            #region access
            public string Attrlabl
            {
                get { return _attrlabl; }
                set { _attrlabl = value; }
            }
            
            public string Attalias
            {
                get { return _attalias; }
                set { _attalias = value; }
            }
            
            public string Attrdef
            {
                get { return _attrdef; }
                set { _attrdef = value; }
            }
            
            public string Attrdefs
            {
                get { return _attrdefs; }
                set { _attrdefs = value; }
            }
            
            public string Attrtype
            {
                get { return _attrtype; }
                set { _attrtype = value; }
            }
            
            public string Attwidth
            {
                get { return _attwidth; }
                set { _attwidth = value; }
            }
            
            public string Atprecis
            {
                get { return _atprecis; }
                set { _atprecis = value; }
            }
            
            public string Attscale
            {
                get { return _attscale; }
                set { _attscale = value; }
            }
            
            public string Atoutwid
            {
                get { return _atoutwid; }
                set { _atoutwid = value; }
            }
            
            public string Atnumdec
            {
                get { return _atnumdec; }
                set { _atnumdec = value; }
            }
            
            public string Atindex
            {
                get { return _atindex; }
                set { _atindex = value; }
            }
            
            /// <summary>
            /// Holds any number of AttrDomain values and starts as an empty list. The getter
            /// exposes the live list, so callers add domains straight into this attribute.
            /// </summary>
            public IList<AttrDomain> Attrdomv
            {
                get { return _attrdomv; }
                set { _attrdomv = value; }
            }
            
            public string Begdatea
            {
                get { return _begdatea; }
                set { _begdatea = value; }
            }
            
            public string Enddatea
            {
                get { return _enddatea; }
                set { _enddatea = value; }
            }
            
            public Attrvai AttrvaiInfo
            {
                get { return _attrvai; }
                set { _attrvai = value; }
            }
            
            public string Attrmfrq
            {
                get { return _attrmfrq; }
                set { _attrmfrq = value; }
            }
            #endregion access

            #region constructors
            /// <summary>
            /// Sets every string to "", creates an empty domain list and a fresh Attrvai.
            /// AttrvaiInfo.Attrva can therefore be read or written at once without a null check.
            /// </summary>
            public Attr()
            {
                _attrlabl = "";
                _attalias = "";
                _attrdef = "";
                _attrdefs = "";
                _attrtype = "";
                _attwidth = "";
                _atprecis = "";
                _attscale = "";
                _atoutwid = "";
                _atnumdec = "";
                _atindex = "";
                _attrdomv = new List<AttrDomain>();
                _begdatea = "";
                _enddatea = "";
                _attrvai = new Attrvai();
                _attrmfrq = "";
            }
            #endregion
        }


        /// <summary>
        /// Holds four flags beside four payloads: a list of Edom, one Rdom, one Codesetd and a
        /// string. Flags and payloads are separate fields with no code connecting them.
        /// </summary>
        [Serializable]
        public class AttrDomain
        {
            #region fields
            /// <summary>
            /// These flags are not assigned in the constructor and start false. Nothing keeps them
            /// mutually exclusive or in step with the payloads, so IsRdom true with an empty Rdom,
            /// or all four flags true, is allowed.
            /// </summary>
            private bool _isEdom;
            private bool _isRdom;
            private bool _isCodesetd;
            private bool _isUdom;
            private IList<Edom> _edoms;
            private Rdom _rdom;
            private Codesetd _codesetd;
            private string _udom;
            #endregion fields

            #region access
            public bool IsEdom
            {
                get
                {
                    return _isEdom;
                }
                set
                {
                    _isEdom = value;
                }
            }
            public bool IsRdom
            {
                get
                {
                    return _isRdom;
                }
                set
                {
                    _isRdom = value;
                }
            }
            public bool IsCodesetd
            {
                get
                {
                    return _isCodesetd;
                }
                set
                {
                    _isCodesetd = value;
                }
            }
            public bool IsUdom
            {
                get
                {
                    return _isUdom;
                }
                set
                {
                    _isUdom = value;
                }
            }
            public IList<Edom> EdomInfo
            {
                get
                {
                    return _edoms;
                }
                set
                {
                    _edoms = value;
                }
            }
            public Rdom RdomInfo
            {
                get
                {
                    return _rdom;
                }
                set
                {
                    _rdom = value;
                }
            }
            public Codesetd CodesetdInfo
            {
                get
                {
                    return _codesetd;
                }
                set
                {
                    _codesetd = value;
                }
            }
            public string UdomInfo
            {
                get
                {
                    return _udom;
                }
                set
                {
                    _udom = value;
                }
            }
            #endregion access

            #region constructors
            /// <summary>
            /// All payloads are built whatever the flags say, so EdomInfo, RdomInfo, CodesetdInfo
            /// and UdomInfo are non-null after construction. Setting a flag later neither creates
            /// nor clears any payload.
            /// </summary>
            public AttrDomain()
            {
                _edoms = new List<Edom>();
                _rdom = new Rdom();
                _codesetd = new Codesetd();
                _udom = "";
            }
            #endregion constructors

            #region classes
            /// <summary>
            /// Holds three strings for one entry of the domain. AttrDomain keeps these in a list,
            /// so a domain may have any number of them, including none.
            /// </summary>
            [Serializable]
            public class Edom
            {
                #region fields
                private string _edomv;
                private string _edomvd;
                private string _edomvds;
                #endregion fields

                #region access
                public string Edomv
                {
                    get
                    {
                        return _edomv;
                    }
                    set
                    {
                        _edomv = value;
                    }
                }
                public string Edomvd
                {
                    get
                    {
                        return _edomvd;
                    }
                    set
                    {
                        _edomvd = value;
                    }
                }
                public string Edomvds
                {
                    get
                    {
                        return _edomvds;
                    }
                    set
                    {
                        _edomvds = value;
                    }
                }
                #endregion access
                #region constructors
                public Edom()
                {
                    _edomv = "";
                    _edomvd = "";
                    _edomvds = "";
                }
                #endregion construktors
            }


            /// <summary>
            /// The bounds, mean and deviation are text with no numeric parsing. Rdommin "10" with
            /// Rdommax "5" is stored without complaint, and comparing them as strings would order
            /// "10" before "5".
            /// </summary>
            [Serializable]
            public class Rdom
            {
                #region fields
                private string _rdommin;
                private string _rdommax;
                private string _rdommean;
                private string _rdomstdv;
                private string _attrunit;
                private string _attrmres;
                #endregion fields

                #region access
                public string Rdommin
                {
                    get { return _rdommin; }
                    set { _rdommin = value; }
                }
                public string Rdommax
                {
                    get { return _rdommax; }
                    set { _rdommax = value; }
                }
                public string Rdommean
                {
                    get { return _rdommean; }
                    set { _rdommean = value; }
                }
                public string Rdomstdv
                {
                    get { return _rdomstdv; }
                    set { _rdomstdv = value; }
                }
                public string Attrunit
                {
                    get { return _attrunit; }
                    set { _attrunit = value; }
                }
                public string Attrmres
                {
                    get { return _attrmres; }
                    set { _attrmres = value; }
                }
                #endregion access

                #region constructors
                public Rdom()
                {
                    _rdommin = "";
                    _rdommax = "";
                    _rdommean = "";
                    _rdomstdv = "";
                    _attrunit = "";
                    _attrmres = "";
                }
                #endregion constructors
            }


            /// <summary>
            /// Holds two strings, both set to "" by the constructor. Each AttrDomain owns exactly
            /// one instance from construction on.
            /// </summary>
            [Serializable]
            public class Codesetd
            {
                #region fields
                private string _codesetn;
                private string _codesets;
                #endregion fields

                #region access
                public string Codesetn
                {
                    get { return _codesetn; }
                    set { _codesetn = value; }
                }
                public string Codesets
                {
                    get { return _codesets; }
                    set { _codesets = value; }
                }
                #endregion access

                #region constructors
                public Codesetd()
                {
                    _codesetn = "";
                    _codesets = "";
                }
                #endregion constructors

            }
            #endregion classes
        }


        /// <summary>
        /// Holds two strings for an attribute, both starting as "". Each Attr creates its own
        /// instance, so attributes share one only if a caller assigns the same object through
        /// AttrvaiInfo.
        /// </summary>
        [Serializable]
        public class Attrvai
        {
            #region fields
            private string _attrva;
            private string _attrvae;

            #endregion fields

            #region access
            public string Attrva
            {
                get { return _attrva; }
                set { _attrva = value; }
            }
            public string Attrvae
            {
                get { return _attrvae; }
                set { _attrvae = value; }
            }
            #endregion access

            #region constructors
            public Attrvai()
            {
                _attrva = "";
                _attrvae = "";
            }
            #endregion constructors
        }
        #endregion classes
    }
}
