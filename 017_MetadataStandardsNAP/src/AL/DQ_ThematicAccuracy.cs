/*
 * Abstract base for thematic accuracy elements; it adds no members to DQ_Element.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public abstract class DQ_ThematicAccuracy : DQ_Element { }
}
