using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using BriteTra.DefinitionQuery;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Manages the definition queries of feature layers in the map.
    /// The definition query information is saved using the feature layers' extensions.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtDefinitionQueryManagerTool : XtBaseSimpleTool
    {

        /// <summary>
        /// XT tool for managing definition queries.
        /// </summary>
        public XtDefinitionQueryManagerTool() : base("7F02AB90-4D3D-4907-849E-BD0371E7AA68") { }

        /// <summary>
        /// Gets the queries in a feature layer. If the feature layer doesn't have queries, it will give an empty IEnumerable.
        /// </summary>
        /// <param name="featureLayer">Feature layer to get the queries from.</param>
        /// <returns>IEnumerable of queries from the feature layer.</returns>
        public static IEnumerable<Query> GetQueries(IXtFeatureLayer featureLayer)
        {
            if (!IsAppropriate(featureLayer)) { return Enumerable.Empty<Query>(); }
            var extensionHolder = DefinitionQueryExtensionsHolder.GetFromLayer(featureLayer?.OriginalObject as IFeatureLayer, true);
            int currentIndex = extensionHolder.CurrentIndex;
            return Enumerable.Range(0, extensionHolder.Count)
                .Select(i => new Query(extensionHolder.get_Name(i), extensionHolder.get_Expression(i), extensionHolder.get_Tags(i), i == currentIndex))
                .ToList();
        }

        /// <summary>
        /// Saves the queries from a list to a feature layer as a extension.
        /// </summary>
        /// <param name="featureLayer">Feature layer to save to.</param>
        /// <param name="queries">IEnumerable of queries.</param>
        /// <param name="expression">Expression to update the layer with.</param>
        public static void SaveQueries(IXtFeatureLayer featureLayer, IEnumerable<Query> queries, string expression)
        {
            if (!IsAppropriate(featureLayer)) { return; }

            var extensionHolder = new DefinitionQueryExtensionsHolder();
            foreach (var entry in queries.Select((q, i) => new { Query = q, Index = i }))
            {
                extensionHolder.Add(entry.Query.Name, entry.Query.Expression, entry.Query.Tags);
                if (entry.Query.IsCurrent) { extensionHolder.CurrentIndex = entry.Index; }
            }
            extensionHolder.SaveToLayer(featureLayer?.OriginalObject as IFeatureLayer, true);

            var featureLayerDefExp = featureLayer.DefinitionExpression ?? string.Empty;
            var updateExpression = expression ?? string.Empty;
            if (featureLayerDefExp == updateExpression) { return; }
            featureLayer.DefinitionExpression = updateExpression;
        }

        /// <summary>
        /// Gets the selection expression of a feature layer.
        /// </summary>
        /// <param name="featureLayer">Feature layer to get the selection expression of.</param>
        /// <returns>String expression of selected feature layer features.</returns>
        public static string GetExpressionFromSelection(IXtFeatureLayer featureLayer)
        {
            return featureLayer == null ?
                string.Empty :
                LayerUtils.GetSelectionExpression((IFeatureLayer)featureLayer.OriginalObject);
        }

        /// <summary>
        /// Updates the document state so it knows there was changes made.
        /// </summary>
        public static void UpdateDocumentState()
        {
            var mxDocument = ArcGisUtils.ArcMapDocument;
            if (mxDocument != null) { mxDocument.ActiveView.Refresh(); }
            (mxDocument as IDocumentDirty)?.SetDirty();
        }

        /// <summary>
        /// Zooms to the expression of a feature layer.
        /// </summary>
        /// <param name="featureLayer">Feature layer.</param>
        /// <param name="expression">Expression to zoom from.</param>
        public static void ZoomByDefinitionExpression(IXtFeatureLayer featureLayer, string expression)
        {
            try
            {
                ZoomToExtent(featureLayer.GetExtentByDefinitionExpression(expression));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error while zooming on selected query");
            }
        }

        /// <summary>
        /// Zooms to the expressions of a list of feature layers.
        /// </summary>
        /// <param name="expressions">Feature layer and expression pairs.</param>
        public static void ZoomByDefinitionExpressions(IEnumerable<Tuple<IXtFeatureLayer, string>> expressions)
        {
            try
            {
                var extents = expressions
                    .Select(e => e.Item1.GetExtentByDefinitionExpression(e.Item2))
                    .Where(e => e != null && !e.IsEmpty);
                var firstExtent = extents.FirstOrDefault();
                if (firstExtent == null) { return; }
                ZoomToExtent(firstExtent.Union(extents.Skip(1)) as XtEnvelope);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error while zooming on selected queries");
            }
        }

        /// <summary>
        /// Pans to the extent of the expression of a feature layer.
        /// </summary>
        /// <param name="featureLayer">Feature layer to pan to the extent of.</param>
        /// <param name="expression">Expression of the feature layer.</param>
        public static void PanByDefinitionExpression(IXtFeatureLayer featureLayer, string expression)
        {
            try
            {
                PanToExtent(featureLayer.GetExtentByDefinitionExpression(expression));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error while panning to selected query");
            }
        }

        /// <summary>
        /// Pans to a list of feature layers.
        /// </summary>
        /// <param name="expressions">Feature layers and expressions pairs.</param>
        public static void PanByDefinitionExpressions(IEnumerable<Tuple<IXtFeatureLayer, string>> expressions)
        {
            try
            {
                var extents = expressions
                    .Select(e => e.Item1.GetExtentByDefinitionExpression(e.Item2))
                    .Where(e => e != null && !e.IsEmpty);
                var firstExtent = extents.FirstOrDefault();
                if (firstExtent == null) { return; }
                PanToExtent(firstExtent.Union(extents.Skip(1)) as XtEnvelope);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error while panning to selected queries");
            }
        }

        /// <summary>
        /// Determines if a feature layer is appropriate for definition queries.
        /// </summary>
        /// <param name="layer">The layer to examine.</param>
        /// <returns>True if appropriate, false otherwise.</returns>
        public static bool IsAppropriate(IXtLayer layer)
        {
            if (layer == null) { return false; }
            if (layer is XtGroupLayer parent)
            {
                return parent.SubLayers.Any(IsAppropriate);
            }
            if (layer is XtGeoLayer geoLayer)
            {
                return geoLayer.SubLayers.Any(IsAppropriate);
            }
            var obj = layer.OriginalObject;
            if (obj is IFeatureLayer && obj is IFeatureLayerDefinition) { return obj is ILayerExtensions; }
            return false;
        }

        /// <summary>
        /// Gets the feature count of a feature layer with an expression.
        /// </summary>
        /// <param name="featureLayer">Feature layer to get the count from.</param>
        /// <param name="expression">Expression to get the count from.</param>
        /// <returns>Feature count of expression.</returns>
        public static int GetFeatureCount(IXtFeatureLayer featureLayer, string expression)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException("FeatureLayer cannot be null");
            }
            return featureLayer.GetFeatureCountByDefinitionExpression(expression);
        }

        private static void ZoomToExtent(XtEnvelope extent)
        {
            if (extent == null || extent.IsEmpty) { return; }
            var mxDocument = ArcGisUtils.ArcMapDocument;
            if (mxDocument == null) { return; }
            var xtMap = XtAoFactory.Instance.ConstructXtMap(mxDocument.FocusMap);
            if (xtMap == null) { return; }
            xtMap.ZoomTo(extent, 1, 1);
        }

        private static void PanToExtent(XtEnvelope extent)
        {
            if (extent == null || extent.IsEmpty) { return; }
            var mxDocument = ArcGisUtils.ArcMapDocument;
            if (mxDocument == null) { return; }
            var xtMap = XtAoFactory.Instance.ConstructXtMap(mxDocument.FocusMap);
            if (xtMap == null) { return; }
            xtMap.PanTo(extent);
        }

        private static DefinitionQueryExtensionsHolder GetDefinitionQueryExtensionsHolder(XtFeatureLayer featureLayer)
        {
            if (featureLayer == null) { throw new ArgumentNullException("FeatureLayer cannot be null"); }
            if (!IsAppropriate(featureLayer)) { return null; }

            var layerEnsions = new DefinitionQueryExtensionsHolder();
            var layerExtesions = (ILayerExtensions)featureLayer.OriginalObject;
            var exts = Enumerable.Range(0, layerExtesions.ExtensionCount)
                .Select(i => layerExtesions.get_Extension(i))
                .OfType<DefinitionQueryExtensionBase>()
                .GroupBy(e => e.Version);
            var extensions = exts
                .OrderByDescending(g => g.Key)
                .FirstOrDefault();
            if (extensions == null) { return layerEnsions; }
            foreach (var extension in extensions)
            {
                for (var i = 0; i < extension.Count; i++)
                {
                    var name = extension.get_Name(i);
                    var def = extension.get_Expression(i);
                    var tags = extension.get_Tags(i);

                    layerEnsions.Add(name, def, tags);
                }
            }

            return layerEnsions;
        }

        /// <summary>
        /// Generates a name that is not in in a list of names.
        /// </summary>
        /// <param name="names">List of names.</param>
        /// <returns>A generic name.</returns>
        public static string GenerateName(IEnumerable<string> names)
        {
            return global::IxdaVan.DefinitionQueryHelper.CreateUniqueName(names, "Definition Query");
        }

        #region Tool Properties

        /// <summary>
        /// Whether or not the tags panel should be shown.
        /// </summary>
        [XtCustomizableProperty(false, IsHidden = true)]
        public bool ShowTagsPanel { get; set; }

        #endregion

        #region Suporting Classes

        /// <summary>
        /// Representation of a query for the view model.
        /// </summary>
        public sealed class Query
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Query"/> class.
            /// </summary>
            /// <param name="name">Name of query.</param>
            /// <param name="expression">Expression from the query.</param>
            /// <param name="tags">List of tags from the query.</param>
            /// <param name="isCurrent">Whether or not thhe query is the current query.</param>
            public Query(string name, string expression, IEnumerable<string> tags, bool isCurrent)
            {
                Name = name;
                Expression = expression;
                Tags = tags;
                IsCurrent = isCurrent;
            }

            /// <summary>
            /// Gets the name of the query.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Gets the expression of the query.
            /// </summary>
            public string Expression { get; }

            /// <summary>
            /// Gets the list of tags from the query.
            /// </summary>
            public IEnumerable<string> Tags { get; }

            /// <summary>
            /// Gets a value indicating whether or not the query is the current specified.
            /// </summary>
            public bool IsCurrent { get; }
        }

        #endregion
    }
}
