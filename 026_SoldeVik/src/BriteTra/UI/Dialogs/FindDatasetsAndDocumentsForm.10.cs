/*
 * Supplies the nested helpers used by the dataset and document search dialog. DatasetResultsView
 * drops list rows whose entry matches a removed name, checks whether a name can be opened, and
 * shows a metadata window for a dataset as a table or a layer. Several small singleton or
 * state-holding classes provide the predicates, projections and callbacks applied to the list
 * view's items, groups and export. DataLayerEnumerator lazily reads layers from a serialized blob
 * and yields only the valid data layers, one per MoveNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using IxdaVan;
using BriteTra.DatasetAssociations;

namespace BriteTra.UI.Dialogs
{
    internal partial class FindDatasetsAndDocumentsForm : CommandDialogBase, IGuiSettings
    {
        /// <summary>
        /// None is the first member, so a field of this type that is never assigned reads as None.
        /// </summary>
        internal enum SearchingMode { None, Documents, Datasets }

        internal enum SearchOutcome { Primary, Secondary, Tertiary, Quaternary }

        private partial class DatasetResultsView : DatasetDocumentService
        {
            /// <summary>
            /// The base removal runs first; only then are the visible rows whose dataset entry
            /// matches the removed name taken out of the layers list.
            /// </summary>
            protected override void RemoveListItem(IName name)
            {
                base.RemoveListItem(name);

                if (name == null) { return; }

                // Matching compares the nqc form of both names ignoring case, so the removed name
                // and each row's name are reduced the same way before comparison.
                var filter = new NameFilter { SearchName = NameHelper.nqc(name) };

                // The matches are copied into a list before any removal, because removing items
                // while still enumerating the Items collection would invalidate that enumeration.
                var lviToRemove = Form.layersListView.Items.Cast<ListViewItem>()
                    .Select(lvi => new ItemSearchPair<ListViewItem, DatasetEntry>(lvi, lvi.Tag as DatasetEntry))
                    .Where(filter.MatchesSearchName)
                    .Select(pair => pair.aofm)
                    .ToList();

                if (!lviToRemove.Any()) { return; }

                // Updating is suspended so several removals repaint once; EndUpdate sits in
                // finally so a failed removal cannot leave the list frozen.
                Form.layersListView.BeginUpdate();

                try
                {
                    lviToRemove.ForEach(lvi => lvi.Remove());
                }
                finally
                {
                    Form.layersListView.EndUpdate();
                }
            }

            /// <summary>
            /// Returns true only when an application is set, the name is both IMetadata and
            /// IDatasetName, and Open succeeds; any exception from Open is swallowed and yields
            /// false.
            /// </summary>
            internal override bool __nfbe22f8ae0cd70535fb732d4(IName name)
            {
                if (Application != null && name is IMetadata && name is IDatasetName)
                {
                    try
                    {
                        name.Open();
                        return true;
                    }
                    catch
                    {
                        // Ignore.
                    }
                }
                return false;
            }

            /// <summary>
            /// Builds and shows a metadata view window for the name; names lacking either IMetadata
            /// or IDatasetName are ignored silently.
            /// </summary>
            internal override void OnNameRemoved(IName name)
            {
                var metadataName = name as IMetadata;
                var datasetName = name as IDatasetName;
                if (metadataName == null || datasetName == null) { return; }

                var metadataViewWindow = new MetadataViewWindowClass();
                metadataViewWindow.Application = Application;
                metadataViewWindow.DataSource = datasetName;

                // Tables are attached through a standalone table wrapper; every other dataset type
                // is attached as the first layer the layer factory creates for the name.
                if (datasetName?.Type == esriDatasetType.esriDTTable)
                {
                    var table = name.Open() as ITable;

                    // A name that opens to something other than a table raises ArgumentException
                    // instead of showing an empty window.
                    if (table == null) { throw new ArgumentException("The selected data source could not be opened as a table.", nameof(name)); }

                    var standaloneTable = new StandaloneTableClass { Table = table };

                    metadataViewWindow.StandaloneTable = standaloneTable;
                }
                else
                {
                    var layerFactoryHelper = new LayerFactoryHelperClass();
                    var layers = layerFactoryHelper.CreateLayersFromName(name);
                    var layer = layers?.AsEnumerable().FirstOrDefault();

                    // An empty or null layer list from the factory raises ArgumentException in the
                    // same way.
                    if (layer == null) { throw new ArgumentException("The selected data source could not be opened with an ESRI layer.", nameof(name)); }

                    metadataViewWindow.Layer = layer;
                }

                metadataViewWindow.Show(true);
            }

            [Serializable]
            internal sealed class DatasetSelectorCache
            {
                public static readonly DatasetSelectorCache Instance = new DatasetSelectorCache();
                public DatasetSelectorCache() { }

                internal ItemDatasetPair<ListViewItem, DatasetEntry> WrapListItem(ListViewItem lvi)
                {
                    return new ItemDatasetPair<ListViewItem, DatasetEntry>(lvi, lvi.Tag as DatasetEntry);
                }

                internal bool HasValidDocument(ItemDatasetPair<ListViewItem, DatasetEntry> a)
                {
                    return a.aofj?.InternalName != null;
                }

                /// <summary>
                /// Dereferences without checks, so it must only be called on pairs that passed
                /// HasValidDocument.
                /// </summary>
                internal string ItemDocumentPath(ItemDatasetPair<ListViewItem, DatasetEntry> a)
                {
                    return NameHelper.nqc(a.aofj.InternalName);
                }

                internal ItemDatasetPair<ListViewItem, DatasetEntry> WrapListItemForName(ListViewItem lvi)
                {
                    return new ItemDatasetPair<ListViewItem, DatasetEntry>(lvi, lvi.Tag as DatasetEntry);
                }

                internal bool HasNameValue(ItemDatasetPair<ListViewItem, DatasetEntry> a)
                {
                    return a.aofj != null;
                }

                /// <summary>
                /// Like ItemDocumentPath, this assumes HasNameValue returned true for the same
                /// pair.
                /// </summary>
                internal IName ItemName(ItemDatasetPair<ListViewItem, DatasetEntry> a)
                {
                    return a.aofj.InternalName;
                }
            }

            internal sealed class GroupPathFilter
            {
                public string PathToMatch;

                internal bool MatchesGroupPath(GroupDocumentPair<ListViewGroup, DocumentInfo> a)
                {
                    // Paths compare ordinally ignoring case, so "C:\Data" and "c:\data" match; a
                    // pair without a document never matches.
                    return a.aofl != null && string.Equals(a.aofl.Path, PathToMatch, StringComparison.OrdinalIgnoreCase);
                }
            }

            internal sealed class NameFilter
            {
                public string SearchName;

                internal bool MatchesSearchName(ItemSearchPair<ListViewItem, DatasetEntry> a)
                {
                    var tag = a.aofn;

                    // Rows with no entry or no internal name never match; otherwise the comparison
                    // uses invariant-culture case folding on the nqc forms.
                    return tag?.InternalName != null && string.Equals(SearchName, NameHelper.nqc(a.aofn.InternalName), StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }

        [Serializable]
        private sealed class ExportDelegateCache
        {
            public static readonly ExportDelegateCache Instance = new ExportDelegateCache();
            public ExportDelegateCache() { }

            internal XElement CreateColumnElement(ColumnHeader c)
            {
                return new XElement("Header", new XAttribute("Title", c.Text));
            }

            internal XElement CreateItemElement(ListViewItem lvi)
            {
                // SubItems includes the item's own text as its first element, so each Item element
                // carries one SubItem per column, the first column included.
                var xe = new XElement("Item", lvi.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(si => new XElement("SubItem", si.Text)));
                return xe;
            }

            internal string GetItemText(ListViewItem lvi)
            {
                return lvi.Text;
            }

            internal ItemNamePair<ListViewItem, IName> WrapItemWithName(ListViewItem lvi)
            {
                return new ItemNamePair<ListViewItem, IName>(lvi, lvi.Tag as IName);
            }

            internal bool HasNameTag(ItemNamePair<ListViewItem, IName> a)
            {
                return a.aofp != null;
            }

            internal IName NameTagValue(ItemNamePair<ListViewItem, IName> a)
            {
                return a.aofp;
            }
        }

        /// <summary>
        /// Carries the values that FinishSearch needs once a search ends; Owner and Timer must be
        /// set before it is called.
        /// </summary>
        private sealed class SearchCompletionHandler
        {
            public FindDatasetsAndDocumentsForm Owner;
            public SearchOutcome Scope;
            public Stopwatch Timer;
            public bool IsComplete;

            public void FinishSearch()
            {
                Owner.HideProgress();

                // Control states are refreshed only when a results-changed handler is attached,
                // since they are updated inside that branch.
                if (Owner.resultsChangedHandler != null)
                {
                    Owner.resultsChangedHandler(Owner, new ProgressEventArgs { Target = Scope, Elapsed = Timer.Elapsed });
                    Owner.UpdateControlStates();
                }

                // The outcome is reported to the user only for a search marked complete, after
                // progress is hidden and listeners have been told.
                if (IsComplete) { Owner.ShowSearchOutcome(Scope); }
            }
        }

        /// <summary>
        /// Holds one document's result so ApplyResult can hand it to the owner later, for example
        /// on the UI thread.
        /// </summary>
        private sealed class ReportState
        {
            public FindDatasetsAndDocumentsForm Owner;
            public byte[] Data;
            public DocumentInfo Document;
            public bool ShouldRetry;

            public void ApplyResult()
            {
                Owner.ReportDocumentResult(Data, Document, ShouldRetry);
            }
        }

        /// <summary>
        /// State -2 marks a fresh enumerable, 0 an enumerator not yet started, 1 one that has just
        /// yielded a layer, and -1 a finished or running one.
        /// </summary>
        private sealed class DataLayerEnumerator : IDisposable, IEnumerator, IEnumerable, IEnumerable<IDataLayer>, IEnumerator<IDataLayer>
        {
            private int State;
            private IDataLayer CurrentLayer;
            private int ThreadId;
            private byte[] BlobData;
            public byte[] InputBlob;
            private IObjectStream ObjectStream;
            private Guid LayerGuid;
            private int Index;
            private int Count;

            public DataLayerEnumerator(int state)
            {
                State = state;
                ThreadId = Environment.CurrentManagedThreadId;
            }

            void IDisposable.Dispose()
            {
            }

            /// <summary>
            /// The first call loads the blob into an object stream and reads the layer count; later
            /// calls resume just past the layer returned last.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                switch (State)
                {
                    case 0:
                        State = -1;

                        var blobStream = new MemoryBlobStreamClass();
                        ((IMemoryBlobStreamVariant)blobStream).ImportFromVariant(BlobData);
                        ObjectStream = new ObjectStreamClass { Stream = blobStream };

                        byte layerCount;
                        uint bytesRead;
                        // The count is read from the start of the stream, before any layer object,
                        // so the loop below knows how many objects to load.
                        ObjectStream.RemoteRead(out layerCount, 4u, out bytesRead);

                        LayerGuid = typeof(ILayer).GUID;
                        Index = 0;
                        Count = Convert.ToInt32(layerCount);
                        break;

                    case 1:
                        State = -1;
                        Index++;
                        break;

                    default:
                        return false;
                }

                // Every index loads one object even when it is skipped, keeping the stream
                // position in step with Index. With a count of 3 where only the second is a valid
                // data layer, the first call skips index 0 and yields index 1, and the second call
                // moves to index 2, skips it, and returns false.
                for (; Index < Count; Index++)
                {
                    var layer = ObjectStream.LoadObject(ref LayerGuid, null) as ILayer;
                    if (layer == null || !LayerChecker.IsLayerValid(layer, true)) { continue; }

                    var dataLayer = layer as IDataLayer;
                    if (dataLayer == null) { continue; }

                    CurrentLayer = dataLayer;
                    State = 1;
                    return true;
                }

                // State stays -1 here, so any later MoveNext falls to the default case and keeps
                // returning false.
                return false;
            }

            IDataLayer IEnumerator<IDataLayer>.Current
            {
                get { return CurrentLayer; }
            }

            /// <summary>
            /// The blob stream is read only forward, so restarting is not supported.
            /// </summary>
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                get { return CurrentLayer; }
            }

            IEnumerator<IDataLayer> IEnumerable<IDataLayer>.GetEnumerator()
            {
                DataLayerEnumerator enumerator;

                // The first enumeration on the creating thread reuses this instance; any other
                // call gets a new enumerator, so parallel enumerations do not share stream state.
                if (State == -2 && ThreadId == Environment.CurrentManagedThreadId)
                {
                    State = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new DataLayerEnumerator(0);
                }

                // The blob is copied from InputBlob at this point, so InputBlob must be set before
                // enumeration begins.
                enumerator.BlobData = InputBlob;
                return enumerator;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<IDataLayer>)this).GetEnumerator();
            }
        }
    }
}
