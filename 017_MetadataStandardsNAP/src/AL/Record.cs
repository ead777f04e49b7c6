/*
 * Wraps a single raw text value. The default constructor stores an empty string, and the other
 * constructor keeps whatever it is given, including null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class Record
    {
        private string _innderText;

        public string InnderText
        {
            get { return _innderText; }
            set { _innderText = value; }
        }

        public Record()
            : this(string.Empty)
        {
        }
        public Record(string innderText)
        {
            _innderText = innderText;
        }
    }
}
