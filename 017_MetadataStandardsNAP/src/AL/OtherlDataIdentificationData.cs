/*
 * Holds identification fields that GeneralDataIdentificationData does not carry: credits, progress
 * status, spatial resolutions, points of contact and spatial representation types, as an
 * AbstractData subclass. Unlike that class, it declares no constructor, so all five lists start
 * null and must be assigned before items are added. Its member types match those declared on
 * MD_Identification and MD_DataIdentification.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class OtherlDataIdentificationData : MetadataEditor.Common.AL.Data.AbstractData
    {
        private List<NapString> _credit;
        private List<MD_ProgressCode> _status;
        private List<MD_Resolution> _spatialResolution;
        private List<CI_ResponsibleParty> _pointOfContact;
        private List<MD_SpatialRepresentationTypeCode> _spatialRepresentationType;

        public List<NapString> Credit
        {
            get { return _credit; }
            set { _credit = value; }
        }
        public List<MD_ProgressCode> Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public List<MD_Resolution> SpatialResolution
        {
            get { return _spatialResolution; }
            set { _spatialResolution = value; }
        }
        public List<CI_ResponsibleParty> PointOfContact
        {
            get { return _pointOfContact; }
            set { _pointOfContact = value; }
        }
        public List<MD_SpatialRepresentationTypeCode> SpatialRepresentationType
        {
            get { return _spatialRepresentationType; }
            set { _spatialRepresentationType = value; }
        }
    }
}
