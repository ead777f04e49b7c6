/*
 * A parameter whose value is a single read-write string.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtStringValueParameter : IXtParameter
    {
        String Value { get; set; }
    }
}
