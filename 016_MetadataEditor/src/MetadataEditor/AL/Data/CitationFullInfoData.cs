using MetadataEditor.Common.AL.Data;
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class CitationFullInfoData : CitationInfoData
    {
        #region Private fields

        private CitationInfoData _lworkcit;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CitationFullInfoData"/> class.
        /// </summary>
        public CitationFullInfoData()
        {
            _lworkcit = new CitationInfoData();

        }
        #endregion
        #region Public properties

        /// <summary>
        /// Gets or sets the larger work citation.
        /// </summary>
        public CitationInfoData Lworkcit
        {
            get { return _lworkcit; }
            set { _lworkcit = value; }
        }

        #endregion
    }
}
