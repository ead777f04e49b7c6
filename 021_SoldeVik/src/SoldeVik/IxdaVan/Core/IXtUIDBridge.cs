/*
 * Bridge form of IXtUID; Compare takes another bridge rather than an IXtUID.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtUIDBridge
    {
        Int32 SubType { get; set; }

        Object Value { get; set; }

        Boolean Compare(IXtUIDBridge other);

        Object OriginalObject { get; }
    }
}
