/*
 * Helps edit a feature layer's labelling through a property grid. AnnotationClassBuilder reads the
 * layer's annotation classes into an array, and BuildClasses adds one label class for each class
 * of the layer's renderer, taking names already in use into account. HasClassRenderer tells
 * whether there are renderer classes to build from. LayerHolder only carries a layer for the
 * editor named in its attribute.
 */
#region Using Directives

using System;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Interop;
using SoldeVik.IxdaVan.Logging;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

#endregion Using Directives

namespace IxdaVan
{
    internal sealed class AnnotationClassBuilder
    {
        /// <summary>
        /// The layer all members read and change; it is set once and may be null, which only
        /// HasClassRenderer checks.
        /// </summary>
        public readonly IGeoFeatureLayer FeatureLayer;

        public AnnotationClassBuilder(IGeoFeatureLayer layer)
        {
            FeatureLayer = layer;
        }

        /// <summary>
        /// Get all of the annotation classes for the layer
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IAnnotateLayerProperties> GetAnnotationProperties()
        {
            IAnnotateLayerPropertiesCollection collection =
                FeatureLayer.AnnotationProperties;

            // Queries positions 0 to Count - 1 and copies the results into an array, so callers
            // get a fixed list that later additions to the collection do not change.
            return (from position in Enumerable.Range(0, collection.Count)
                    let properties = CollectionItem(collection, position)
                    select properties).ToArray();

            // Local Function: Get the collection item at a particular position
            IAnnotateLayerProperties CollectionItem
                (IAnnotateLayerPropertiesCollection collection_, int position_)
            {
                // QueryItem also returns two other out values, which are discarded because only
                // the properties are needed.
                collection_.QueryItem
                    (position_, out IAnnotateLayerProperties properties,
                    out _, out _);
                return properties;
            }
        }

        /// <summary>
        /// Create an annotation class for each class of the layer's renderer
        /// </summary>
        public void BuildClasses(Boolean clearCollection)
        {
            IRendererClasses rendererClasses = FeatureLayer.Renderer as IRendererClasses;

            // Only a renderer with classes can supply annotation classes
            if (rendererClasses == null)
                return;

            // After clearing, the list of taken names below is empty, so every renderer class
            // keeps its own name.
            if (clearCollection)
                FeatureLayer.AnnotationProperties.Clear();

            // Names are read once, before the loop, and the list is not updated as classes are
            // added.
            List<String> classNames = GetAnnotationProperties()
                .Select(properties => properties.Class).ToList();

            for (int index = 0; index < rendererClasses.ClassCount; index++)
            {
                String className = rendererClasses.get_Class(index);
                int suffix = 1;

                // Number the class name when it is already taken
                if (classNames.Any(name => name.Equals(className, StringComparison.CurrentCultureIgnoreCase)))
                {
                    // Example: if "Roads" and "Roads" plus the looked-up text plus 1 are both
                    // taken, suffix rises to 2 and the new class gets suffix 2; matching ignores
                    // case in the current culture.
                    while (classNames.Any(name => name.Equals(
                        String.Concat(className, StringLookup.Decrypt("", 59748), suffix),
                        StringComparison.CurrentCultureIgnoreCase)))
                        suffix++;

                    className = String.Concat(className, StringLookup.Decrypt("", 59748), suffix);
                }

                try
                {
                    // The where clause from the renderer limits each label class to that renderer
                    // class's features; the expression places the layer's display field between
                    // two looked-up texts.
                    LabelEngineLayerPropertiesClass engineProperties = new LabelEngineLayerPropertiesClass()
                    {
                        Class = className,
                        WhereClause = rendererClasses.get_WhereClause(index, FeatureLayer as ITable),
                        Expression = String.Concat(StringLookup.Decrypt("", 58598), FeatureLayer.DisplayField,
                            StringLookup.Decrypt("", 61523))
                    };

                    FeatureLayer.AnnotationProperties.Add(engineProperties);
                }
                catch (Exception e)
                {
                    // A failure for one class is logged and the loop goes on with the next class.
                    Logger.Error(e, StringLookup.Decrypt("", 60025));
                }
            }
        }

        /// <summary>
        /// Whether the layer's renderer has any classes
        /// </summary>
        [Browsable(false)]
        public Boolean HasClassRenderer
        {
            get
            {
                // With no layer there is no renderer to ask, so the answer is false.
                if (FeatureLayer == null)
                    return false;

                // The renderer must provide classes
                if (FeatureLayer.Renderer is IRendererClasses)
                    return ((IRendererClasses)FeatureLayer.Renderer).ClassCount > 0;
                else
                    return false;
            }
        }

        /// <summary>
        /// An empty string leaves the grid cell for this object blank.
        /// </summary>
        public override String ToString()
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// The Editor attribute makes a property grid open SymbolLevelsDialogEditor when this value is
    /// edited.
    /// </summary>
    [Editor(typeof(SymbolLevelsDialogEditor), typeof(UITypeEditor))]
    internal sealed class LayerHolder
    {
        public readonly ILayer Layer;

        public LayerHolder(ILayer layer)
        {
            Layer = layer;
        }

        /// <summary>
        /// An empty string leaves the grid cell blank, so only the editor button is used.
        /// </summary>
        public override String ToString()
        {
            return String.Empty;
        }
    }
}
