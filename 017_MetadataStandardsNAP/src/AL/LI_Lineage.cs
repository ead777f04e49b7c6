/*
 * Describes where data came from: a free-text statement, the list of sources and the list of
 * process steps.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class LI_Lineage
    {
        private NapString _statement;
        /// <summary>
        /// There is no constructor, so both lists stay null until assigned, and callers must create
        /// them before adding sources or steps.
        /// </summary>
        private List<LI_Source> _Source;
        private List<LI_ProcessStep> _ProcessStep;

        #region Public Properties

        public NapString Statement
        {
            get { return _statement; }
            set { _statement = value; }
        }

        public List<LI_Source> Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        public List<LI_ProcessStep> ProcessStep
        {
            get { return _ProcessStep; }
            set { _ProcessStep = value; }
        }

        #endregion Public Properties
    }
}
