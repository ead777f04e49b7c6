using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using Resource = BriteTra.Resources.Resource;
using System.Text.RegularExpressions;
using SoldeVik.IxdaVan.Logging;
using MetadataEditor.Common.Dataset;
using BriteTra.DatasetAssociations;
using IxdaVan;


namespace BriteTra.UI.Dialogs
{
    /// <summary>
    /// Dialog for finding datasets used in Documents and the Documents they are 
    /// associated with
    /// </summary>
    internal partial class FindDatasetsAndDocumentsForm : CommandDialogBase, IGuiSettings
    {
        /// <summary>
        /// Output handler that groups the results by dataset name
        /// </summary>
        private partial class DocumentResultsPanel : DatasetDocumentService
        {
            /// <summary>
            /// Removes all results in the output that are grouped under the provided name
            /// </summary>
            /// <param name="name">The name of the dataset to remove from the output</param>
            protected override void RemoveListItem(IName name)
            {
                base.RemoveListItem(name);

                if (name == null)
                    return;

                string normalizedName = NameHelper.NormalizeName(name);
                // A name that cannot be normalized matches nothing, so nothing is removed.
                if (normalizedName == null)
                    return;

                List<ListViewGroup> groups = Form.layersListView.Groups.Cast<ListViewGroup>()
                    .Select(lvg => new { lvg, tag = lvg.Tag as IName })        // add the tag object to the query so we can get at it later
                    .Where(a => a.tag != null && String.Equals(normalizedName, NameHelper.NormalizeName(a.tag), StringComparison.InvariantCultureIgnoreCase))
                    .Select(a => a.lvg).ToList();

                if (groups.Count == 0)
                    return;

                // All groups are removed inside one BeginUpdate/EndUpdate pair so the list view
                // repaints only once.
                Form.layersListView.BeginUpdate();
                try
                {
                    foreach (ListViewGroup group in groups)
                    {
                        // Items are copied to a list first because each Remove takes the item out
                        // of the group's collection, and removing while enumerating that
                        // collection would throw.
                        group.Items.Cast<ListViewItem>().ToList().ForEach(lvi => lvi.Remove());

                        // remove the group from the listview
                        Form.layersListView.Groups.Remove(group);
                    }
                }
                finally
                {
                    Form.layersListView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Concrete implementation of the output handler dealing with the use of
        /// list views to provide results
        /// </summary>
        private partial class DatasetResultsView : DatasetDocumentService
        {
            #region Class Data

            private ColumnHeader nameColumn;
            private ColumnHeader typeColumn;
            private ColumnHeader pathColumn;

            #endregion

            #region Properties

            /// <summary>
            /// The number of unique datasets (irrespective of included type) found in 
            /// the selected documents
            /// </summary>
            internal override int ActionIndex
            {
                get
                {
                    // Items with a null tag or internal name are skipped. Names are normalized and
                    // compared case-insensitively, so a dataset used in three documents counts
                    // once. For example, "roads" in two documents plus "Rivers" in one gives 2.
                    return Form.layersListView.Items.Cast<ListViewItem>()
                        .Select(lvi => new { lvi, tag = lvi.Tag as DatasetEntry })     // add the tag object to the query so we can get at it later
                        .Where(a => a.tag != null && a.tag.InternalName != null)
                        .Select(a => NameHelper.NormalizeName(a.tag.InternalName))
                        .Distinct(StringComparer.InvariantCultureIgnoreCase)
                        .Count();
                }
            }

            #endregion

            #region Constructors

            internal DatasetResultsView(FindDatasetsAndDocumentsForm parent) : base(parent) { }
            #endregion

            #region IOutputHandlerBase implementation

            /// <summary>
            /// Initialize the output table
            /// </summary>
            internal override void Execute()
            {
                nameColumn = new ColumnHeader { Text = Resource.FindDatasetsAndDocumentsForm_DatasetResultColumn_Name };
                typeColumn = new ColumnHeader { Text = Resource.FindDatasetsAndDocumentsForm_DatasetResultColumn_Type };
                pathColumn = new ColumnHeader { Text = Resource.FindDatasetsAndDocumentsForm_DatasetResultColumn_Path };

                try
                {
                    // BeginUpdate is called inside the try so EndUpdate always runs, even if
                    // adding the columns throws.
                    Form.layersListView.BeginUpdate();
                    Form.layersListView.Columns.AddRange(new[] { nameColumn, typeColumn, pathColumn });
                    Form.layersListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
                finally
                {
                    Form.layersListView.EndUpdate();
                }
            }

            /// <summary>
            /// Add the output to the underlying output type
            /// </summary>
            /// <param name="rawname">The raw dataset name</param>
            /// <param name="doc">The document that the dataset reference exists in</param>
            internal override void SaveDocumentBytes(byte[] rawname, DocumentInfo doc, bool isValidSource)
            {
                DatasetEntry fr = null;

                // Only the first name decoded from the raw bytes is used. If none decode, n is
                // null and the final fallback still builds an entry from it.
                IName n = NameUtils.AsEnumerable(NameUtils.GetNames(rawname)).FirstOrDefault();

                try
                {
                    // buildup the result table
                    if (n is IDatasetName)
                        fr = DatasetEntry.Create(n as IDatasetName);
                    else if (n is IWorkspaceName)
                        fr = DatasetEntry.Create(n as IWorkspaceName);
                    else if (n is ILocatorName)
                        fr = DatasetEntry.Create(n as ILocatorName);
                    else
                        fr = DatasetEntry.Create(string.Empty, n);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);

                    fr = DatasetEntry.Create(string.Empty, n);
                }

                // Group keys are upper-cased paths, so two paths that differ only in case share
                // one group. The group header still shows the path as given by the first call for
                // that document.
                string key = doc.Path.ToUpperInvariant();

                // The Groups indexer looks up by key and returns null when no group has it, so a
                // new group is created on the first dataset of each document.
                ListViewGroup group = Form.layersListView.Groups[key];
                if (group == null)
                {
                    group = new ListViewGroup(key, doc.Path) { Tag = doc };

                    Form.layersListView.Groups.Add(group);
                }

                ListViewItem lvi = new ListViewItem(fr.Name, group) { Tag = fr };

                // References whose source is not valid are still listed, but shown greyed out.
                if (!isValidSource)
                    lvi.ForeColor = Color.Gray;

                // The sub-item order must match the Type then Path column order added in Execute.
                lvi.SubItems.AddRange(new[] { fr.Category, fr.Path });

                Form.layersListView.Items.Add(lvi);
            }

            /// <summary>
            /// Copy the full path of the selected object to the clipboard
            /// </summary>
            /// <returns>Null if no item is selected, otherwise the full path</returns>
            internal override string GetLabel()
            {
                DocumentInfo di;

                int tvrSelectedCount = Form.layersListView.SelectedItems.Count;
                // need a selection
                if (tvrSelectedCount == 1)
                {
                    ListViewItem selnode = Form.layersListView.SelectedItems[0];
                    // Items outside any group have no document, so they also yield null.
                    if (selnode.Group != null)
                    {
                        di = selnode.Group.Tag as DocumentInfo;
                        if (di != null)
                            return di.Path;
                    }
                }

                return null;
            }

            /// <summary>
            /// Add to the list of selected names in the find results output
            /// </summary>
            /// <returns>List of selected dataset names from the find results tree</returns>
            internal override IEnumerable<IName> GetSelectedNames()
            {
                // The query is deferred, so the selection is read when the caller enumerates it,
                // not when this method is called. Entries with a null internal name are still
                // returned as null.
                return Form.layersListView.SelectedItems.Cast<ListViewItem>()
                    .Select(lvi => new { lvi, tag = lvi.Tag as DatasetEntry })     // add the tag object to the query so we can get at it later
                    .Where(a => a.tag != null)
                    .Select(a => a.tag.InternalName);
            }

            /// <summary>
            /// Removes all results in the output that contain the provided dataset name
            /// </summary>
            /// <param name="datasetName">The name of the dataset that the contain in the output</param>
            protected override void RemoveListItem(string datasetName)
            {
                base.RemoveListItem(datasetName);

                ListViewGroup group = Form.layersListView.Groups.Cast<ListViewGroup>()
                    .Select(lvg => new { lvg, tag = lvg.Tag as DocumentInfo })        // add the tag object to the query so we can get at it later
                    .Where(a => a.tag != null && String.Equals(datasetName, a.lvg.Name, StringComparison.InvariantCulture))
                    .Select(a => a.lvg).FirstOrDefault();

                if (group == null)
                    return;

                Form.layersListView.BeginUpdate();
                try
                {
                    // The items are copied into a list before removal because Remove changes the
                    // group's item collection while it is being enumerated. Removing the group
                    // alone would not take its items out of the list view.
                    group.Items.Cast<ListViewItem>().ToList().ForEach(lvi => lvi.Remove());

                    // remove the group from the listview
                    Form.layersListView.Groups.Remove(group);
                }
                finally
                {
                    Form.layersListView.EndUpdate();
                }
            }

            #endregion
        }
    }
}
