/*
 * Parameter list that also supports lookup and membership tests by name.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtParameters : IList<IXtParameter>
    {
        IXtParameter this[string paramName] { get; }
        bool Contains(string paramName);
    }
}
