/*
 * Holds four strings as plain properties, each set to empty text by the constructor and passed
 * through the setters without parsing or validation.
 */
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class GeodeticModelData : Common.AL.Data.AbstractData
    {
        /// <summary>
        /// All four are strings, so any text that is set is stored unchanged, and a caller that
        /// needs a number must convert it itself.
        /// </summary>
        private string
                        _horizdn,
                        _ellips,
                        _semiaxis,
                        _denflat;

        public GeodeticModelData()
        {
            _horizdn = "";
            _ellips = "";
            _semiaxis = "";
            _denflat = "";
        }

        public string Horizdn
        {
            get { return _horizdn; }
            set { _horizdn = value; }
        }

        public string Ellips
        {
            get { return _ellips; }
            set { _ellips = value; }
        }

        public string Semiaxis
        {
            get { return _semiaxis; }
            set { _semiaxis = value; }
        }

        public string Denflat
        {
            get { return _denflat; }
            set { _denflat = value; }
        }
    }
}
