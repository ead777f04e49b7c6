/*
 * Describes one source of data used in a lineage: a description, a scale, a reference system, a
 * citation, the extents it covers and the process steps applied to it.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class LI_Source
    {
        private NapString _description;
        private MD_RepresentativeFraction _scaleDenominator;
        private MD_ReferenceSystem _sourceReferenceSystem;
        private CI_Citation _sourceCitation;
        private List<EX_Extent> _sourceExtent;
        /// <summary>
        /// SourceStep points back to LI_ProcessStep, whose own Source list can reach LI_Source
        /// again, so a graph of sources and steps may contain cycles that any walk over it must
        /// allow for.
        /// </summary>
        private List<LI_ProcessStep> _SourceStep;

        /// <summary>
        /// Uses the description alone as the display text through the explicit NapString
        /// conversion; all other fields are ignored.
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

        public MD_RepresentativeFraction ScaleDenominator
        {
            get { return _scaleDenominator; }
            set { _scaleDenominator = value; }
        }

        public MD_ReferenceSystem SourceReferenceSystem
        {
            get { return _sourceReferenceSystem; }
            set { _sourceReferenceSystem = value; }
        }

        public CI_Citation SourceCitation
        {
            get { return _sourceCitation; }
            set { _sourceCitation = value; }
        }

        public List<EX_Extent> SourceExtent
        {
            get { return _sourceExtent; }
            set { _sourceExtent = value; }
        }

        public List<LI_ProcessStep> SourceStep
        {
            get { return _SourceStep; }
            set { _SourceStep = value; }
        }

        #endregion Public Properties
    }
}
