/*
 * Carries an exception to handlers of a failure event; the exception is set once by the internal
 * constructor and only read outside the class.
 */
using System;

namespace IxdaVan
{
    public sealed class FailureEventArgs : EventArgs
    {
        private Exception exception;
		public Exception Exception
        {
            get
            {
				return exception;
            }
            private set
            {
				exception = value;
            }
        }
		internal FailureEventArgs(Exception exception)
        {
			Exception = exception;
        }
    }
}
