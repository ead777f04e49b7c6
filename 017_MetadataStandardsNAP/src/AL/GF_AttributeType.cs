/*
 * ObjectReference subtype that adds no members; its empty constructor only runs the base one.
 */
namespace Metadata.Standards.NAP.AL
{
    [System.Serializable]
    public class GF_AttributeType : ObjectReference
    {
        public GF_AttributeType()
        {
        }
    }
}
