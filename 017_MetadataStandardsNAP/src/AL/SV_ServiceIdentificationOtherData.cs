/*
 * Holds a service's credits, progress status, points of contact, coupling type and coupled
 * resources as an AbstractData subclass, using the member types that SV_ServiceIdentification and
 * its base declare. No constructor is declared, so the lists start null and must be assigned
 * before use.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class SV_ServiceIdentificationOtherData : MetadataEditor.Common.AL.Data.AbstractData
    {
        private List<NapString> _credit;
        private List<MD_ProgressCode> _status;
        private List<CI_ResponsibleParty> _pointOfContact;

        private SV_CouplingType _couplingType;
        private List<SV_CoupledResource> _coupledResource;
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
        public List<CI_ResponsibleParty> PointOfContact
        {
            get { return _pointOfContact; }
            set { _pointOfContact = value; }
        }
        public SV_CouplingType CouplingType
        {
            get { return _couplingType; }
            set { _couplingType = value; }
        }
        public List<SV_CoupledResource> CoupledResource
        {
            get { return _coupledResource; }
            set { _coupledResource = value; }
        }
    }
}
