/*
 * Holds a flat, editable set of identification fields (abstract, purpose, languages, character
 * sets, topic categories, environment description and supplemental information) as a serializable
 * AbstractData subclass. The constructor fills each text field with an empty string and each list
 * with a new empty list, so a fresh instance has no null members.
 */
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class GeneralDataIdentificationData : MetadataEditor.Common.AL.Data.AbstractData
    {
        private NapString _abstract;
        private NapString _purpose;
        private List<NapString> _language;
        private List<General.MD_CharacterSetCode> _characterSet;
        private List<General.MD_TopicCategoryCode> _topicCategory;
        private NapString _environmentDescription;
        private NapString _supplementalInformation;

        public NapString Abstract
        {
            get { return _abstract; }
            set { _abstract = value; }
        }
        public NapString Purpose
        {
            get { return _purpose; }
            set { _purpose = value; }
        }
        public List<NapString> Language
        {
            get { return _language; }
            set { _language = value; }
        }
        public List<General.MD_CharacterSetCode> CharacterSet
        {
            get { return _characterSet; }
            set { _characterSet = value; }
        }
        public List<General.MD_TopicCategoryCode> TopicCategory
        {
            get { return _topicCategory; }
            set { _topicCategory = value; }
        }
        public NapString EnvironmentDescription
        {
            get { return _environmentDescription; }
            set { _environmentDescription = value; }
        }
        public NapString SupplementalInformation
        {
            get { return _supplementalInformation; }
            set { _supplementalInformation = value; }
        }

        /// <summary>
        /// Strings are stored in NapString fields through a conversion from string that NapString
        /// has to supply for this to compile. Callers can read and append without null checks until
        /// a setter replaces a value with null.
        /// </summary>
        public GeneralDataIdentificationData()
        {
            _abstract = string.Empty;
            _purpose = string.Empty;
            _language = new List<NapString>();
            _characterSet = new List<General.MD_CharacterSetCode>();
            _topicCategory = new List<General.MD_TopicCategoryCode>();
            _environmentDescription = string.Empty;
            _supplementalInformation = string.Empty;
        }
    }
}
