/*
 * Describes a workspace: connection properties, path, type, existence and edit state, SQL
 * execution, reserved field names, spatial references and configuration keywords, with its
 * lower-level form reached through Bridge.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspace
    {
        IXtWorkspaceBridge Bridge { get; }

        IXtPropertySet ConnectionProperties { get; }

        String PathName { get; }

        XtWorkspaceType Type { get; }

        void ExecuteSQL(String sqlStmt);

        Boolean Exists();

        Boolean IsEdited { get; }

        Boolean IsDirectory();

        IEnumerable<String> ReservedFieldNames { get; }

        IEnumerable<IXtSpatialReference> SpatialReferences { get; }

        IEnumerable<IXtWorkspaceConfiguartionKeyword> ConfigurationKeywords { get; }
    }
}
