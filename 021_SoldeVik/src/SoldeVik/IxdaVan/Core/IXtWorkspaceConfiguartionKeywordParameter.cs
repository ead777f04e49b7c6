/*
 * One named parameter of a configuration keyword, together with its configuration string.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspaceConfiguartionKeywordParameter
    {
        String ConfigurationString { get; }

        String Name { get; }
    }
}
