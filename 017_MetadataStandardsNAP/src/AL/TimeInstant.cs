/*
 * Wraps a time position kept as text rather than a parsed date, so any string is accepted. The
 * default constructor stores an empty string, and ToString returns the text unchanged, which can
 * be null if it was set that way.
 */
using System;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class TimeInstant : TM_Primitive
    {
        private string _timePosition;

        public string TimePosition
        {
            get { return _timePosition; }
            set { _timePosition = value; }
        }

        public TimeInstant()
            : this(string.Empty)
        {
        }
        public TimeInstant(string timePosition)
        {
            _timePosition = timePosition;
        }

        public override string ToString()
        {
            return _timePosition;
        }
    }
}
