/*
 * Collects validation errors and warnings, each paired with a type code, in hash sets, so an
 * identical message-and-type pair is stored only once. Callers add entries, query them by type,
 * remove errors, or clone the result. The message properties return snapshot read-only lists.
 * Success picks a result class from the parameter's interfaces through reflection, while Fail and
 * Warinig each return a simple result holding one entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core.Validation
{
    public sealed class XtSimpleValidationResult : IXtValidationResult
    {
        /// <summary>
        /// Each read copies the messages into a new list, so later adds do not change a sequence
        /// already returned; the order follows HashSet enumeration, which need not match insertion
        /// order.
        /// </summary>
        public IEnumerable<string> Errors => new ReadOnlyCollection<string>(_errors.Select(e => e.Item1).ToList());
        public IEnumerable<string> Warnings => new
            ReadOnlyCollection<string>(_warnings.Select(e => e.Item1).ToList());

        public bool HasErrors => _errors.Any();
        public bool HasWarnings => _warnings.Any();

        public void AddError(string error,
            XtErrorType type = XtErrorType.UnknownError)
        {
            // Null, empty or whitespace-only messages are silently dropped; adding "Missing" twice
            // with the same type keeps one entry because Tuple compares by value.
            if (string.IsNullOrWhiteSpace(error))
            {
                return;
            }
            _errors.Add(Tuple.Create(error, type));
        }

        public bool HasError(XtErrorType type)
        {
            return _errors.Any(b => b.Item2 == type);
        }

        public void RemoveErrors()
        {
            _errors.Clear();
        }

        public void RemoveErrors(XtErrorType errorType)
        {
            // ToList snapshots the matching items first, because removing from a HashSet while
            // enumerating it throws InvalidOperationException.
            foreach (Tuple<string, XtErrorType> item in _errors.Where(b => b.Item2 ==
                                                                           errorType).ToList())
            {
                _errors.Remove(item);
            }
        }

        public void AddWarning(string warning,
            XtWarningType type = XtWarningType.UnknownWarning)
        {
            if (string.IsNullOrWhiteSpace(warning))
            {
                return;
            }
            _warnings.Add(Tuple.Create(warning, type));
        }

        public bool HasWarning(XtWarningType type)
        {
            return _warnings.Any(b => b.Item2 == type);
        }

        public IXtValidationResult Clone()
        {
            var result = new XtSimpleValidationResult();
            // The clone holds the same immutable tuples in its own sets, so later adds or removes
            // on either result leave the other unchanged.
            foreach (Tuple<string, XtErrorType> error in _errors)
            {
                result._errors.Add(error);
            }

            foreach (Tuple<string, XtWarningType> warning in _warnings)
            {
                result._warnings.Add(warning);
            }

            return result;
        }

        #region Private Vars

        private readonly HashSet<Tuple<string, XtErrorType>> _errors =
            new HashSet<Tuple<string, XtErrorType>>();

        private readonly HashSet<Tuple<string, XtWarningType>> _warnings = new
            HashSet<Tuple<string, XtWarningType>>();

        #endregion
    }

    public static class XtValidationResultUtils
    {
        public static IXtValidationResult Success()
        {
            return new XtSimpleValidationResult();
        }

        public static IXtValidationResult Success(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }
            // This check runs before the generic lookup, so it takes precedence even if the
            // parameter also implements IXtParametersParameter<>.
            if (parameter is IXtMultipleDataSourceParameter)
            {
                return new XtCollectionValidationResult<string>();
            }
            // For example, a parameter implementing IXtParametersParameter<int> yields
            // XtCollectionValidationResult<int>; without such an interface a simple result is
            // returned.
            var returnType = parameter.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IXtParametersParameter<>));
            Type parameterType = null;
            if (returnType != null)
            {
                parameterType = returnType.GenericTypeArguments.First();
            }
            if (parameterType != null)
            {
                var creationType = typeof (XtCollectionValidationResult<>).MakeGenericType(parameterType);
                return (IXtValidationResult)Activator.CreateInstance(creationType);
            }
            return new XtSimpleValidationResult();
        }

        public static IXtValidationResult Fail(string error,
            XtErrorType type = XtErrorType.UnknownError)
        {
            var toReturn = new XtSimpleValidationResult();
            // Because AddError ignores blank text, Fail("") returns a result whose HasErrors is
            // false.
            toReturn.AddError(error, type);
            return toReturn;
        }

        public static IXtValidationResult Warinig(string warning,
            XtWarningType type = XtWarningType.UnknownWarning)
        {
            var toReturn = new XtSimpleValidationResult();
            toReturn.AddWarning(warning, type);
            return toReturn;
        }
    }
}
