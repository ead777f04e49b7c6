/*
 * Holds one citation record: a title with alternate titles, dated entries, edition text and date,
 * identifiers, responsible parties, presentation form codes, a series and ISBN/ISSN strings. No
 * constructor is defined, so every list and NapString field stays null until a caller assigns it.
 * The setters store whatever reference they receive. Being an AbstractData subclass, a citation
 * can be passed to code written against that base type.
 */
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  CI_Citation (kwaliteit.md)
    /// </summary>
    [System.Serializable]
    public class CI_Citation : AbstractData
    {
        private NapString _title;
        /// <summary>
        /// Multi-valued parts are plain List fields that start null, so a list must be assigned
        /// before the first Add on the list read back.
        /// </summary>
        private List<NapString> _alternateTitle;
        private List<CI_Date> _date;
        private NapString _edition;
        private NapDateTime _editionDate;
        private List<MD_Identifier> _identifier;
        private List<CI_ResponsibleParty> _citedResponsibleParty;
        private List<Standards.NAP.General.CI_PresentationFormCode> _presentationForm;
        private CI_Series _series;
        private NapString _otherCitationDetails;
        private NapString _collectiveTitle;
        private NapString _ISBN;
        private NapString _ISSN;

        /// <summary>
        /// Returns the title through NapString's explicit string conversion, so a citation is shown
        /// as its title wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return (string)_title;
        }

        public NapString Title { get { return _title; } set { _title = value; } }
        public List<NapString> AlternateTitle { get { return _alternateTitle; } set { _alternateTitle = value; } }
        public List<CI_Date> Date { get { return _date; } set { _date = value; } }
        public NapString Edition { get { return _edition; } set { _edition = value; } }
        public NapDateTime EditionDate { get { return _editionDate; } set { _editionDate = value; } }
        public List<MD_Identifier> Identifier { get { return _identifier; } set { _identifier = value; } }
        public List<CI_ResponsibleParty> CitedResponsibleParty { get { return _citedResponsibleParty; } set { _citedResponsibleParty = value; } }
        public List<Standards.NAP.General.CI_PresentationFormCode> PresentationForm { get { return _presentationForm; } set { _presentationForm = value; } }
        public CI_Series Series { get { return _series; } set { _series = value; } }
        public NapString OtherCitationDetails { get { return _otherCitationDetails; } set { _otherCitationDetails = value; } }
        public NapString CollectiveTitle { get { return _collectiveTitle; } set { _collectiveTitle = value; } }
        public NapString ISBN { get { return _ISBN; } set { _ISBN = value; } }
        public NapString ISSN { get { return _ISSN; } set { _ISSN = value; } }
    }
}
