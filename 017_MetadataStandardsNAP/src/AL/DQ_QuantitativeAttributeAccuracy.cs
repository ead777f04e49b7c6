/*
 * Concrete thematic accuracy element that adds nothing to the inherited DQ_ThematicAccuracy
 * members.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public class DQ_QuantitativeAttributeAccuracy : DQ_ThematicAccuracy { }
}
