/*
 * Exposes an underlying row buffer object, its field collection, and read and write access to
 * values by field index.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtRowBufferBridge
    {
        Object RowBuffer { get; }

        IXtFields Fields { get; }

        Object get_Value(Int32 Index);

        void set_Value(Int32 Index, Object Value);
    }
}
