/*
 * Concrete temporal accuracy element that adds nothing to the inherited DQ_TemporalAccuracy
 * members.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public class DQ_TemporalConsistency : DQ_TemporalAccuracy { }
}
