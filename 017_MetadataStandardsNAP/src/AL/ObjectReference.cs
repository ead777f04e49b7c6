/*
 * Holds link attributes as public fields. The constructor sets Actuate and Show to none and leaves
 * all strings null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class ObjectReference
    {
        public ObjectReference()
        {
            Actuate = Actuate.none;
            Show = Show.none;
        }

        public string UuidRef;
        public string Arcrole;
        public string HRef;
        public Actuate Actuate;
        public string Role;
        public Show Show;
        public string Title;
        public string Type;

        public override string ToString()
        {
            // Shows Title, with " (Type: X)" appended when Type is set. With no Title it falls
            // back to UuidRef, or to an empty string if that is null. For example, Title "Map" and
            // Type "simple" give "Map (Type: simple)".
            return (string.IsNullOrEmpty(Title)) ? (UuidRef ?? string.Empty) : Title + (string.IsNullOrEmpty(Type) ? string.Empty : " (Type: " + Type + ")");
        }
    }
}
