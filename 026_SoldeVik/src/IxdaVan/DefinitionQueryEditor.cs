/*
 * Shows a drop-down list for choosing a feature layer's definition query in a property grid. The
 * list holds two fixed entries, then the layer's current unselected expression if it has one, then
 * each stored query from the layer's query holder. The click and Enter handlers share the captured
 * `whereClause` with the rest of `EditValue`, and `DropDownControl` blocks until one of them, or
 * Escape, calls `CloseDropDown`. Picking a stored query also makes it the layer's current index.
 * The null-valued entry opens the query builder, and a query accepted there is saved under a
 * unique name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.Logging;
using BriteTra.DefinitionQuery;
using BriteTra.LayerProperties;

namespace IxdaVan
{
    /// <summary>
    /// The drop-down is offered only when the edited instance is an `IFeatureLayerHolder`; for any
    /// other instance the grid shows no editor.
    /// </summary>
    class DefinitionQueryEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Set at the start of every `EditValue` call and read by the event lambdas to close the
        /// drop-down.
        /// </summary>
        IWindowsFormsEditorService edSvc;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance is IFeatureLayerHolder)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return UITypeEditorEditStyle.None;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }
            edSvc = (IWindowsFormsEditorService)(provider.GetService(typeof(IWindowsFormsEditorService)));
            if (edSvc == null)
            {
                return value;
            }
            var application = LayerPropertiesExtension.CurrentApplication;
            if (application == null)
            {
                return value;
            }
            var srcProp = context.Instance as IFeatureLayerHolder;
            if (srcProp == null)
            {
                return value;
            }
            var queryManager = new DefinitionQueryManager(application);
            var featureLayer = srcProp.FeatureLayer;
            // The `true` argument is passed to the holder lookup, and the holder is then used
            // without a null check, so later steps assume it exists.
            var queryHolder = DefinitionQueryExtensionsHolder.GetFromLayer(featureLayer, true);
            // Index 0 carries an empty-string value and index 1 a null value. The handlers treat a
            // null value as the request to open the query builder rather than as a clause.
            var list = new List<DropDownItem>
                {
                    new DropDownItem { Name = LayerPropertiesResources.ResourceText196, Value = string.Empty },
                    new DropDownItem { Name = LayerPropertiesResources.ResourceText020, Value = null }
                };
            // Each stored query keeps its position in the holder as `Index`, so choosing it can
            // restore that position with `SetCurrentIndex`.
            var values = Enumerable.Range(0, queryHolder.Count).Select(i => new DropDownItem { Name = queryHolder.get_Name(i), Value = queryHolder.get_Expression(i), Index = i }).ToArray();
            bool hasDef = false;
            // When this branch runs, the layer's current expression is inserted at index 2, ahead
            // of the stored queries, and is preselected. Its `Index` stays at -1.
            if (DefinitionQueryHelper.IsExpressionUnselected(featureLayer))
            {
                hasDef = true;
                var def = DefinitionQueryHelper.GetDefinitionExpression(featureLayer);
                list.Add(new DropDownItem { Name = def, Value = def });
            }
            list.AddRange(values);
            var listBox = new ListBox()
                {
                    SelectionMode = SelectionMode.One,
                    BorderStyle = BorderStyle.None
                };
            listBox.Items.AddRange(list.OfType<object>().ToArray());
            try
            {
                // Without an unselected expression, stored query i sits at list index i + 2; for
                // example, `CurrentIndex` 0 selects index 2. An out-of-range index makes the
                // assignment throw, and the error is logged so the list still opens.
                listBox.SelectedIndex = hasDef ? 2 : (queryHolder.CurrentIndex + 2);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("", 59690));
            }
            // If the list closes without a choice, this incoming value is returned. A non-string
            // value becomes null here.
            var whereClause = value as string;
            MouseEventHandler myHandler = (a, b) =>
                {
                    // Only a left click commits a choice; other buttons leave the list open.
                    if (b.Button != MouseButtons.Left)
                    {
                        return;
                    }
                    var item = ((ListBox)a).SelectedItem as DropDownItem;
                    if (item != null)
                    {
                        // The empty-string entry and the inserted expression take this branch with
                        // `Index` -1, which is passed to `SetCurrentIndex` as is.
                        if (item.Value != null)
                        {
                            whereClause = item.Value;
                            DefinitionQueryHelper.SetCurrentIndex(featureLayer, item.Index);
                        }
                        else if (queryManager.ShowQueryBulderDialog(featureLayer, Win32Window.From(application).Handle, ref whereClause))
                        {
                            var queryName = DefinitionQueryHelper.GetUniqueQueryName(queryHolder);
                            DefinitionQueryHelper.AddDefinitionQuery(featureLayer, queryName, whereClause, null, true);
                        }
                    }
                    edSvc.CloseDropDown();
                };
            PreviewKeyDownEventHandler prevHandler = (a, b) =>
                {
                    // Escape closes the list without changing `whereClause`, and Enter commits
                    // exactly as a left click does. Other keys fall through to the list box's
                    // normal navigation.
                    switch (b.KeyCode)
                    {
                        case Keys.Escape:
                            edSvc.CloseDropDown();
                            return;
                        case Keys.Enter:
                            var item = ((ListBox)a).SelectedItem as DropDownItem;
                            if (item != null)
                            {
                                if (item.Value != null)
                                {
                                    whereClause = item.Value;
                                    DefinitionQueryHelper.SetCurrentIndex(featureLayer, item.Index);
                                }
                                else if (queryManager.ShowQueryBulderDialog(featureLayer, Win32Window.From(application).Handle, ref whereClause))
                                {
                                    var queryName = DefinitionQueryHelper.GetUniqueQueryName(queryHolder);
                                    DefinitionQueryHelper.AddDefinitionQuery(featureLayer, queryName, whereClause, null, true);
                                }
                            }
                            edSvc.CloseDropDown();
                            return;
                    }
                };
            listBox.MouseClick += myHandler;
            listBox.PreviewKeyDown += prevHandler;
            // This call blocks until a handler closes the drop-down. After it returns, the
            // handlers are detached and the list box is disposed before the chosen clause is
            // returned.
            edSvc.DropDownControl(listBox);
            listBox.PreviewKeyDown -= prevHandler;
            listBox.MouseClick -= myHandler;
            listBox.Dispose();
            return whereClause;
        }
        
        #region Nested type: DropDownItem

        /// <summary>
        /// This is a list entry whose display text comes from `ToString`, because the list box is
        /// filled with plain objects.
        /// </summary>
        class DropDownItem
        {
            public DropDownItem()
            {
                // -1 marks entries that are not stored queries.
                Index = -1;
            }
            public string Value { get; set; }
            public string Name { get; set; }
            public int Index { get; set; }

            public override string ToString()
            {
                // Falls back to the clause itself when no name is given, as for the inserted
                // current expression, whose name and value are the same anyway.
                if (!string.IsNullOrEmpty(Name))
                {
                    return Name;
                }
                return Value;
            }
        }

        #endregion
    }
}
