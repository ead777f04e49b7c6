/*
 * Wraps one RS_Identifier as a reference system, and adds a list type that holds several of them
 * as one AbstractData item. Both constructors create their member, an identifier or an empty list,
 * so no field starts null.
 */
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_ReferenceSystem (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_ReferenceSystem : AbstractData
    {
        private RS_Identifier _referenceSystemIdentifier;

        /// <summary>
        /// Delegates to the identifier's own ToString, so if ReferenceSystemIdentifier has been set
        /// to null this call throws a NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return _referenceSystemIdentifier.ToString();
        }

        public MD_ReferenceSystem()
        {
            _referenceSystemIdentifier = new RS_Identifier();
        }

        public RS_Identifier ReferenceSystemIdentifier { get { return _referenceSystemIdentifier; } set { _referenceSystemIdentifier = value; } }
    }

    [System.Serializable]
    public class MD_ReferenceSystemList : AbstractData
    {
        /// <summary>
        /// List of MD_References
        /// </summary>
        private System.Collections.Generic.List<MD_ReferenceSystem> _values;

        public System.Collections.Generic.List<MD_ReferenceSystem> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public MD_ReferenceSystemList()
        {
            _values = new System.Collections.Generic.List<MD_ReferenceSystem>();
        }
    }
}
