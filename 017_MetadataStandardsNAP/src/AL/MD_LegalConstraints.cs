/*
 * Adds legal restriction data to MD_Constraints: separate lists of restriction codes for access
 * and for use, plus free-text other constraints. None of the lists is created here, so each is
 * null until assigned. Through its base type, an instance can sit in
 * MD_Identification.ResourceConstraints or MD_ConstraintsList.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_LegalConstraints : MD_Constraints
    {
        private List<MD_RestrictionCode> _accessConstraints;
        private List<MD_RestrictionCode> _useConstraints;
        private List<NapString> _otherConstraints;
        public List<MD_RestrictionCode> AccessConstraints
        {
            get { return _accessConstraints; }
            set { _accessConstraints = value; }
        }
        public List<MD_RestrictionCode> UseConstraints
        {
            get { return _useConstraints; }
            set { _useConstraints = value; }
        }
        public List<NapString> OtherConstraints
        {
            get { return _otherConstraints; }
            set { _otherConstraints = value; }
        }
    }
}
