/*
 * Wraps a list of MD_LegalConstraints as an AbstractData object, so the whole set can be handled
 * as one data item. The constructor starts the list empty, though the setter also accepts a
 * replacement list or null.
 */
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_LegalConstraintsList (Constraints.md)
    /// </summary>
    [System.Serializable]
    public class MD_LegalConstraintsList : AbstractData
    {
        /// <summary>
        /// List of MD_LegalConstraints
        /// </summary>
        private List<MD_LegalConstraints> _values;

        public List<MD_LegalConstraints> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public MD_LegalConstraintsList()
        {
            _values = new List<MD_LegalConstraints>();
        }
    }
}
