/*
 * Groups one quality statement: the scope it applies to, a list of report elements of any
 * DQ_Element subtype, and the lineage.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class DQ_DataQuality
    {
        private DQ_Scope _scope;
        /// <summary>
        /// No constructor runs here, so Report, Scope and Lineage stay null until a caller assigns
        /// them; code that adds reports must set a list first.
        /// </summary>
        private List<DQ_Element> _Report;
        private LI_Lineage _Lineage;

        #region Public Properties

        public DQ_Scope Scope
        {
            get { return _scope; }
            set { _scope = value; }
        }

        public List<DQ_Element> Report
        {
            get { return _Report; }
            set { _Report = value; }
        }

        public LI_Lineage Lineage
        {
            get { return _Lineage; }
            set { _Lineage = value; }
        }

        #endregion Public Properties
    }
}
