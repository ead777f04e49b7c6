/*
 * Describes one band of a range dimension, adding value limits, units, peak response, bits per
 * value, tone gradation, a scale factor and an offset to what MD_RangeDimension provides.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;

    [Serializable]
    public class MD_Band : MD_RangeDimension
    {
        /// <summary>
        /// Maximum and minimum are separate NapReal values that are set independently of each
        /// other.
        /// </summary>
        private NapReal _maxValue;
        private NapReal _minValue;
        private string _units;
        private NapReal _peakResponse;
        private NapInteger _bitsPerValue;
        private NapInteger _toneGradation;
        private NapReal _scaleFactor;
        private NapReal _offset;

        #region Constructors

        /// <summary>
        /// Runs the MD_RangeDimension constructor first, then gives each numeric field its own
        /// fresh NapReal or NapInteger, so no two fields share one object and none of them starts
        /// null.
        /// </summary>
        public MD_Band()
            : base()
        {
            this._maxValue = new NapReal();
            this._minValue = new NapReal();
            // Units is a plain string rather than a Nap wrapper, and it starts empty, not null.
            this._units = (string)string.Empty;
            this._peakResponse = new NapReal();
            this._bitsPerValue = new NapInteger();
            this._toneGradation = new NapInteger();
            this._scaleFactor = new NapReal();
            this._offset = new NapReal();
        }

        #endregion Constructors

        #region Public Properties

        public NapReal MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public NapReal MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        public NapReal PeakResponse
        {
            get { return _peakResponse; }
            set { _peakResponse = value; }
        }

        public NapInteger BitsPerValue
        {
            get { return _bitsPerValue; }
            set { _bitsPerValue = value; }
        }

        public NapInteger ToneGradation
        {
            get { return _toneGradation; }
            set { _toneGradation = value; }
        }

        public NapReal ScaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value; }
        }

        public NapReal Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        #endregion Public Properties
    }
}
