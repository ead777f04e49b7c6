/*
 * Row buffer: fields, bridge and indexed value access, without Store or Delete.
 */
using System;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtRowBuffer {
        IXtRowBufferBridge Bridge { get; }
        IXtFields Fields { get; }

        object get_Value(int Index);
        void set_Value(int Index, object Value);
    }
}
