/*
 * Wraps a list of MD_ApplicationSchemaInformation entries as an AbstractData item.
 */
namespace Metadata.Standards.NAP.AL
{
    using MetadataEditor.Common.AL.Data;
    using Standards.NAP.General;
    using System;
    using System.Collections.Generic;
    
    [Serializable]
    public class MD_ApplicationSchemaInformationList : AbstractData
    {
        private List<MD_ApplicationSchemaInformation> _values;

        public List<MD_ApplicationSchemaInformation> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        #region Constructors

        /// <summary>
        /// Starts with an empty list so schemas can be added without a check; the setter can
        /// replace it with another list or with null.
        /// </summary>
        public MD_ApplicationSchemaInformationList()
        {
            this._values = new List<MD_ApplicationSchemaInformation>();
        }

        #endregion Constructors
    }
}
