/*
 * Bridge form of the configuration keyword, identical in shape except that its parameters are
 * returned as bridge types.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspaceConfiguartionKeywordBridge
    {
        String Comments { get; }

        IEnumerable<IXtWorkspaceConfiguartionKeywordParameterBridge> ConfigurationParameters { get; }

        String Description { get; }

        String Name { get; }

        XtWorkspaceConfiguartionKeywordType Type { get; }
    }
}
