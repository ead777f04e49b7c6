/*
 * Wraps a list of MD_Constraints in an AbstractData subclass. The constructor creates an empty
 * list, so Values is non-null until a setter assigns null.
 */
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_ConstraintsList : MetadataEditor.Common.AL.Data.AbstractData
    {
        private List<MD_Constraints> _values;
        public List<MD_Constraints> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public MD_ConstraintsList()
            : base()
        {
            _values = new List<MD_Constraints>();
        }
    }
}
