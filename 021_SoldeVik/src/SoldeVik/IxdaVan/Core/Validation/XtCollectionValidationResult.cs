/*
 * Keeps one validation result per parameter and presents them together as a single result. The
 * indexer creates an empty simple result the first time a parameter is requested, and callers
 * record errors and warnings on that per-parameter result. Errors and Warnings flatten all
 * entries, formatting each message together with its parameter key through a looked-up format
 * string. The Has queries return true when any entry reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core.Validation
{
    public sealed class XtCollectionValidationResult<TParam> : IXtCollectionValidationResult<TParam>
    {
        private readonly Dictionary<TParam, IXtValidationResult> _results = new Dictionary<TParam, IXtValidationResult>();

        public IXtValidationResult this[TParam parameter]
        {
            get
            {
                IXtValidationResult res;
                // A read of an unknown parameter also adds an entry, so lookups grow the
                // dictionary; a null key throws.
                if (!_results.TryGetValue(parameter, out res))
                    _results.Add(parameter, res = new XtSimpleValidationResult());

                return res;
            }
        }

        public IEnumerable<string> Errors
        {
            get { return _results.SelectMany(kv => kv.Value.Errors.Select(b => string.Format(StringLookup.GetMessage("", 62715), kv.Key, b))); }
        }

        public IEnumerable<string> Warnings
        {
            get { return _results.SelectMany(kv => kv.Value.Warnings.Select(b => string.Format(StringLookup.GetMessage("", 62715), kv.Key, b))); }
        }

        public bool HasErrors
        {
            // False while no parameter has been indexed yet.
            get { return _results.Values.Any(r => r.HasErrors); }
        }

        public bool HasWarnings
        {
            get { return _results.Values.Any(r => r.HasWarnings); }
        }

        public void AddError(string error, XtErrorType type = XtErrorType.UnknownError)
        {
            throw new NotSupportedException();
        }

        public bool HasError(XtErrorType type)
        {
            return _results.Values.Any(b => b.HasError(type));
        }

        public void AddWarning(string warning, XtWarningType type = XtWarningType.UnknownWarning)
        {
        }

        public bool HasWarning(XtWarningType type)
        {
            return _results.Values.Any(b => b.HasWarning(type));
        }

        public IXtValidationResult Clone()
        {
            var res = new XtCollectionValidationResult<TParam>();

            // Each entry's Clone result is stored under the same key in the new collection.
            foreach (var item in _results)
                res._results.Add(item.Key, item.Value.Clone());

            return res;
        }
    }
}
