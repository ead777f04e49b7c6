/*
 * Bundles several exceptions into one, keeping them as a read-only InnerExceptions list whose
 * first element also becomes the base InnerException. The public constructors that take a list
 * funnel into the private IList constructor, which copies the list into a new array and rejects a
 * null list or null entries. The list passes through serialization under the "InnerExceptions"
 * key. Handle rethrows only the exceptions a predicate rejects, Flatten unwraps nested instances
 * into one level, and GetBaseException follows chains with a single child.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Security;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;
using SoldeVik.Common.Properties;

namespace SoldeVik.Common {
    [Serializable]
    [DebuggerDisplay("Count = {InnerExceptions.Count}")]
    public class SoldeVikAggregateException : Exception {
        private ReadOnlyCollection<Exception> _innerExceptions;

        public SoldeVikAggregateException()
            : base(Resources.AggregateException_ctor_DefaultMessage) {
            _innerExceptions = new ReadOnlyCollection<Exception>(new Exception[0]);
        }

        public SoldeVikAggregateException(string message)
            : base(message) {
            _innerExceptions = new ReadOnlyCollection<Exception>(new Exception[0]);
        }

        public SoldeVikAggregateException(string message, Exception innerException)
            : base(message, innerException) {
            // A null argument is rejected here rather than producing an empty list.
            if (innerException == null) {
                throw new System.ArgumentNullException("innerException");
            }

            _innerExceptions = new ReadOnlyCollection<Exception>(new[] { innerException });
        }

        public SoldeVikAggregateException(IEnumerable<Exception> innerExceptions)
            : this(Resources.AggregateException_ctor_DefaultMessage, innerExceptions) {
        }

        public SoldeVikAggregateException(params Exception[] innerExceptions)
            : this(Resources.AggregateException_ctor_DefaultMessage, innerExceptions) {
        }

        public SoldeVikAggregateException(string message, IEnumerable<Exception> innerExceptions)
            : this(message, innerExceptions == null ? null : new List<Exception>(innerExceptions)) {
        }

        public SoldeVikAggregateException(string message, params Exception[] innerExceptions)
            : this(message, (IList<Exception>)innerExceptions) {
        }

        private SoldeVikAggregateException(string message, IList<Exception> innerExceptions)
            : base(message, innerExceptions == null || innerExceptions.Count <= 0 ? null : innerExceptions[0]) {
            if (innerExceptions == null) {
                throw new System.ArgumentNullException("innerExceptions");
            }

            // Copying into a new array separates the stored list from the caller's, so later
            // changes to the caller's list do not show here.
            var exceptions = new Exception[innerExceptions.Count];
            for (var i = 0; i < exceptions.Length; i++) {
                exceptions[i] = innerExceptions[i];
                if (exceptions[i] == null) {
                    throw new System.ArgumentException(Resources.AggregateException_ctor_InnerExceptionNull);
                }
            }

            _innerExceptions = new ReadOnlyCollection<Exception>(exceptions);
        }

        [SecurityCritical]
        protected SoldeVikAggregateException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            if (info == null) {
                throw new System.ArgumentNullException("info");
            }

            // A missing key makes GetValue throw; a value that is not an Exception array becomes
            // null and is reported as a deserialization failure.
            var exception = info.GetValue("InnerExceptions", typeof(Exception[])) as Exception[];
            if (exception == null) {
                throw new SerializationException(Resources.AggregateException_DeserializationFailure);
            }

            _innerExceptions = new ReadOnlyCollection<Exception>(exception);
        }

        public ReadOnlyCollection<Exception> InnerExceptions {
            get {
                return _innerExceptions;
            }
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new System.ArgumentNullException("info");
            }

            base.GetObjectData(info, context);

            // Stored as a plain array so the deserialization constructor can read it back with the
            // same key and type.
            var exceptions = new Exception[_innerExceptions.Count];
            _innerExceptions.CopyTo(exceptions, 0);
            info.AddValue("InnerExceptions", exceptions, typeof(Exception[]));
        }

        public override Exception GetBaseException() {
            // Example: an instance wrapping one instance that wraps an IOException returns the
            // IOException; an instance with zero or two inner exceptions returns itself, and the
            // walk stops at the first non-aggregate without following that exception's own
            // InnerException.
            Exception exception = this;
            var exception2 = this;
            while (exception2 != null && exception2.InnerExceptions.Count == 1) {
                // With exactly one element, InnerException is that element, as the constructors
                // set it.
                exception = exception.InnerException;
                exception2 = exception as SoldeVikAggregateException;
            }

            return exception;
        }

        public void Handle(Func<Exception, bool> predicate) {
            if (predicate == null) {
                throw new System.ArgumentNullException("predicate");
            }

            List<Exception> exceptions = null;
            // An exception for which the predicate returns true counts as handled; the list is
            // only allocated once one is not handled.
            for (var i = 0; i < _innerExceptions.Count; i++) {
                if (predicate(_innerExceptions[i])) {
                    continue;
                }

                if (exceptions == null) {
                    exceptions = new List<Exception>();
                }

                exceptions.Add(_innerExceptions[i]);
            }

            if (exceptions != null) {
                // Rethrows with this message but only the unhandled exceptions; when all are
                // handled, or there are none, the method returns normally.
                throw new SoldeVikAggregateException(Message, exceptions);
            }
        }

        public SoldeVikAggregateException Flatten() {
            var exceptions = new List<Exception>();
            var exceptions2 = new List<SoldeVikAggregateException>();
            exceptions2.Add(this);
            // Breadth-first: num indexes the next aggregate to expand, and nested aggregates are
            // appended to be expanded later. Example: A, (B, C), D flattens to A, D, B, C.
            var num = 0;
            while (exceptions2.Count > num) {
                var readOnly = exceptions2[num++].InnerExceptions;
                for (var i = 0; i < readOnly.Count; i++) {
                    var exception = readOnly[i];
                    if (exception != null) {
                        var exception2 = exception as SoldeVikAggregateException;
                        if (exception2 != null) {
                            exceptions2.Add(exception2);
                        } else {
                            exceptions.Add(exception);
                        }
                    }
                }
            }

            // The result keeps this instance's message; if every nested aggregate is empty, the
            // result has no inner exceptions.
            return new SoldeVikAggregateException(Message, (IList<Exception>)exceptions);
        }

        public override string ToString() {
            var text = base.ToString();
            for (var i = 0; i < _innerExceptions.Count; i++) {
                // Each pass wraps the text built so far; the resource format string lays out the
                // previous text, a newline, the index, the inner exception's text, the "<---"
                // marker and a final newline.
                text = string.Format(CultureInfo.InvariantCulture, Resources.AggregateException_InnerException, new object[] { text, Environment.NewLine, i, _innerExceptions[i].ToString(), "<---", Environment.NewLine });
            }

            return text;
        }
    }
}
