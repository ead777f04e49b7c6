/*
 * Holds a wizard page's outcome as a VisibilityMode, with an optional data object. The constructor
 * sets both, and their setters are private.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// Arguments of the event raised when a wizard page returns.
    /// </summary>
    public class WizardReturnEventArgs : EventArgs
    {
        private VisibilityMode _result;
        private object _data;

        /// <summary>
        /// Data may be null, as it is when AreaPage cancels.
        /// </summary>
        public WizardReturnEventArgs(VisibilityMode result, object data)
        {
            Result = result;
            Data = data;
        }

        public VisibilityMode Result
        {
            get { return _result; }
            private set { _result = value; }
        }

        public object Data
        {
            get { return _data; }
            private set { _data = value; }
        }
    }
}
