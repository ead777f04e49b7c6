/*
 * Holds three strings as plain properties, all set to empty text by the constructor, so reads
 * return null only after a setter stores null.
 */
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class GeographicHorizontalCSDefData : Common.AL.Data.AbstractData
    {
        /// <summary>
        /// Each field is independent, and no rule ties Latres, Longres and Geogunit together.
        /// </summary>
        private string _latres, _longres, _geogunit;

        public GeographicHorizontalCSDefData()
        {
            _latres = "";
            _longres = "";
            _geogunit = "";
        }

        public string Latres
        {
            get { return _latres; }
            set { _latres = value; }
        }

        public string Longres
        {
            get { return _longres; }
            set { _longres = value; }
        }

        public string Geogunit
        {
            get { return _geogunit; }
            set { _geogunit = value; }
        }
    }
}
