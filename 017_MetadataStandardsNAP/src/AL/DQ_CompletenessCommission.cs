/*
 * Concrete completeness element that adds nothing to the inherited DQ_Completeness members.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public class DQ_CompletenessCommission : DQ_Completeness { }
}
