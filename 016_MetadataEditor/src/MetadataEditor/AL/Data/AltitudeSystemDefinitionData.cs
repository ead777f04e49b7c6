/*
 * Holds the altitude system values as three strings and a list of strings, and the whole object
 * can be serialized. The constructor sets the strings to empty and creates an empty list, so
 * reading a new instance returns no nulls.
 */
using System;
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class AltitudeSystemDefinitionData : AbstractData
    {
        private string _altdatum;
        private string _altunits;
        private string _altenc;
        private IList<string> _alters;

        public AltitudeSystemDefinitionData()
        {
            _altdatum = "";
            _altunits = "";
            _altenc = "";
            _alters = new List<String>();
        }

        public string Altdatum
        {
            get { return _altdatum; }
            set { _altdatum = value; }
        }

        public string Altunits
        {
            get { return _altunits; }
            set { _altunits = value; }
        }

        public string Altenc
        {
            get { return _altenc; }
            set { _altenc = value; }
        }

        /// <summary>
        /// The getter returns the stored list itself, so callers can add or remove entries without
        /// calling the setter.
        /// </summary>
        public IList<string> Alters
        {
            get { return _alters; }
            set { _alters = value; }
        }

    }
}
