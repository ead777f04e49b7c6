/*
 * Empty abstract base shared by TimeInstant and TimePeriod, so one field can hold either.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public abstract class TM_Primitive
    {
    }
}
