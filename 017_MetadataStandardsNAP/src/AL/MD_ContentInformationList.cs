/*
 * Wraps a list of MD_ContentInformation entries, of any concrete subtype, as an AbstractData item.
 */
namespace Metadata.Standards.NAP.AL
{
    using MetadataEditor.Common.AL.Data;
    using Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class MD_ContentInformationList : AbstractData
    {
        private List<MD_ContentInformation> _values;

        public List<MD_ContentInformation> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        #region Constructors

        /// <summary>
        /// Starts with an empty list so entries can be added at once; the setter accepts any list
        /// or null.
        /// </summary>
        public MD_ContentInformationList()
        {
            this._values = new List<MD_ContentInformation>();
        }

        #endregion Constructors
    }
}
