namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// Looks up a binary reference by its uri string.
    /// </summary>
    internal interface IBinaryReferenceProvider
    {
        CIMBinaryReference GetByUri(string uri);
    }

    /// <summary>
    /// Marks the renderers that can carry visual variables (simple, unique value, class breaks, proportional, dot density).
    /// </summary>
    internal interface IVisualVariableRenderer
    {
    }

    /// <summary>
    /// Adds a feature table to the feature selection contract.
    /// </summary>
    internal interface ICIMBasicFeatureLayer : ICIMFeatureSelection
    {
        CIMFeatureTable FeatureTable { get; set; }
    }

    /// <summary>
    /// Groups the properties of an exclusion: the clause, its description, its label, and an
    /// optional symbol. UseExclusionSymbol switches the symbol on or off.
    /// </summary>
    internal interface ICIMDataExclusion
    {
        string ExclusionClause { get; set; }

        string ExclusionDescription { get; set; }

        string ExclusionLabel { get; set; }

        CIMSymbolReference ExclusionSymbol { get; set; }

        bool UseExclusionSymbol { get; set; }
    }
}
