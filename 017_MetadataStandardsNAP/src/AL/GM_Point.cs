/*
 * Stores a point as two raw strings, a position text and a coordinates text, without parsing
 * either one.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public class GM_Point
    {
        #region Private Fields

        private string _pos;
        private string _coordinates;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Defaults to position "0 0" and empty coordinates, and ReadPoint keeps these values for
        /// any child element that the XML lacks.
        /// </summary>
        public GM_Point()
            : this("0 0", string.Empty)
        {
        }

        public GM_Point(string pos, string coordinates)
        {
            this._pos = pos;
            this._coordinates = coordinates;
        }

        #endregion Constructors

        #region Public Properties

        public string Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string Coordinates
        {
            get { return _coordinates; }
            set { _coordinates = value; }
        }

        #endregion Public Properties
    }
}
