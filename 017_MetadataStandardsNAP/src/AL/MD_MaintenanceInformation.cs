/*
 * Describes how a resource is maintained: a frequency code, the date of the next update, a
 * user-defined frequency, the scopes and scope descriptions the updates cover, notes and contacts.
 * It derives from AbstractData, although MD_Identification, which lists it in ResourceMaintenance,
 * does not. No constructor is declared, so every list and reference field starts null.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_MaintenanceInformation : MetadataEditor.Common.AL.Data.AbstractData
    {
        private MD_MaintenanceFrequencyCode _maintenanceAndUpdateFrequency;
        private NapDateTime _dateOfNextUpdate;
        /// <summary>
        /// TM_PeriodDuration is a NapString that keeps the duration as text and converts implicitly
        /// to and from string, with null mapping to null.
        /// </summary>
        private TM_PeriodDuration _userDefinedMaintenanceFrequency;
        private List<MD_ScopeCode> _updateScope;
        /// <summary>
        /// Each MD_ScopeDescription prints its dataset text or its other text through ToString,
        /// chosen by its ScopeDescriptionType field.
        /// </summary>
        private List<MD_ScopeDescription> _updateScopeDescription;
        private List<NapString> _maintenanceNote;
        private List<CI_ResponsibleParty> _contact;


        public MD_MaintenanceFrequencyCode MaintenanceAndUpdateFrequency
        {
            get { return _maintenanceAndUpdateFrequency; }
            set { _maintenanceAndUpdateFrequency = value; }
        }
        public NapDateTime DateOfNextUpdate
        {
            get { return _dateOfNextUpdate; }
            set { _dateOfNextUpdate = value; }
        }
        public TM_PeriodDuration UserDefinedMaintenanceFrequency
        {
            get { return _userDefinedMaintenanceFrequency; }
            set { _userDefinedMaintenanceFrequency = value; }
        }
        public List<MD_ScopeCode> UpdateScope
        {
            get { return _updateScope; }
            set { _updateScope = value; }
        }
        public List<MD_ScopeDescription> UpdateScopeDescription
        {
            get { return _updateScopeDescription; }
            set { _updateScopeDescription = value; }
        }
        public List<NapString> MaintenanceNote
        {
            get { return _maintenanceNote; }
            set { _maintenanceNote = value; }
        }
        public List<CI_ResponsibleParty> Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }
    }
}
