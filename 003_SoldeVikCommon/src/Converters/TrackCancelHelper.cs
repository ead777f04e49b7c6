/*
 * Wraps an optional track-cancel object so conversion code can check for cancellation and drive
 * its progressor without null checks. The constructor takes the progressor off the track-cancel
 * object and keeps it, and Dispose hands it back. Wrap the work in a using block, or the
 * progressor stays detached. With a null track-cancel, nothing is ever pending, setters and Show,
 * Hide and Step do nothing, and getters return 0 or an empty string.
 */
using System;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.Common.Converters
{
    public sealed class TrackCancelHelper : IDisposable
    {
        #region Fields

        readonly ITrackCancel _trackCancel;
        readonly IProgressor _progressor;
        readonly IStepProgressor _stepProgressor;
        #endregion

        public TrackCancelHelper(ITrackCancel trackCancel)
        {
            _trackCancel = trackCancel;
            if (_trackCancel != null)
            {
                _progressor = _trackCancel.Progressor;
                // Null when the progressor lacks the step interface; all range, position and
                // step-value members then return 0 or do nothing.
                _stepProgressor = _progressor as IStepProgressor;
                // Detaches the progressor from the track-cancel object for the life of this
                // helper; until Dispose restores it, the kept reference is the only way to reach
                // it.
                _trackCancel.Progressor = null;
            }
        }

        #region ITrackCancel Wrapper

        public bool CancellationPending
        {
            // Pending means Continue returned false; each read calls Continue again.
            get { return _trackCancel != null && !_trackCancel.Continue(); }
        }
        #endregion

        #region IProgressor Wrappers

        public string Message
        {
            get
            {
                if (_progressor == null)
                {
                    return string.Empty;
                }
                return _progressor.Message;
            }
            set
            {
                if (_progressor != null)
                {
                    _progressor.Message = value;
                }
            }
        }

        public void Step()
        {
            if (_progressor != null)
            {
                _progressor.Step();
            }
        }

        public void Hide()
        {
            if (_progressor != null)
            {
                _progressor.Hide();
            }
        }

        #endregion

        #region IStepProgressor Wrappers

        public int MaxRange
        {
            get
            {
                if (_stepProgressor == null)
                {
                    return 0;
                }
                return _stepProgressor.MaxRange;
            }
            set
            {
                if (_stepProgressor != null)
                {
                    _stepProgressor.MaxRange = value;
                }
            }
        }

        public int MinRange
        {
            get
            {
                if (_stepProgressor == null)
                {
                    return 0;
                }
                return _stepProgressor.MinRange;
            }
            set
            {
                if (_stepProgressor != null)
                {
                    _stepProgressor.MinRange = value;
                }
            }
        }

        /// <summary>
        /// Returns 0 without a step progressor, otherwise the inner call's result.
        /// </summary>
        public int OffsetPosition(int offsetValue)
        {
            if (_stepProgressor != null)
            {
                return _stepProgressor.OffsetPosition(offsetValue);
            }
            return 0;
        }

        public int Position
        {
            get
            {
                if (_stepProgressor == null)
                {
                    return 0;
                }
                return _stepProgressor.Position;
            }
            set
            {
                if (_stepProgressor != null)
                {
                    _stepProgressor.Position = value;
                }
            }
        }

        public void Show()
        {
            if (_progressor != null)
            {
                _progressor.Show();
            }
        }

        public int StepValue
        {
            get
            {
                if (_stepProgressor == null)
                {
                    return 0;
                }
                return _stepProgressor.StepValue;
            }
            set
            {
                if (_stepProgressor != null)
                {
                    _stepProgressor.StepValue = value;
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_trackCancel != null)
            {
                // Restores the progressor taken in the constructor; without this call the
                // track-cancel object keeps a null progressor.
                _trackCancel.Progressor = _progressor;
            }
        }

        #endregion

        /// <summary>
        /// Lets the caller choose the exception thrown on cancel.
        /// </summary>
        public void VerifyCancellation<TException>() where TException : Exception, new()
        {
            // Checks through CancellationPending, so a null track-cancel never throws.
            if (CancellationPending)
                throw new TException();
        }

        public void SetProgressorValues(int min, int max, int stepValue)
        {
            // Sets nothing when the progressor is not an IStepProgressor. Example: (0, 100, 1)
            // sets the minimum to 0 first, then the maximum to 100, then the step to 1.
            if ((_progressor as IStepProgressor) is IStepProgressor progressor)
            {
                progressor.MinRange = min;
                progressor.MaxRange = max;
                progressor.StepValue = stepValue;
            }
        }
    }
}
