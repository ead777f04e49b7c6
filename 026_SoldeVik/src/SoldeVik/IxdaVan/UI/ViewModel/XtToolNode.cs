/*
 * Builds a settings node for one tool customizer by flattening its nested property customizers
 * into a list of visible leaf nodes, shown through a collection view. Save, Cancel and
 * ResetToDefault walk those nodes. Save applies the customizer only when at least one node reports
 * a change, and wraps the apply in begin/end calls when the tool supports them. For the metadata
 * editor tool, changing the standard node reloads the choices of the template node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtToolNode : XtBaseVM
    {
        private XtToolCustomizer m_customizer;
        private XtPropertiesCollectionView m_propertiesView;

        public XtToolNode(XtToolCustomizer customizer)
        {
            m_customizer = customizer;
            var propertyNodes = GetPropertyNodes(customizer.Properties, Enumerable.Empty<string>()).ToList();
            this.Properties = new XtPropertiesCollectionView(propertyNodes, customizer.Properties);
            // GetPropertyNodes already drops hidden customizers, so this is true for an empty
            // list, for example when every customizer is hidden.
            this.AreAllPropertiesHidden = propertyNodes.All(propertyNode => propertyNode.Customizer.IsHidden);

            // Automatically re-fetch the metadata templates when the metadata standard changes.
            if (customizer.ToolType == typeof(XtMetadataEditorTool))
            {
                XtPropertyNode styleSheetNode = propertyNodes.FirstOrDefault(n => n.Customizer.PropertyName == XtMetadataEditorTool.CustomizationPropertiesNames.MetadataStandardName);
                XtPropertyNode templateNode = propertyNodes.FirstOrDefault(n => n.Customizer.PropertyName == XtMetadataEditorTool.CustomizationPropertiesNames.MetadataEditorTemplateName);

                // Both nodes must be present, which means neither was hidden; otherwise no reload
                // is wired.
                if (styleSheetNode != null && templateNode != null)
                {
                    styleSheetNode.OnValueChanged = () =>
                    {
                        templateNode.Values = new ObservableCollection<object>(XtMetadataEditorTool.GetTemplates((string)styleSheetNode.Value));
                    };
                }
            }
        }

        public static class PropertyNames
        {
            /// <summary>
            /// The name is taken from the lambda, so it follows a rename of the Customizer
            /// property.
            /// </summary>
            public readonly static string Customizer = ReflectionUtils.GetPropertyName<XtToolNode, XtToolCustomizer>(c => c.Customizer);
        }

        public bool AreAllPropertiesHidden { get; private set; }

        public XtToolCustomizer Customizer
        {
            get { return m_customizer; }
            private set { m_customizer = value; }
        }

        public string DisplayName
        {
            // Returns an empty string rather than null when no customizer is set.
            get { return Customizer != null ? Customizer.DisplayName : string.Empty; }
        }

        public ICollectionView Properties
        {
            get { return m_propertiesView; }
            private set { m_propertiesView = (XtPropertiesCollectionView)value; }
        }

        private IEnumerable<XtPropertyNode> EnumerateProperties
        {
            get
            {
                if (Properties == null) { return Enumerable.Empty<XtPropertyNode>(); }
                // Null entries from the view are skipped.
                return Properties.Cast<XtPropertyNode>().Where(n => n != null);
            }
        }

        public bool ShowGroupDescriptions
        {
            get { return Customizer.ShowGroupDescriptions; }
        }

        /// <summary>
        /// A customizer with children adds no node of its own but passes its display name down, and
        /// a hidden customizer is dropped with its whole subtree. For example, a group "Display"
        /// holding "Color" yields one node for Color whose ParentDisplayNames is ["Display"].
        /// </summary>
        private IEnumerable<XtPropertyNode> GetPropertyNodes(IEnumerable<XtPropertyCustomizer> propertyCustomizers, IEnumerable<string> parentDisplayNames)
        {
            List<XtPropertyNode> list = new List<XtPropertyNode>();
            foreach (var customizer in propertyCustomizers.Where(c => !c.IsHidden))
            {
                if (customizer.Properties.Any())
                {
                    list.AddRange(GetPropertyNodes(customizer.Properties, parentDisplayNames.Concat(new[] { customizer.DisplayName })));
                }
                else
                {
                    list.Add(new XtPropertyNode(customizer, this) { ParentDisplayNames = parentDisplayNames });
                }
            }

            return list;
        }

        public void Save()
        {
            // The non-short-circuit | makes every node's Save run, even after one has already
            // reported a change.
            bool result = EnumerateProperties.Aggregate(false, (changed, node) => changed | node.Save());
            if (!result) { return; }
            // BeginApply and EndApply bracket Apply only for tools that implement
            // IApplyTransaction; other tools get a plain Apply.
            global::IxdaVan.IApplyTransaction nimObs1854326 = m_customizer.Tool as global::IxdaVan.IApplyTransaction;
            if (nimObs1854326 != null) { nimObs1854326.BeginApply(); }
            m_customizer.Apply();
            if (nimObs1854326 != null) { nimObs1854326.EndApply(); }
        }

        public bool Match(string needle)
        {
            // This is a case-insensitive substring test: "Buffer" matches "buf", and a tool with
            // an empty display name never matches. The needle must not be null, because IndexOf
            // throws on null.
            var displayName = this.DisplayName;
            return !string.IsNullOrEmpty(displayName) &&
                (displayName.IndexOf(needle, StringComparison.InvariantCultureIgnoreCase) >= 0);
        }

        public void ResetToDefault()
        {
            foreach (XtPropertyNode propertyNode in EnumerateProperties)
            {
                propertyNode.ResetToDefault();
            }
        }

        public void Cancel()
        {
            foreach (XtPropertyNode propertyNode in EnumerateProperties)
            {
                propertyNode.Cancel();
            }
        }
    }
}
