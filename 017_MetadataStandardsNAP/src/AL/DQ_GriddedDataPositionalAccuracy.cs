/*
 * Concrete positional accuracy element that adds nothing to the inherited DQ_PositionalAccuracy
 * members.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public class DQ_GriddedDataPositionalAccuracy : DQ_PositionalAccuracy { }
}
