/*
 * An exception that carries a list of other exceptions, so a caller can finish a batch of work and
 * then report every failure at once. ExceptionExists tells whether any were added.
 */
using System;
using System.Collections.Generic;

namespace CyraRex
{
    class MultipleException : Exception
    {
        private readonly List<Exception> _exeptions = new List<Exception>();
        public MultipleException()
        {
        }
        public MultipleException(string message)
            : base(message)
        {
        }
        public IEnumerable<Exception> Exeptions { get { return _exeptions; } }
        public bool ExceptionExists { get { return _exeptions.Count > 0; } }
        public void Add(Exception ex)
        {
            // Null entries are rejected, so consumers can log each item without checking.
            if (ex == null)
                throw new ArgumentNullException("ex");
            _exeptions.Add(ex);
        }
    }
}
