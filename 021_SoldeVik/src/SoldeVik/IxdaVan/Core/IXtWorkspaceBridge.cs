/*
 * Bridge form of IXtWorkspace that returns the untyped workspace object and bridge spatial
 * references and keywords. It has no ReservedFieldNames, and ConnectionProperties still returns
 * the front IXtPropertySet type.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspaceBridge
    {
        object Workspace { get; }

        IXtPropertySet ConnectionProperties { get; }

        string PathName { get; }

        XtWorkspaceType Type { get; }

        void ExecuteSQL(string sqlStmt);

        bool Exists();

        bool IsEdited { get; }

        bool IsDirectory();

        IEnumerable<IXtSpatialReferenceBridge> SpatialReferences { get; }

        IEnumerable<IXtWorkspaceConfiguartionKeywordBridge> ConfigurationKeywords { get; }
    }
}
