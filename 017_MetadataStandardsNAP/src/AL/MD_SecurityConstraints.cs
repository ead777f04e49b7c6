/*
 * Adds security handling data to MD_Constraints: a classification code, the classification system
 * used, handling instructions and a user note. No constructor is declared, so the three text
 * fields start null. Instances can be grouped in MD_SecurityConstraintsList or stored, through the
 * base type, in MD_Identification.ResourceConstraints.
 */
using Metadata.Standards.NAP.General;
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_SecurityConstraints : MD_Constraints
    {
        private MD_ClassificationCode _classification;
        private NapString _userNote;
        private NapString _classificationSystem;
        private NapString _handlingDescription;

        public MD_ClassificationCode Classification
        {
            get { return _classification; }
            set { _classification = value; }
        }
        public NapString UserNote
        {
            get { return _userNote; }
            set { _userNote = value; }
        }
        public NapString ClassificationSystem
        {
            get { return _classificationSystem; }
            set { _classificationSystem = value; }
        }
        public NapString HandlingDescription
        {
            get { return _handlingDescription; }
            set { _handlingDescription = value; }
        }
    }
}
