/*
 * Same row members as IXtRow, with the underlying row exposed as an object instead of a bridge.
 */
using System;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtRowBridge {
        object Row { get;}

        IXtFields Fields { get;}
        bool HasOID { get;}
        int OID { get;}
        IXtTable Table { get;}

        void Delete();
        object get_Value(int Index);
        void set_Value(int Index, object Value);
        void Store();
    }
}
