/*
 * Wraps a list of DQ_DataQuality entries as an AbstractData item.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using MetadataEditor.Common.AL.Data;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class DQ_DataQualityList : AbstractData
    {
        private List<DQ_DataQuality> _values;

        public List<DQ_DataQuality> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        #region Constructors

        /// <summary>
        /// Starts with an empty list so entries can be added straight away; assigning Values
        /// replaces the list, and null is accepted.
        /// </summary>
        public DQ_DataQualityList()
        {
            this._values = new List<DQ_DataQuality>();
        }

        #endregion Constructors
    }
}
