/*
 * Stores five independent strings behind plain properties. The constructor sets all of them to
 * empty text, so a new instance reads as empty rather than null, and the setters store any value,
 * null included, without checks.
 */
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class DistributionInfoData : Common.AL.Data.AbstractData
    {
        /// <summary>
        /// One declaration covers all five backing fields; a field added here also needs a line in
        /// the constructor, or it starts null.
        /// </summary>
        private string
            _accconst,
            _useconst,
            _datacred,
            _natvform,
            _native;

        public DistributionInfoData()
        {
            _accconst = "";
            _useconst = "";
            _datacred = "";
            _natvform = "";
            _native = "";
        }

        public string Accconst
        {
            get { return _accconst; }
            set { _accconst = value; }
        }

        public string Useconst
        {
            get { return _useconst; }
            set { _useconst = value; }
        }

        public string Datacred
        {
            get { return _datacred; }
            set { _datacred = value; }
        }

        public string Natvform
        {
            get { return _natvform; }
            set { _natvform = value; }
        }

        public string Native
        {
            get { return _native; }
            set { _native = value; }
        }
    }
}
