/*
 * Abstract base for identification descriptions. It holds the citation, abstract and purpose, plus
 * repeated credit, status, contact, graphic, keyword, constraint, aggregation, extent and
 * maintenance entries. MD_DataIdentification and SV_ServiceIdentification derive from it and add
 * their own fields. No constructor is declared, so the citation, the text fields and all lists are
 * null on a new instance. A reader must test for null, and a writer must assign a list before
 * calling Add.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public abstract class MD_Identification
    {
        private CI_Citation _citation;
        private NapString _abstract;
        private NapString _purpose;
        private List<NapString> _credit;
        /// <summary>
        /// Status is a list of progress codes rather than one value, so more than one state can be
        /// recorded for a resource.
        /// </summary>
        private List<MD_ProgressCode> _status;
        private List<CI_ResponsibleParty> _pointOfContact;
        private List<MD_BrowseGraphic> _graphicOverview;
        private List<MD_Keywords> _descriptiveKeywords;
        /// <summary>
        /// Typed as the base class, so entries may be MD_LegalConstraints or
        /// MD_SecurityConstraints. Code that reads the subclass fields has to test each entry's
        /// runtime type.
        /// </summary>
        private List<MD_Constraints> _resourceConstraints;
        private List<MD_AggregateInformation> _aggregationInfo;
        private List<EX_Extent> _extent;
        private List<MD_MaintenanceInformation> _resourceMaintenance;

        public CI_Citation Citation
        {
            get { return _citation; }
            set { _citation = value; }
        }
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
        public List<MD_BrowseGraphic> GraphicOverview
        {
            get { return _graphicOverview; }
            set { _graphicOverview = value; }
        }
        public List<MD_Keywords> DescriptiveKeywords
        {
            get { return _descriptiveKeywords; }
            set { _descriptiveKeywords = value; }
        }
        public List<MD_Constraints> ResourceConstraints
        {
            get { return _resourceConstraints; }
            set { _resourceConstraints = value; }
        }
        public List<MD_AggregateInformation> AggregationInfo
        {
            get { return _aggregationInfo; }
            set { _aggregationInfo = value; }
        }
        public List<EX_Extent> Extent
        {
            get { return _extent; }
            set { _extent = value; }
        }
        public List<MD_MaintenanceInformation> ResourceMaintenance
        {
            get { return _resourceMaintenance; }
            set { _resourceMaintenance = value; }
        }
    }
}
