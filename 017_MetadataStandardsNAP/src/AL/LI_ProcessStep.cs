/*
 * Describes one processing step in a lineage: its description, rationale and time, the parties who
 * carried it out and the sources it used.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class LI_ProcessStep
    {
        private NapString _description;
        private NapString _rationale;
        private NapDateTime _dateTime;
        private List<CI_ResponsibleParty> _processor;
        /// <summary>
        /// This list and Processor are null until set; a step's sources may in turn list their own
        /// steps, so the objects can nest either way.
        /// </summary>
        private List<LI_Source> _Source;

        /// <summary>
        /// Uses the description as the display text; the rationale, the time and the processors do
        /// not affect it.
        /// </summary>
        public override string ToString()
        {
            return (string)_description;
        }

        #region Public Properties

        public NapString Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public NapString Rationale
        {
            get { return _rationale; }
            set { _rationale = value; }
        }

        public NapDateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        public List<CI_ResponsibleParty> Processor
        {
            get { return _processor; }
            set { _processor = value; }
        }

        public List<LI_Source> Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        #endregion Public Properties
    }
}
