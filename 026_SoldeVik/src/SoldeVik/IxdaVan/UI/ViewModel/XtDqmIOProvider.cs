/*
 * Declares contracts for the Dqm view models. They cover a change list that raises ChangesChanged,
 * expression file loading and saving, expression building for an IXtFeatureLayer, and a
 * bool-returning request to remove all queries. Two scope interfaces look up queries by tag or
 * name and tags by name. The name lookups each take a query or tag to exclude from the search.
 */
using SoldeVik.IxdaVan.Core;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IXtDqmChanges
    {
        IEnumerable<IXtDqmChange> Changes { get; }

        event System.EventHandler ChangesChanged;
    }

    public interface IXtDqmIOProvider
    {
        string LoadExpressionFile();

        string SaveExpressionFile(string name, string expression);

        string BuildExpression(IXtFeatureLayer featureLayer, string expression);

        bool RequestRemoveAllQueries();
    }

    public interface IXtDqmQueriesScope
    {
        XtDqmQueryVM GetQueryByTag(XtDqmTag tag);
        XtDqmQueryVM GetQueryByName(string name, XtDqmQueryVM excludeQuery);
        IXtFeatureLayer FeatureLayer { get; }
        void OnActiveQueryNameChanged();
        bool IsQueryExpressionEditable { get; }
    }

    public interface IXtDqmTagsScope
    {
        XtDqmTag GetTagByName(string name, XtDqmTag excludeTag);
    }
}
