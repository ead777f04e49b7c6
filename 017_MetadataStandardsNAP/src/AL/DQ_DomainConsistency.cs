/*
 * Concrete logical consistency element that adds nothing to the inherited DQ_LogicalConsistency
 * members.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public class DQ_DomainConsistency : DQ_LogicalConsistency { }
}
