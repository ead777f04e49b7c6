/*
 * Holds the voice and facsimile numbers of a contact as two separate lists of NapString, so a
 * contact may carry any number of each, including none.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class CI_Telephone
    {
        private List<NapString> _voice;
        private List<NapString> _facsimile;

        #region Constructors

        /// <summary>
        /// Both lists start empty rather than null, so callers can add numbers at once; the setters
        /// can still replace them with any list or with null.
        /// </summary>
        public CI_Telephone()
        {
            this._voice = new List<NapString>();
            this._facsimile = new List<NapString>();
        }

        #endregion Constructors

        #region Properties

        public List<NapString> Voice 
        { 
            get { return _voice; } 
            set { _voice = value; } 
        }

        public List<NapString> Facsimile 
        { 
            get { return _facsimile; } 
            set { _facsimile = value; } 
        }

        #endregion Properties
    }
}
