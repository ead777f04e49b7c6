/*
 * Wraps a list of EX_Extent values as an AbstractData item.
 */
namespace Metadata.Standards.NAP.AL
{
    using MetadataEditor.Common.AL.Data;
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class EX_ExtentList : AbstractData
    {
        private List<EX_Extent> _extents;

        public List<EX_Extent> Extents
        {
            get { return _extents; }
            set { _extents = value; }
        }

        #region Constructors

        /// <summary>
        /// Creates the list empty so extents can be added at once; the setter may later swap it for
        /// another list or for null.
        /// </summary>
        public EX_ExtentList()
        {
            this._extents = new List<EX_Extent>();
        }

        #endregion Constructors
    }
}
