/*
 * Records the outcome of testing data against a cited specification: the citation, an explanation
 * text and a pass flag, all unset until assigned.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using MetadataEditor.Common;
    using MetadataEditor.Common.AL;
    using System;

    [Serializable]
    public class DQ_ConformanceResult
    {
        #region Private Fields

        private CI_Citation _specification;
        private NapString _explanation;
        private NapBoolean _pass;

        #endregion Private Fields

        /// <summary>
        /// Uses the explanation as the display text through the explicit NapString-to-string
        /// conversion; the specification and the pass flag play no part in it.
        /// </summary>
        public override string ToString()
        {
            return (string)this._explanation;
        }

        #region Public Properties

        public CI_Citation Specification
        {
            get { return _specification; }
            set { _specification = value; }
        }

        public NapString Explanation
        {
            get { return _explanation; }
            set { _explanation = value; }
        }

        public NapBoolean Pass
        {
            get { return _pass; }
            set { _pass = value; }
        }

        #endregion Public Properties
    }
}
