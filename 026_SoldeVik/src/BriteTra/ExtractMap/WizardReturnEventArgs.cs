using System;

namespace BriteTra.ExtractMap {
    /// <summary>
    /// Provides event data about results returned from wizards.
    /// </summary>
    public class WizardReturnEventArgs : EventArgs {
        /// <summary>
        /// Both values are set once in the constructor; the private setters keep them read-only for
        /// event handlers. Data may be null.
        /// </summary>
        private WizardResult _result;
        private object _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardReturnEventArgs"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="data">The data.</param>
        public WizardReturnEventArgs(WizardResult result, object data) {
            Result = result;
            Data = data;
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        public WizardResult Result {
            get { return _result; }
            private set { _result = value; }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public object Data {
            get { return _data; }
            private set { _data = value; }
        }
    }
}
