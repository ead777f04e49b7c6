/*
 * Bridge form of a keyword parameter: a name and a configuration string.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspaceConfiguartionKeywordParameterBridge
    {
        String ConfigurationString { get; }

        String Name { get; }
    }
}
