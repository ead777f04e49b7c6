/*
 * Extends MD_Identification with data-specific fields: spatial representation types, resolutions,
 * languages, character sets, topic categories, an environment description and supplemental
 * information. It declares no constructor, so every field here and in the base class starts null,
 * and callers must create lists before adding to them. Its language, character set, topic category
 * and two text fields have the same types as those kept separately in
 * GeneralDataIdentificationData.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_DataIdentification : MD_Identification
    {
        private List<MD_SpatialRepresentationTypeCode> _spatialRepresentationType;
        /// <summary>
        /// Each MD_Resolution creates its own scale and distance objects in its constructor, so
        /// entries added here are never half-empty.
        /// </summary>
        private List<MD_Resolution> _spatialResolution;
        private List<NapString> _language;
        private List<MD_CharacterSetCode> _characterSet;
        private List<MD_TopicCategoryCode> _topicCategory;
        private NapString _environmentDescription;
        private NapString _supplementalInformation;

        public List<MD_SpatialRepresentationTypeCode> SpatialRepresentationType
        {
            get { return _spatialRepresentationType; }
            set { _spatialRepresentationType = value; }
        }
        public List<MD_Resolution> SpatialResolution
        {
            get { return _spatialResolution; }
            set { _spatialResolution = value; }
        }
        public List<NapString> Language
        {
            get { return _language; }
            set { _language = value; }
        }
        public List<MD_CharacterSetCode> CharacterSet
        {
            get { return _characterSet; }
            set { _characterSet = value; }
        }
        public List<MD_TopicCategoryCode> TopicCategory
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
    }
}
