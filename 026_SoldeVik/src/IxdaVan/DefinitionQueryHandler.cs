using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using SoldeVik.IxdaVan.Logging;
using BriteTra.DefinitionQuery;
using BriteTra.Resources;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>
    /// Represents the copying of a feaure layer's definition query when pasting layer properties.
    /// </summary>
    class DefinitionQueryHandler : LayerPropertiesTool
    {
        /// <summary>
        /// The property set key for the definition query.
        /// </summary>
        public const string DefinitionQueryKey = "DEFINITION_QUERY";

        /// <summary>
        /// The property set key for the value of the definition query.
        /// </summary>
        protected const string ValueKey = "VALUE";

        /// <summary>
        /// The property set key for the stored set of named definition queries.
        /// </summary>
        protected const string ValueExKey = "VALUE_EX";

        /// <summary>
        /// The definition expression of the source layer.
        /// </summary>
        private string originalDefinition;

        /// <summary>
        /// Object passed from the original layer that stores multiple definition queries.
        /// </summary>
        private DefinitionQueryExtensionsHolder holder;

        /// <summary>
        /// The original layers' definition queries.
        /// </summary>
        private readonly Dictionary<object, string> OriginalValues = new Dictionary<object, string>();

        /// <summary>
        /// The original layers' definition queries in sequence.
        /// </summary>
        private readonly Dictionary<object, List<DefinitionQuery>> OriginalSequences = new Dictionary<object, List<DefinitionQuery>>();

        /// <summary>
        /// Constructor
        /// </summary>
        public DefinitionQueryHandler()
            : base(DefinitionQueryKey)
        {

        }

        /// <summary>
        /// Gets the property's caption.
        /// </summary>
        public override string Caption
        {
            get
            {
                return Resource.CopyLayerProperties_DefinitionQuery;
            }
        }

        /// <summary>
        /// Checks source object is a type this property copyer should act upon.
        /// </summary>
        /// <param name="o">An object to check the type of.</param>
        /// <returns>true if an acceptable type, otherwise false.</returns>
        public override bool CanRead(object o)
        {
            return o is ITableDefinition;
        }

        /// <summary>
        /// Checks destination object is a type this property copyer should act upon.
        /// </summary>
        /// <param name="o">An object to check the type of.</param>
        /// <returns>true if an acceptable type, otherwise false.</returns>
        public override bool IsLayerSupported(object o)
        {
            return o is ITableDefinition;
        }

        /// <summary>
        /// Checks the object can have its original properties restored.
        /// </summary>
        /// <param name="o">An object to check the type of.</param>
        /// <returns>true if an acceptable type, otherwise false.</returns>
        public override bool CanRestore(object o)
        {
            return !IsApplied && o is ITableDefinition;
        }

        /// <summary>
        /// Applies the stored properties to the destination layer.
        /// </summary>
        /// <param name="layer">The destination object.</param>
        /// <returns>true if properties copied successfully, otherwise false</returns>
        protected override bool CopyProperties(object layer)
        {
            IFeatureLayerDefinition layerDefinition = layer as IFeatureLayerDefinition;
            if (layerDefinition != null)
            {
                HashSet<string> usedTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var tagsString = new Func<string, string>((n) => { return AutoIncrementName(n, usedTags); });

                OriginalValues[layer] = layerDefinition.DefinitionExpression;
                OriginalSequences[layer] = new List<DefinitionQuery>();

                DefinitionQueryExtensionsHolder rHolder = DefinitionQueryExtensionsHolder.GetFromLayer(layer as IFeatureLayer, true);
                HashSet<string> otherNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                for (int i = 0; i < rHolder.Count; i++)
                {
                    otherNames.Add(rHolder.get_Name(i));

                    foreach (string tag in rHolder.get_Tags(i))
                    {
                        usedTags.Add(tag);
                    }

                    OriginalSequences[layer].Add(new DefinitionQuery(rHolder.get_Name(i), rHolder.get_Expression(i), rHolder.get_Tags(i)));
                }

                layerDefinition.DefinitionExpression = this.originalDefinition;

                int activeIndex = -1;
                int currentIndex = holder.CurrentIndex;

                for (int i = 0; i < holder.Count; i++)
                {
                    string e = holder.get_Expression(i);
                    string n = AutoIncrementName(holder.get_Name(i), otherNames);

                    otherNames.Add(n);

                    List<string> tags = holder.get_Tags(i).Select(tagsString).ToList();

                    foreach (string tag in tags)
                    {
                        usedTags.Add(tag);
                    }

                    rHolder.Add(n, e, tags);

                    if (i == currentIndex)
                    {
                        activeIndex = rHolder.Count - 1;
                    }
                }

                rHolder.SaveToLayer(layer as IFeatureLayer, true);

                if (activeIndex > -1)
                {
                    DefinitionQueryHelper.Activate(layer as IFeatureLayer, activeIndex);
                }

                return true;
            }
            else if (!(layer is IStandaloneTable))
            {
                return false;
            }
            else
            {
                ITableDefinition otherTD;
                if ((otherTD = layer as ITableDefinition) == null)
                {
                    return false;
                }

                OriginalValues[layer] = otherTD.DefinitionExpression;
                otherTD.DefinitionExpression = this.originalDefinition;

                return true;
            }
        }

        /// <summary>
        /// Restores the properties to a layer.
        /// </summary>
        /// <param name="a">The object to restore the original properties to.</param>
        protected override void RestoreLayerState(object a)
        {
            ITableDefinition td = a as ITableDefinition;
            string d = OriginalValues[a];

            td.DefinitionExpression = d;

            if (a is IFeatureLayer)
            {
                IFeatureLayer fl = a as IFeatureLayer;
                DefinitionQueryExtensionsHolder rHolder = DefinitionQueryExtensionsHolder.GetFromLayer(fl, true);
                int n = 0;

                rHolder.Clear();

                foreach (DefinitionQuery q in this.OriginalSequences[a])
                {
                    rHolder.Add(q.Name, q.Expression, q.Tags);

                    if (string.Compare(q.Expression, d) == 0)
                    {
                        DefinitionQueryHelper.Activate(fl, n);
                    }

                    n++;
                }
            }
        }

        /// <summary>
        /// Retrieves the property values from an existing layer for storing.
        /// </summary>
        /// <param name="a">The layer to read the properties from.</param>
        /// <param name="propertySet">Stores property values.</param>
        /// <returns>true if an acceptable type, otherwise false</returns>
        protected override bool WriteProperties(object a, IPropertySet propertySet)
        {

            ITableDefinition td = a as ITableDefinition;
            originalDefinition = td.DefinitionExpression;

            propertySet.SetProperty(ValueKey, originalDefinition);

            if (a is IFeatureLayerDefinition)
            {
                holder = DefinitionQueryExtensionsHolder.GetFromLayer(a as IFeatureLayer, true);
            }

            if (a is IStandaloneTable)
            {
                holder = new DefinitionQueryExtensionsHolder();
            }

            propertySet.SetProperty(ValueExKey, holder);
            return true;
        }

        /// <summary>
        /// Retrieves the property values from a property set for storing.
        /// </summary>
        /// <param name="propertySet">Stores property values.</param>
        /// <returns>true if properties retrieved successfully, otherwise false</returns>
        protected override bool ReadProperties(IPropertySet propertySet)
        {
            try
            {
                originalDefinition = (string)propertySet.GetProperty(ValueKey);
                holder = propertySet.GetProperty(ValueExKey) as DefinitionQueryExtensionsHolder;

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "GetProperties");
            }

            return false;
        }

        /// <summary>
        /// Resets the stored values.
        /// </summary>
        protected override void StoreProperties()
        {
            originalDefinition = DefaultValue<string>();
            holder = DefaultValue<DefinitionQueryExtensionsHolder>();
            OriginalSequences.Clear();
            OriginalValues.Clear();
            base.StoreProperties();
        }

        /// <summary>
        /// Increment a name to avoid name collision.
        /// </summary>
        /// <param name="n">The name to check and increment.</param>
        /// <param name="names">Collection of existing names.</param>
        /// <returns>A name not contained in <paramref name="names"/>.</returns>
        private static string AutoIncrementName(string n, HashSet<string> names)
        {
            string t;
            int i = 2;

            if (!names.Contains(n))
            {
                return n;
            }

            n += " - ";
            t = n;

            while (names.Contains(t))
            {
                t = n + i;
                i++;
            }

            return t;
        }
    }
}
