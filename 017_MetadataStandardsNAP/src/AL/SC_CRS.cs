/*
 * Holds one text value, which the constructor sets to an empty string so that InnerText starts
 * non-null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class SC_CRS
    {
        private string _innerText;

        public string InnerText
        {
            get { return _innerText; }
            set { _innerText = value; }
        }
        public SC_CRS()
        {
            _innerText = string.Empty;
        }
    }
}
