/*
 * A named workspace configuration keyword with a description, comments, a keyword type and its
 * list of parameters.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspaceConfiguartionKeyword
    {
        String Comments { get; }

        IEnumerable<IXtWorkspaceConfiguartionKeywordParameter> ConfigurationParameters { get; }

        String Description { get; }

        String Name { get; }

        XtWorkspaceConfiguartionKeywordType Type { get; }
    }
}
