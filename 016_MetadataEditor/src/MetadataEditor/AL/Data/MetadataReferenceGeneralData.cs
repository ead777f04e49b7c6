/*
 * Holds twelve strings and one ContactInfoData as plain properties. The constructor sets every
 * string to empty text and creates a new ContactInfoData, so nothing on a fresh instance reads as
 * null. The setters store any value, null included, without checks.
 */
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class MetadataReferenceGeneralData : Common.AL.Data.AbstractData
    {
        /// <summary>
        /// Nine strings are declared together here and three more below. Each one must also be set
        /// in the constructor, or it starts null.
        /// </summary>
        private string
                        _metd,
                        _metrd,
                        _metfrd,
                        _langmeta,
                        _metstdn,
                        _metstdv,
                        _mettc,
                        _metac,
                        _metuc;

        /// <summary>
        /// The constructor creates this object for each instance, so two instances share a contact
        /// object only if a caller assigns the same one to both.
        /// </summary>
        private ContactInfoData _metc;

        /// <summary>
        /// These three are declared apart from the others but are set to empty text in the same
        /// constructor.
        /// </summary>
        private string _metscs, _metsc, _metshd;

        public MetadataReferenceGeneralData()
        {
            _metc = new ContactInfoData();
            _metd = "";
            _metrd = "";
            _metfrd = "";
            _langmeta = "";
            _metstdn = "";
            _metstdv = "";
            _mettc = "";
            _metac = "";
            _metuc = "";
            _metscs = "";
            _metsc = "";
            _metshd = "";
        }

        public string Metscs
        {
            get { return _metscs; }
            set { _metscs = value; }
        }

        public string Metsc
        {
            get { return _metsc; }
            set { _metsc = value; }
        }

        public string Metshd
        {
            get { return _metshd; }
            set { _metshd = value; }
        }

        public string Metd
        {
            get { return _metd; }
            set { _metd = value; }
        }

        public string Metrd
        {
            get { return _metrd; }
            set { _metrd = value; }
        }

        public string Metfrd
        {
            get { return _metfrd; }
            set { _metfrd = value; }
        }

        public string Langmeta
        {
            get { return _langmeta; }
            set { _langmeta = value; }
        }

        public string Metstdn
        {
            get { return _metstdn; }
            set { _metstdn = value; }
        }

        public string Metstdv
        {
            get { return _metstdv; }
            set { _metstdv = value; }
        }

        public string Mettc
        {
            get { return _mettc; }
            set { _mettc = value; }
        }

        public string Metac
        {
            get { return _metac; }
            set { _metac = value; }
        }

        public string Metuc
        {
            get { return _metuc; }
            set { _metuc = value; }
        }

        /// <summary>
        /// Setting Metc to null is allowed and undoes the constructor's default, so code that reads
        /// it after a set should not assume a non-null contact.
        /// </summary>
        public ContactInfoData Metc
        {
            get { return _metc; }
            set { _metc = value; }
        }
    }
}
