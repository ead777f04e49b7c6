/*
 * Represents a period as begin and end TimeInstant objects. Both constructors create the two
 * instants, so Begin and End start non-null. The texts are stored without any check of their order
 * or format.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class TimePeriod : TM_Primitive
    {
        private TimeInstant _begin;
        private TimeInstant _end;

        public TimeInstant Begin
        {
            get { return _begin; }
            set { _begin = value; }
        }
        public TimeInstant End
        {
            get { return _end; }
            set { _end = value; }
        }

        public TimePeriod()
            : this(string.Empty, string.Empty)
        {
        }
        public TimePeriod(string begin, string end)
        {
            _begin = new TimeInstant(begin);
            _end = new TimeInstant(end);
        }
    }
}
