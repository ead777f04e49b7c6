/*
 * Describes what a quality statement covers: a scope level code, an optional extent and a list of
 * level descriptions.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class DQ_Scope
    {
        private MD_ScopeCode _level;
        private EX_Extent _extent;
        /// <summary>
        /// No constructor sets any field, so Extent and LevelDescription are null until assigned,
        /// and Level holds its type's default.
        /// </summary>
        private List<MD_ScopeDescription> _levelDescription;

        #region Public Properties

        public MD_ScopeCode Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public EX_Extent Extent
        {
            get { return _extent; }
            set { _extent = value; }
        }

        public List<MD_ScopeDescription> LevelDescription
        {
            get { return _levelDescription; }
            set { _levelDescription = value; }
        }

        #endregion Public Properties
    }
}
