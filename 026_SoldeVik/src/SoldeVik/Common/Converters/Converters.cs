/*
 * Holds two helpers. TableTransformationInfo records, for each output field position, which source
 * field index feeds it, and uses that to look up the output name of a source field and to tell
 * whether any source field ends up under a different name. TrackCancelHelper wraps an ArcGIS
 * ITrackCancel: the constructor detaches the track cancel's progressor and keeps it, and Dispose
 * puts it back, so the helper should be disposed when the work ends. Progress calls go to the
 * cancel tracker from XtSingleton<XtMahappCancelTrackerProvider> when one was obtained, and to the
 * detached progressor otherwise. Cancellation checks are throttled by time.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using System.Linq;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.Common.Properties;
using SoldeVik.IxdaVan.Core.Geoprocessing;


namespace SoldeVik.Common.Converters
{
    public class TableTransformationInfo
    {
        /// <summary>
        /// Index i is an output field position and the value is the source field index that feeds
        /// it; negative or out-of-range values mean the output field has no source.
        /// </summary>
        private IList<int> _mappings;
        /// <summary>
        /// Keyed by the lower-cased source field name, with a replacement name as the value; may be
        /// null.
        /// </summary>
        private IDictionary<string, string> _changedFields;
        private readonly ITable _src;
        private readonly ITable _out;

        public TableTransformationInfo(ITable srcTable, ITable outTable, IList<int> fieldMapping, IDictionary<string, string> changedFields = null)
        {
            _changedFields = changedFields;
            _src = srcTable;
            _out = outTable;
            _mappings = fieldMapping;
            // The mapping may not have more entries than the output table has fields, so every
            // position i later passed to OutputFields.get_Field is a valid output index.
            if (SourceTable == null || SourceTable.Fields == null || OutputTable == null || OutputTable.Fields == null || OutputTable.Fields.FieldCount < fieldMapping.Count)
                throw new Exception(Resources.TextResource01);
        }
        public ITable SourceTable { get { return _src; } }
        public ITable OutputTable { get { return _out; } }
        public IFields SourceFields { get { return SourceTable.Fields; } }
        public IFields OutputFields { get { return OutputTable.Fields; } }
        /// <summary>
        /// Walks the mapping in output order and returns the name of the first output field whose
        /// source field matches srcFieldName ignoring case. For example, with mapping [2, -1, 0]
        /// and source field 0 named "A", asking for "a" skips position 0 (source 2), skips position
        /// 1 (unmapped) and returns the name of output field 2. Returns an empty string when
        /// nothing matches.
        /// </summary>
        public string FindOutputField(string srcFieldName)
        {
            var fields = SourceFields;
            for (int i = 0, j; i < _mappings.Count; i++)
            {
                j = _mappings[i];
                // Skips output fields with no source.
                if (j < 0 || j >= fields.FieldCount)
                    continue;

                IField f = fields.get_Field(j);
                if (f == null)
                    continue;
                if (string.Compare(srcFieldName, f.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    return OutputFields.get_Field(i).Name;
                if (_changedFields != null)
                {
                    string curVal;
                    // The lookup uses f.Name.ToLower(), so keys must be stored lower-cased. On a
                    // match it returns the replacement name itself, not the output field's name.
                    if (_changedFields.TryGetValue(f.Name.ToLower(), out curVal))
                        if (string.Equals(srcFieldName, curVal, StringComparison.InvariantCultureIgnoreCase))
                            return curVal;
                }
            }
            return "";
        }
        /// <summary>
        /// Reports true as soon as any source field resolves to a name that differs under the
        /// case-sensitive != comparison. This includes unmapped fields, which resolve to "", and
        /// names that differ only in case.
        /// </summary>
        public bool IsAdjustmentRequired()
        {
            var fields = SourceFields;
            for (int i = 0, n = fields.FieldCount; i < n; i++)
            {
                IField srcField = fields.get_Field(i);
                if (srcField == null)
                    continue;
                if (FindOutputField(srcField.Name) != srcField.Name)
                    return true;
            }
            return false;
        }
    }


    public sealed class TrackCancelHelper : IDisposable
    {
        #region members
        private readonly IProgressor _pro;
        private readonly IStepProgressor _stepPro;
        private readonly IXtMahappCancelTracker _mahappct;
        /// <summary>
        /// Holds the result of the last real cancellation check, which is returned between checks.
        /// </summary>
        private bool isCanceled;

        private readonly ITrackCancel _trackCancel;
        #endregion

        #region constructor
        public TrackCancelHelper(ITrackCancel trackCancel)
        {
            _trackCancel = trackCancel;

            if (TrackCancel != null)
            {
                try
                {
                    _pro = TrackCancel.Progressor;
                    _stepPro = _pro as IStepProgressor;
                    // The progressor is taken off the track cancel so that only this helper drives
                    // it until Dispose restores it. If this throws, the failure is swallowed and
                    // _pro and _stepPro may stay null, in which case the progress members do
                    // nothing or return 0.
                    TrackCancel.Progressor = null;
                }
                catch { }
            }
            try
            {
                // When this tracker is non-null it takes precedence in every progress member
                // below. A failure leaves it null.
                _mahappct = XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker;
            }
            catch { }
        }
        #endregion

        #region properties

        /// <summary>
        /// Minimum number of milliseconds between real cancellation checks.
        /// </summary>
        public int ProgressUpdateThreshold { get; set; } = 250;

        public ITrackCancel TrackCancel { get { return _trackCancel; } }

        private DateTime lastUpdate = DateTime.MinValue;

        public bool CancellationPending
        {
            get
            {
                // The first call always checks because lastUpdate starts at DateTime.MinValue.
                // With the default of 250, calls at 0, 100 and 300 ms check at 0 and 300, while
                // the call at 100 returns the cached value.
                if ((DateTime.UtcNow - lastUpdate).TotalMilliseconds >= ProgressUpdateThreshold)
                {
                    lastUpdate = DateTime.UtcNow;
                    // Either source can request cancellation. TrackCancel.Continue() is only
                    // polled when a check is due.
                    isCanceled =
                        (_mahappct!=null && _mahappct.IsCanceled) ||
                        (TrackCancel != null && !TrackCancel.Continue());
                }
                return isCanceled;
            }
        }

        public string Message
        {
            set
            {
                if (_mahappct != null)
                    _mahappct.Message = value;
                else if (_pro != null)
                    _pro.Message = value;
            }
        }

        public void Step()
        {
            if (_mahappct != null)
            {
                _mahappct.Step();
                return;
            }
            var sp = _pro as IStepProgressor;
            // Steps only while Position is below MaxRange, so repeated calls stop at the top of
            // the range instead of overshooting.
            if (sp != null && sp.Position < sp.MaxRange)
                _pro.Step();
        }

        public void Hide()
        {
            if (_mahappct != null)
            {
                _mahappct.SetIndeterminate();
                return;
            }
            if (_pro != null)
                _pro.Hide();
        }

        public void HideStepProgressor()
        {
            if (_mahappct != null)
            {
                _mahappct.SetIndeterminate();
                return;
            }
            if (_stepPro != null)
                _stepPro.Hide();
        }

        public int MaxRange
        {
            get
            {
                if (_mahappct != null)
                    return _mahappct.MaxRange;
                var sp = _stepPro;
                return sp == null ? 0 : sp.MaxRange;
            }
            set
            {
                if (_mahappct != null)
                    _mahappct.MaxRange = value;
                else if (_stepPro != null)
                    _stepPro.MaxRange = value;
            }
        }

        public int MinRange
        {
            get
            {
                if (_mahappct != null)
                    return _mahappct.MinRange;
                var sp = _stepPro;
                return sp == null ? 0 : sp.MinRange;
            }
            set
            {
                if (_mahappct != null)
                    _mahappct.MinRange = value;
                else if (_stepPro != null)
                    _stepPro.MinRange = value;
            }
        }

        public int Position
        {
            get
            {
                if (_mahappct != null)
                    return _mahappct.CurrentPosition;
                return (_stepPro == null)
                        ? 0
                        : _stepPro.Position;
            }
            set
            {
                if (_mahappct != null)
                    _mahappct.CurrentPosition = value;
                else if (_stepPro != null)
                    _stepPro.Position = value;
            }
        }

        public void Show()
        {
            if (_mahappct != null)
            {
                // For the tracker, showing is done by resetting its position to 0.
                _mahappct.CurrentPosition = 0;
                return;
            }
            if (_pro != null)
                _pro.Show();
        }

        public void ShowStepProgressor()
        {
            // Unlike Show, this resets the tracker and also shows the step progressor when both
            // exist.
            if (_mahappct != null)
                _mahappct.CurrentPosition = 0;
            if (_stepPro != null)
                _stepPro.Show();
        }

        public int StepValue
        {
            get
            {
                if (_mahappct != null)
                    return _mahappct.StepValue;
                var sp = _stepPro;
                return sp == null
                    ? 0
                    : sp.StepValue;
            }
            set
            {
                if (_mahappct != null)
                    _mahappct.StepValue = value;
                else if (_stepPro != null)
                    _stepPro.StepValue = value;
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Returns the saved progressor to the track cancel, but only if one was captured in the
        /// constructor. Errors are swallowed so that disposing never throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (TrackCancel != null)
                {
                    if (_pro != null)
                        TrackCancel.Progressor = _pro;
                }
            }
            catch { }
        }
        #endregion

        #region helper members
        /// <summary>
        /// Throws a new TException when cancellation is pending. It is subject to the same
        /// throttle, so a cancel request can go unnoticed for up to ProgressUpdateThreshold
        /// milliseconds.
        /// </summary>
        public void VerifyCancellation<TException>() where TException : Exception, new()
        {
            if (CancellationPending)
                throw new TException();
        }

        /// <summary>
        /// Sets min, max and step on the tracker if there is one, otherwise on the step progressor,
        /// and does nothing when neither exists.
        /// </summary>
        public void SetProgressorValues(int min, int max, int stepValue)
        {
            var ctl = _mahappct;
            if (ctl != null)
            {
                ctl.MinRange = min;
                ctl.MaxRange = max;
                ctl.StepValue = stepValue;
                return;
            }
            var sp = _stepPro;
            if (sp == null)
                return;
            sp.MinRange = min;
            sp.MaxRange = max;
            sp.StepValue = stepValue;
        }
        #endregion
    }
}
