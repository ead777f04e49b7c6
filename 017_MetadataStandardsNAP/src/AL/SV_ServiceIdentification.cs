/*
 * Extends MD_Identification with service fields: the service type and its versions, the order
 * process, the coupling type, coupled resources, the datasets it operates on and the operations it
 * contains. No constructor is declared, so these fields and the inherited ones all start null.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class SV_ServiceIdentification : MD_Identification
    {
        private GenericName _serviceType;
        private List<NapString> _serviceTypeVersion;
        private MD_StandardOrderProcess _accessProperties;
        private SV_CouplingType _couplingType;
        /// <summary>
        /// Each entry pairs an identifier with an operation name, as SV_CoupledResource does.
        /// </summary>
        private List<SV_CoupledResource> _coupledResource;
        /// <summary>
        /// Holds full MD_DataIdentification objects rather than references, so each dataset's
        /// complete identification is embedded in the service description.
        /// </summary>
        private List<MD_DataIdentification> _operatesOn;
        private List<SV_OperationMetadata> _containsOperations;

        public GenericName ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }
        public List<NapString> ServiceTypeVersion
        {
            get { return _serviceTypeVersion; }
            set { _serviceTypeVersion = value; }
        }
        public MD_StandardOrderProcess AccessProperties
        {
            get { return _accessProperties; }
            set { _accessProperties = value; }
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
        public List<MD_DataIdentification> OperatesOn
        {
            get { return _operatesOn; }
            set { _operatesOn = value; }
        }
        public List<SV_OperationMetadata> ContainsOperations
        {
            get { return _containsOperations; }
            set { _containsOperations = value; }
        }
    }
}
