/*
 * Wraps a list of MD_SecurityConstraints in an AbstractData subclass, the security counterpart of
 * MD_ConstraintsList. The constructor creates an empty list, so Values starts non-null.
 */
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_SecurityConstraintsList : MetadataEditor.Common.AL.Data.AbstractData
    {
        private List<MD_SecurityConstraints> _values;
        public List<MD_SecurityConstraints> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public MD_SecurityConstraintsList()
            : base()
        {
            _values = new List<MD_SecurityConstraints>();
        }
    }
}
