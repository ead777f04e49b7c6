/*
 * An exception with a fixed integer error code and a replaceable message.
 */
using System;

namespace SoldeVik.Algorithms.Core
{
    /// <summary>
    /// Exception raised by an algorithm, carrying an error code.
    /// </summary>
    public class XTAlgorithmException : Exception
    {
        private readonly int _errorCode;
        private string _message;

        public int ErrorCode
        {
            get { return _errorCode; }
        }

        public XTAlgorithmException(int errorCode, string message)
            : base(message)
        {
            _errorCode = errorCode;
            _message = message;
        }

        public XTAlgorithmException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            _errorCode = errorCode;
            _message = message;
        }

        /// <summary>
        /// Returns the stored copy of the message, not the one given to the base constructor. After
        /// UpdateMessage, Message shows the new text while the base exception keeps the original.
        /// </summary>
        public override string Message
        {
            get { return _message; }
        }

        public void UpdateMessage(string message)
        {
            _message = message;
        }
    }
}
