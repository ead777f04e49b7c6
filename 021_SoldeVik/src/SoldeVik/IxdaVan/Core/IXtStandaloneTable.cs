/*
 * Describes a standalone table whose display field, name and underlying IXtTable are settable.
 * Validity, selection state, row counts, workspace and path are read-only, and TableBridge reaches
 * the bridge form.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtStandaloneTable
    {
        IXtStandaloneTableBridge TableBridge { get; }

        String DisplayFieldName { get; set; }

        String Name { get; set; }

        IXtTable Table { get; set; }

        Boolean Valid { get; }

        Object OriginalObject { get; }

        Boolean HasSelection { get; }

        Int32 RowCount { get; }

        Int32 SelectedRowCount { get; }

        IXtWorkspace Workspace { get; }

        String DataSourcePath { get; }
    }
}
