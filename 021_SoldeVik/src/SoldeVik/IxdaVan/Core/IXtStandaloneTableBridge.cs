/*
 * Bridge counterpart of IXtStandaloneTable, using bridge table and workspace types; unlike the
 * front interface, it also reports HasOID.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtStandaloneTableBridge
    {
        String DisplayFieldName { get; set; }

        String Name { get; set; }

        IXtTableBridge Table { get; set; }

        Boolean Valid { get; }

        Object OriginalObject { get; }

        Boolean HasSelection { get; }

        Int32 RowCount { get; }

        Int32 SelectedRowCount { get; }

        IXtWorkspaceBridge Workspace { get; }

        String DataSourcePath { get; }

        Boolean HasOID { get; }
    }
}
