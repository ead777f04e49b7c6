using System;

namespace SoldeVik.IxdaVan.Core {
    /// <summary>
    /// Extension methods for IXtParameters and IXtParameter.
    /// </summary>
    public static class XtParameterExtensions {
        /// <summary>
        /// Get the parameter by paramName.  Executes defensive programming to raise
        /// null argument exceptions where applicable.
        ///
        /// Mainly added for simplification when called from Python.
        ///
        /// Example:
        /// IXtParameters xtParams = messages;
        /// IXtStringParameter param = xtParams.Get&lt;IXtStringParameter&gt;("myparam");
        ///
        /// </summary>
        /// <typeparam name="TParameter">A type deriving from IXtParameter, which defined as the return type.</typeparam>
        /// <param name="parameters">The IXtParameters onject to locate the parameter by paramName</param>
        /// <param name="paramName">The name of the parameter to retrieve</param>
        /// <returns>An Xt Parameter that encapsulates the underlying GP parameter.</returns>
        public static TParameter Get<TParameter>(this IXtParameters parameters, string paramName)
            where TParameter : IXtParameter {
            if (parameters == null) {
                throw new ArgumentNullException("parameters");
            }
            if (paramName == null) {
                throw new ArgumentNullException("paramName");
            }
            return (TParameter)parameters[paramName];
        }
    }
}
