/*
 * Builds and tracks the choice list of definition queries for one feature layer shown as a
 * document-info node. FillDomainValues fills Value.DomainValues with an empty entry, a command
 * entry, possibly the layer's current expression, and the layer's stored named queries, then
 * records how many entries that produced. AddtDefinitionQuery, run by DefinitionQueryCommand,
 * opens a query builder, names the result uniquely, appends it after the filled entries and
 * selects it. GetNewQueries returns only the entries added past the recorded count. _isSuspend
 * makes the handler return early while the node is setting PropertyValue itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;
using ESRI.ArcGIS.Carto;
using BriteTra.Common;
using BriteTra.DefinitionQuery;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.Utils;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    [Serializable]
    public class DefinitionQueryNode : DocumentInfoNode
    {
        private bool _isSuspend;
        private ICommand _definitionQueryCommand;
        /// <summary>
        /// Count of DomainValues entries right after the last FillDomainValues; entries at or past
        /// this index were added by the dialog, and zero means no fill has completed.
        /// </summary>
        private int _countAfterFillDomainValues;
        /// <summary>
        /// Set once the layer has been looked up from the root node, so that lookup is only retried
        /// while it keeps failing.
        /// </summary>
        private bool _isLayerUpdated;
        private MainDocumentNode _rootDocumentNode;
        public DefinitionQueryNode() { }

        public DefinitionQueryNode(PropertyChangedEventHandler propertyChanged = null)
            : base(propertyChanged) { }

        public DefinitionQueryNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged) { }

        public DefinitionQueryNode(DocumentProperty docProp, LayerT layer, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged) { Layer = (IFeatureLayer)layer.Layer; }

        [XmlIgnore]
        public ICommand DefinitionQueryCommand
        {
            // Created on first access, so every later access returns the same command instance.
            get { return _definitionQueryCommand ?? (_definitionQueryCommand = new RelayCommand(AddtDefinitionQuery)); }
        }

        [XmlIgnore]
        public IFeatureLayer Layer { get; set; }

        public MainDocumentNode RootDocumentNode
        {
			// Only a non-null result is cached; if the root is not a MainDocumentNode the lookup
			// runs again on each access.
			get { return _rootDocumentNode ?? (_rootDocumentNode = GetRootNode() as MainDocumentNode); }
		}

        private void AddtDefinitionQuery(object param)
        {
            DefinitionQueryCommandItem commandItem = param as DefinitionQueryCommandItem;
            if (commandItem == null) return;

			// Ignores calls made while this node is changing PropertyValue itself.
			if (_isSuspend) return;

            // Replaces Layer with the one the root node maps to this node; if that lookup fails,
            // the existing Layer is kept.
            if (!_isLayerUpdated)
            {
                var rootNode = RootDocumentNode;
                IFeatureLayer layer = rootNode?.GetLayerForNode(this) as IFeatureLayer;
                if (layer != null)
                {
                    Layer = layer;
                    _isLayerUpdated = true;
                }
            }

            bool isFeatureLayer = false;
			try
			{
                // Any exception from the type or validity check is treated as an invalid layer.
                isFeatureLayer = Layer is IFeatureLayerDefinition && Localization2.LayerChecker.IsLayerValid(Layer, true);
			}
			catch { /*IGNORE*/}

			if (!isFeatureLayer)
			{
				OnRequestShowMessage(string.Format(Resources.LocalizedText3412, Layer.Name), XtSingleton<XtMxdInfoTool>.Instance.DisplayName, null, null);
				_isSuspend = true;
				// Setting null first means the following assignment of Empty differs from the
				// current value, moving the selection back to the empty entry.
				Value.PropertyValue = null;
				Value.PropertyValue = DefinitionQueryItem.Empty;
				_isSuspend = false;
				return;
			}

			var l = Layer;
			var qb = new XtQueryBuilderProvider();
			if (qb.ShowQueryDialog(IntPtr.Zero, l, string.Empty))
			{
				string expr = qb.Expression?.Trim();
				List<string> queryNames = new List<string>();
				if (global::IxdaVan.DefinitionQueryHelper.SupportsDefinitionQuery(l))
				{
					var exts = DefinitionQueryExtensionsHolder.GetFromLayer(l, RootDocumentNode?.IsCurrentArcMapDocument == true);
					if (exts != null)
						queryNames.AddRange(Enumerable.Range(0, exts.Count).Select(x => exts.get_Name(x)));
				}

				// Names of queries added since the last fill are included, so two queries created
				// in one session get distinct names; e.g. with 4 filled entries and 2 added,
				// Skip(4) yields those 2.
				if (Value.DomainValues is { } domainValues && _countAfterFillDomainValues > 0)
					queryNames.AddRange(domainValues.Skip(_countAfterFillDomainValues).Select(x => x.Value).OfType<DefinitionQueryItem>().Select(x => x.Name));
				string name = global::IxdaVan.DefinitionQueryHelper.CreateUniqueName(queryNames, "");
				var item = new DefinitionQueryItem(name, expr);
				_isSuspend = true;
				// The expression becomes the display key when the generated name is blank.
				Value.DomainValues.Add(new KeyValuePair<string, object>(string.IsNullOrWhiteSpace(name) ? expr : name, item));
				Value.PropertyValue = item;
				_isSuspend = false;
				return;
			}

			// Dialog cancelled: the selection returns to the empty entry.
			_isSuspend = true;
			Value.PropertyValue = null;
			Value.PropertyValue = DefinitionQueryItem.Empty;
			_isSuspend = false;
		}

        public IReadOnlyCollection<KeyValuePair<string, object>> GetNewQueries()
        {
            int counter = 0;
            var res = new List<KeyValuePair<string, object>>();
            // Example: 5 entries after the fill and 7 now gives count 2, copying the entries at
            // indexes 5 and 6.
            if (Value.DomainValues is { } domainValues && _countAfterFillDomainValues > 0 && domainValues.Count > _countAfterFillDomainValues)
            {
                int count = domainValues.Count - _countAfterFillDomainValues;
                res.Capacity = count;
                while (counter < count)
                {
                    res.Add(new KeyValuePair<string, object>(domainValues[_countAfterFillDomainValues + counter].Key, domainValues[_countAfterFillDomainValues + counter].Value));
                    counter++;
                }
            }
            return new ReadOnlyCollection<KeyValuePair<string, object>>(res);
        }

        public void FillDomainValues()
        {
            // Zeroed first so GetNewQueries reports nothing until this rebuild finishes.
            _countAfterFillDomainValues = 0;
            if (Value.DomainValues == null) Value.DomainValues = new ObservableCollection<KeyValuePair<string, object>>();
			else Value.DomainValues.Clear();
            // Index 0 is always the empty entry and index 1 the command entry that opens the query
            // builder.
            Value.DomainValues.Add(new KeyValuePair<string, object>(Resources.ResourceText62, DefinitionQueryItem.Empty));
            var noQueryItem = new DefinitionQueryCommandItem();
            Value.DomainValues.Add(new KeyValuePair<string, object>(noQueryItem.Name, noQueryItem));

            if (Layer is { } layer)
            {
                // The layer's current expression is listed with the expression used as both name
                // and key.
                if (global::IxdaVan.DefinitionQueryHelper.IsExpressionUnselected(layer))
                {
                    var defExpr = global::IxdaVan.DefinitionQueryHelper.GetDefinitionExpression(layer);
                    Value.DomainValues.Add(new KeyValuePair<string, object>(defExpr, new DefinitionQueryItem(defExpr, defExpr)));
                }
                if (global::IxdaVan.DefinitionQueryHelper.SupportsDefinitionQuery(layer))
                {
                    var exts =  DefinitionQueryExtensionsHolder.GetFromLayer(layer, RootDocumentNode?.IsCurrentArcMapDocument == true);
                    if (exts != null)
                        for (int i = 0; i < exts.Count; i++)
                        {
                            string name = exts.get_Name(i);
                            string expr = exts.get_Expression(i)?.Trim();
                            var item = new DefinitionQueryItem(name, expr);
                            Value.DomainValues.Add(new KeyValuePair<string, object>(name, item));
                        }
                }
            }
            // Everything appended after this point counts as a new query for GetNewQueries and
            // AddtDefinitionQuery.
            _countAfterFillDomainValues = Value.DomainValues.Count;
        }
    }
}
