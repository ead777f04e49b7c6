/*
 * Row with fields, table and an object id guarded by HasOID. Values are read and written by field
 * index through get_Value and set_Value, and Store and Delete complete it.
 */
using System;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtRow {
        IXtRowBridge Bridge { get;}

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
