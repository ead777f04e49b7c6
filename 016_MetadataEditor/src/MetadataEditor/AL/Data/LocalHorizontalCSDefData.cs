/*
 * Holds two strings as plain properties, both set to empty text by the constructor and stored
 * unchanged by the setters.
 */
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class LocalHorizontalCSDefData : Common.AL.Data.AbstractData
    {
        private string _localdes, _localgeo;

        public LocalHorizontalCSDefData()
        {
            _localdes = "";
            _localgeo = "";
        }

        public string Localdes
        {
            get { return _localdes; }
            set { _localdes = value; }
        }

        public string Localgeo
        {
            get { return _localgeo; }
            set { _localgeo = value; }
        }
    }
}
