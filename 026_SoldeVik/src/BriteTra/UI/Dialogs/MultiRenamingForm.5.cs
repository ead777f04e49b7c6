/*
 * Supports the multi-renaming dialog with helpers for its refresh timer, dataset selection checks,
 * layer loading, list sorting and list item creation. A timer callback re-enables the refresh
 * timer on the form's thread, but only while there are no unsaved changes. Two predicates split
 * renamable datasets by whether they are in the datasets collection. ReadLayers rebuilds layers
 * from a serialized blob and lazily yields data layers, opening one level of composite layers.
 * ColumnSorter orders list view items, and ListItemFactory builds the groups and items that it
 * sorts.
 */
#region Usings
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.UI;
using IxdaVan;
using BriteTra.Executors;
using BriteTra.Properties;
#endregion

namespace BriteTra.UI.Dialogs
{
    internal partial class MultiRenamingForm : CommandDialogBase
    {
        #region Private Methods

        /// <summary>
        /// The Task parameter lets this serve as a continuation. The timer state is computed from
        /// hasUnsavedChanges when BeginInvoke is called, then applied on the form's thread, where a
        /// Forms timer must be changed.
        /// </summary>
        private void ResumeTimerAfter(Task task)
        {
            this.BeginInvoke(new Action<Timer, bool>((t, isEnabled) =>
            {
                t.Enabled = isEnabled;
            }), refreshTimer, !hasUnsavedChanges);
        }

        /// <summary>
        /// True only for a non-null, renamable dataset that is already in datasets.
        /// </summary>
        private bool IsSelectedAndRenamable(RenamingDataset d)
        {
            if (d != null && d.CanRename && datasets.Contains(d))
                return true;

            return false;
        }
        /// <summary>
        /// True only for a non-null, renamable dataset that is not yet in datasets.
        /// </summary>
        private bool IsUnselectedRenamable(RenamingDataset d)
        {
            if (d != null && d.CanRename && !datasets.Contains(d))
                return true;

            return false;
        }

        /// <summary>
        /// This is an iterator, so the blob is not read until the caller enumerates, and stopping
        /// enumeration early leaves the remaining layers unloaded.
        /// </summary>
        private static IEnumerable<IDataLayer> ReadLayers(byte[] blob)
        {
            ESRI.ArcGIS.esriSystem.IMemoryBlobStream memoryBlobStream = new ESRI.ArcGIS.esriSystem.MemoryBlobStreamClass();
            ((ESRI.ArcGIS.esriSystem.IMemoryBlobStreamVariant)memoryBlobStream).ImportFromVariant(blob);

            ESRI.ArcGIS.esriSystem.IObjectStream objectStream = new ESRI.ArcGIS.esriSystem.ObjectStreamClass { Stream = (ESRI.ArcGIS.esriSystem.IStream)memoryBlobStream };

            byte[] lengthBytes = new byte[4];
            uint lengthRead;

            // The stream begins with a four-byte header that is read before any layer object.
            objectStream.RemoteRead(out lengthBytes[0], (uint)lengthBytes.Length, out lengthRead);

            // The loop count is taken from the first header byte only.
            int count = Convert.ToInt32(lengthBytes[0]);
            // LoadObject takes the interface GUID by reference to say which interface each stored
            // object is loaded as.
            Guid layerGuid = typeof(ILayer).GUID;

            for (int i = 0; i < count; i++)
            {
                var layer = objectStream.LoadObject(ref layerGuid, null) as ILayer;
                // Null or invalid layers are skipped and not counted, so fewer layers than count
                // may be yielded.
                if (layer == null || !SoldeVik.Utils.AL.LayerChecker.IsLayerValid(layer, true))
                    continue;

                var directLayer = layer as IDataLayer;
                if (directLayer != null)
                {
                    yield return directLayer;
                    continue;
                }

                var compositeLayer = layer as ICompositeLayer;
                if (compositeLayer == null)
                    continue;

                // Only the composite's direct children that are data layers are yielded. A nested
                // group inside it is not opened.
                for (int j = 0; j < compositeLayer.Count; j++)
                {
                    var innerLayer = compositeLayer.get_Layer(j) as IDataLayer;
                    if (innerLayer != null)
                        yield return innerLayer;
                }
            }
        }

        #endregion


        #region ColumnSorter

        /// <summary>
        ///     An IComparer used to perform custom sorting on ListViewItem items.
        /// </summary>
        private class ColumnSorter : IComparer, IComparer<ListViewItem>
        {
            /// <summary>
            /// A column of -1 and no direction mean the list is shown in its natural dataset order.
            /// </summary>
            internal ColumnSorter()
            {
                SortColumn = -1;
                SortDirection = SortOrder.None;
            }

            int IComparer.Compare(object x, object y)
            {
                return this.Compare(x as ListViewItem, y as ListViewItem);
            }

            /// <summary>
            /// Null items sort before any item. With no sort direction, items are ordered by their
            /// dataset ID, and items whose Tag is not a RenamingDataset come first.
            /// </summary>
            public int Compare(ListViewItem x, ListViewItem y)
            {
                if (x == null)
                {
                    if (y == null)
                        return 0;
                    return -1;
                }
                if (y == null)
                    return 1;
                if (this.SortDirection == SortOrder.None)
                {
                    var d1 = x.Tag as RenamingDataset;
                    var d2 = y.Tag as RenamingDataset;
                    if (d1 == null)
                    {
                        if (d2 == null)
                            return 0;
                    }

                    if (d1 == null)
                        return -1;

                    if (d2 == null)
                        return 1;

                    return d1.ID.CompareTo(d2.ID);
                }
                // Subitems are compared as culture-aware text. SortColumn must be a valid subitem
                // index whenever a direction is set, and descending order simply negates the
                // result.
                int num = StringComparer.CurrentCulture.Compare(x.SubItems[this.SortColumn].Text, y.SubItems[this.SortColumn].Text);
                return this.SortDirection == SortOrder.Ascending ? num : -num;
            }

            internal int SortColumn { get; set; }

            internal SortOrder SortDirection { get; set; }
        }
        #endregion
        #region ListItemFactory

        /// <summary>
        /// Represents a <c>System.Windows.Forms.ListViewItem</c> factory to unify the process of creating items in the list view.
        /// </summary>
        internal class ListItemFactory
        {
            //This prevents a group with a null content from being built. 
            internal static ListViewGroup CreateGroup(DatasetGroup g)
            {
                if (g == null)
                {
                    throw new ArgumentNullException(Resources.ExceptionGroupContentIsNull);
                }
                else
                {
                    return new ListViewGroup(g.Id, g.Header) { Tag = g };
                }
            }

            /// <summary>
            /// Column order is new name, current name, category, then group display name, which is
            /// empty when there is no group. SortColumn indexes these columns, so 2 sorts by
            /// category. The item key is the dataset UID.
            /// </summary>
            internal static ListViewItem CreateItem(RenamingDataset result)
            {
                var re = result;
                if (re == null)
                    throw new ArgumentNullException(Resources.ExceptionResultIsNull);

                var item = new ListViewItem(re.Name.NewName)
                {
                    Name = re.UID,
                    Tag = re,
                    Checked = re.IsChecked
                };
                item.SubItems.AddRange(new[]
                                       {
                                           re.Name.CurrentName, re.Category,
                                           re.Group != null ? re.Group.DisplayName : string.Empty
                                       });
                return item;
            }
        }
        #endregion
    }
}
