/*
 * Deletes datasets, workspaces and locators picked in the search dialog, and lists the map
 * documents that refer to them. TryDelete picks a deletion route by the kind of name; on success
 * it calls RemoveListItem so the result lists drop the entry, and on failure it logs and rethrows.
 * The document panel adds six columns in Execute, then SaveDocumentBytes adds one row per
 * document, grouped by dataset path. Each group's Tag carries the IName and each row's Tag carries
 * the DocumentInfo; ActionIndex and GetSelectedNames read that shared state back. GetLabel returns
 * null until Execute has created the name column.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SoldeVik;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.DatasetAssociations;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
    internal partial class FindDatasetsAndDocumentsForm : CommandDialogBase, SoldeVik.Utils.UI.IGuiSettings
    {
        #region helper classes
        private abstract partial class DatasetDocumentService
        {
            /// <summary>
            /// Returns true only when the name was deleted and its row removed. Returns false for
            /// unhandled name kinds, or when the opened object is not an IDataset or reports it
            /// cannot be deleted. Any failed deletion is logged and rethrown.
            /// </summary>
            internal bool TryDelete(IName n)
            {
                if (n is IDatasetName || n is IWorkspaceName)
                {
                    IDataset dataset = null;
                    // first, attempt to delete it through the names interface
                    try
                    {
                        // If Open throws, dataset is still null, so the catch block skips the
                        // workspace fallback and rethrows.
                        dataset = n.Open() as IDataset;
                        if (dataset != null)
                        {
                            // When CanDelete is false, control reaches the return false below
                            // without raising an exception.
                            if (dataset.CanDelete())
                            {
                                dataset.Delete();
                                RemoveListItem(n);
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Delete through Name interface failed for {0}", dataset != null ? dataset.Name : string.Empty);

                        // The fallback needs an opened dataset that is not itself a workspace,
                        // because it deletes through the workspace that owns the dataset.
                        if (dataset != null)
                        {
                            // see if it's one of the odd cases where we can get the Workspace for this name
                            if (dataset is IWorkspace == false)
                            {
                                try
                                {
                                    var fwm = dataset.Workspace as IFeatureWorkspaceManage;
                                    if (fwm != null)
                                    {
                                        // If the workspace manager also refuses, control falls
                                        // through to the outer throw, which rethrows the first
                                        // exception.
                                        if (fwm.CanDelete(n))
                                        {
                                            fwm.DeleteByName(n as IDatasetName);
                                            RemoveListItem(n);
                                            return true;
                                        }
                                    }
                                }
                                catch (Exception ex2)
                                {
                                    Logger.Error(ex2, "Delete through Workspace interface failed for {0}", dataset.Name);
                                    // The fallback's own error replaces the first one; the first
                                    // error is only logged.
                                    throw;
                                }
                            }
                        }
                        // A bare throw keeps the original exception and its stack trace.
                        throw;
                    }
                    return false;
                }
                if (n is ILocatorName)
                {
                    var ln = n as ILocatorName;
                    try
                    {
                        var wsName = ln.LocatorWorkspaceName;
                        // Locators are not deleted through IDataset; they are removed by name
                        // through the locator workspace opened from their workspace name.
                        var lw = ((IName)wsName).Open() as ILocatorWorkspace;
                        lw.DeleteLocator(ln.Name);
                        RemoveListItem(n);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Delete of Locator {0} failed", ln.Name);
                        throw;
                    }
                }
                // Any other name kind is left alone.
                return false;
            }

            /// <summary>
            /// Finds the dataset row by the key NameHelper.nqc gives for the name. The ListView
            /// string indexer returns null when no item has that key, so a row that is already gone
            /// is ignored. A null name, an empty list or a null key does nothing.
            /// </summary>
            protected virtual void RemoveListItem(IName n)
            {
                string group = null;
                IName nn = n;
                if (nn != null)
                {
                    if (Form.datasetsListView.Items.Count > 0)
                    {
                        group = NameHelper.nqc(nn);
                        if (group != null)
                        {
                            var lvi = Form.datasetsListView.Items[group];
                            if (lvi != null)
                            {
                                lvi.Remove();
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Base answer is false; derived panels override it to claim the names they handle.
            /// </summary>
            virtual internal bool CanHandleName(ESRI.ArcGIS.esriSystem.IName name)
            {
                return false;
            }
            /// <summary>
            /// Empty hook that derived panels may override.
            /// </summary>
            virtual internal void OnNameRemoved(ESRI.ArcGIS.esriSystem.IName name)
            {
                return;
            }
        }
        private partial class DocumentResultsPanel : DatasetDocumentService
        {
            private System.Windows.Forms.ColumnHeader nameColumn;
            private System.Windows.Forms.ColumnHeader typeColumn;
            private System.Windows.Forms.ColumnHeader createdColumn;
            private System.Windows.Forms.ColumnHeader accessedColumn;
            private System.Windows.Forms.ColumnHeader modifiedColumn;
            private System.Windows.Forms.ColumnHeader sizeColumn;
            internal DocumentResultsPanel(FindDatasetsAndDocumentsForm form) : base(form)
            {
            }

            internal override int ActionIndex
            {
                get
                {
                    var disDocs = from lvi in Form.layersListView.Items.Cast<ListViewItem>() select new { lvi, info = lvi.Tag as DocumentInfo } into disDoc where disDoc.info != null select disDoc.info.Path;
                    // Counts distinct document paths, ignoring case. For example, rows for
                    // C:\a.mxd, c:\A.MXD and C:\b.lyr give 2. Rows whose Tag is not a DocumentInfo
                    // are skipped.
                    return disDocs.Distinct(StringComparer.OrdinalIgnoreCase).Count();
                }
            }

            internal override void Execute()
            {
                // The order of these six headers must match the order of sub-items that
                // SaveDocumentBytes adds.
                nameColumn = new System.Windows.Forms.ColumnHeader()
                {
                    Text = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_FileName
                };
                typeColumn = new System.Windows.Forms.ColumnHeader()
                {
                    Text = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_Type
                };
                createdColumn = new System.Windows.Forms.ColumnHeader()
                {
                    Text = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_DateCreated
                };
                accessedColumn = new System.Windows.Forms.ColumnHeader()
                {
                    Text = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_DateAccessed
                };
                modifiedColumn = new System.Windows.Forms.ColumnHeader()
                {
                    Text = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_DateModified
                };
                sizeColumn = new System.Windows.Forms.ColumnHeader()
                {
                    Text = Resource.FindDatasetsAndDocumentsForm_DocResultColumn_Size
                };
                // EndUpdate sits in finally so the list view resumes painting even if adding or
                // resizing the columns throws.
                try
                {
                    this.Form.layersListView.BeginUpdate();
                    this.Form.layersListView.Columns.AddRange(new ColumnHeader[] { nameColumn, typeColumn, createdColumn, accessedColumn, modifiedColumn, sizeColumn });
                    this.Form.layersListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
                finally
                {
                    this.Form.layersListView.EndUpdate();
                }
            }

            /// <summary>
            /// Displays the found map documents.
            /// </summary>
            /// <param name="namePtrBytes">The SafeArray name pointers.</param>
            /// <param name="doc">The document information.</param>
            /// <param name="fileExists">if set to <c>false</c> the item is shown greyed out.</param>
            internal override void SaveDocumentBytes(byte[] namePtrBytes, BriteTra.DatasetAssociations.DocumentInfo doc, bool fileExists)
            {
                // Takes only the first name decoded from the bytes; n is null when none decode,
                // and that case falls to the else branch.
                IName n = SoldeVik.Utils.AL.NameUtils.AsEnumerable(SoldeVik.Utils.AL.NameUtils.GetNames(namePtrBytes)).FirstOrDefault();
                var str = string.Empty;
                try
                {
                    if (n is IDatasetName)
                    {
                        str = DatasetEntry.BuildDatasetNamePath(n as IDatasetName);
                    }
                    else if (n is IWorkspaceName)
                    {
                        str = DatasetEntry.BuildWorkspacePath(n as IWorkspaceName);
                    }
                    else if (n is ILocatorName)
                    {
                        str = DatasetEntry.BuildLocatorPath(n as ILocatorName);
                    }
                    else
                        str = string.Empty;
                }
                catch (Exception ex)
                {
                    // A failing path builder is logged and the row is still added, under the group
                    // for its fallback text.
                    Logger.Error(ex);
                    str = string.Empty;
                }

                // The upper-cased path is the group key, so paths that differ only in case share a
                // group. For example, C:\Data\Roads and c:\data\roads both map to C:\DATA\ROADS,
                // and the header keeps the casing of the first path.
                var w = str.ToUpperInvariant();
                ListViewGroup group = this.Form.layersListView.Groups[w];
                if (group == null)
                {
                    var n2 = n;
                    // Only the first document added to a group supplies its name; GetSelectedNames
                    // later reads it back from this Tag.
                    group = new ListViewGroup(w, str) { Tag = n2 };
                    Form.layersListView.Groups.Add(group);
                }

                // The row text is the document path, which fills the name column; the DocumentInfo
                // Tag is what ActionIndex reads.
                var item = new System.Windows.Forms.ListViewItem(doc.Path, group) { Tag = doc };

                if (!fileExists)
                        item.ForeColor = Color.Gray;

                // Document types not listed below get an empty type cell.
                var type = default(string);
                switch (doc.DocumentType)
                {
                    case DocumentType.ArcMapDocument:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_ArcMapDocument;
                        break;
                    case DocumentType.ArcMapTemplate:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_ArcMapTemplate;
                        break;
                    case DocumentType.PublishedMap:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_PublishedMapFile;
                        break;
                    case DocumentType.Layer:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_LyrFile;
                        break;
                    case DocumentType.ArcGlobeDocument:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_ArcGlobeDocument;
                        break;
                    case DocumentType.ArcSceneDocument:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_ArcSceneDocument;
                        break;
                    case DocumentType.ArcSceneTemplate:
                        type = Resource.FindDatasetsAndDocumentsForm_DocType_ArcSceneTemplate;
                        break;
                    default:
                        type = String.Empty;
                        break;
                }

                var filesize = doc.Size;
                
                var formattedFileSize = string.Empty;
                // A null size leaves the size cell empty.
                if (filesize != null)
                {
                    //Use WinApi to get storage unit of filesize
                    var sb = new System.Text.StringBuilder(50);
                    // The shell call writes a readable size into the 50-character buffer, for
                    // example 1536 bytes becomes 1.50 KB. A zero return means it failed, and the
                    // cell stays empty.
                    if (SoldeVik.Utils.NativeMethods.StrFormatByteSize(filesize.Value, sb, sb.Capacity) != IntPtr.Zero)
                    {
                        formattedFileSize = sb.ToString();
                    }
                }

                // These cells follow the name column in Execute's order: type, three dates and
                // size. The dates use DateTime.ToString, so they follow the current culture.
                item.SubItems.AddRange(new string[] { type, doc.DateCreated.ToString(), doc.DateAccessed.ToString(), doc.DateModified.ToString(), formattedFileSize });
                this.Form.layersListView.Items.Add(item);
            }

            /// <summary>
            /// Returns the trimmed text of the name column only when exactly one row is selected
            /// and Execute has run; otherwise it returns null.
            /// </summary>
            internal override string GetLabel()
            {
                ListViewItem.ListViewSubItem subitem = null;
                if (nameColumn != null && Form.layersListView.SelectedItems.Count == 1)
                {
                    // The column index picks the sub-item; index 0 is the row's own text.
                    subitem = Form.layersListView.SelectedItems[0].SubItems[nameColumn.Index];
                }

                if (subitem != null)
                {
                    return subitem.Text.Trim();
                }
                return null;
            }
            internal override System.Collections.Generic.IEnumerable<ESRI.ArcGIS.esriSystem.IName> GetSelectedNames()
            {
                // Selected rows are reduced to their distinct groups, so several documents of one
                // dataset yield one name. The query is deferred and reads the selection when it is
                // enumerated.
                return from lvg in (from lvi in this.Form.layersListView.SelectedItems.Cast<ListViewItem>() select lvi.Group).Distinct() select lvg.Tag as IName;
            }

            /// <summary>
            /// Passes the text to the base handling first, then removes every document row whose
            /// path contains the text, ignoring case under the current culture.
            /// </summary>
            protected override void RemoveListItem(string text)
            {
                {
                    var searchText = text;
                    base.RemoveListItem(searchText);
                    // This is a substring match, so "roads" removes both C:\Maps\Roads.mxd and
                    // C:\Maps\roads_old.lyr.
                    var rg = from lvi in this.Form.layersListView.Items.Cast<ListViewItem>() where lvi.Text.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1 select lvi;

                    // The matches are copied to a list before removal, because removing items
                    // while enumerating the live collection would change it mid-loop.
                    var itemsToRemove = rg.ToList();
                    if (itemsToRemove.Count > 0)
                    {
                        this.Form.layersListView.BeginUpdate();
                        try
                        {
                            itemsToRemove.ForEach(lvi => lvi.Remove());
                        }
                        finally
                        {
                            this.Form.layersListView.EndUpdate();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
