/*
 * Reports the pending data source changes of a table-of-contents element and flattens them for
 * callers. For a plain layer, Changes yields at most one DataSourceChange, comparing the original
 * and current source paths; for a group layer it yields one TocElementChange per child that has
 * changes of its own. DataSourceMappings and DataSourceReplacements both walk Changes, taking leaf
 * changes directly and recursing into child elements for group entries, so nested groups become
 * flat sequences. ReplaceChildren rebuilds the child collection and then re-subscribes to child
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.Schematic;
using IxdaVan;
using IxdaVan.Security.Core;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.MetadataManager;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Controls.Progress;
using SoldeVik.IxdaVan.UI.CustomControls;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Utilities;
using System.Windows.Forms;
using DataConnectionSetting = IxdaVan.Security.Core.DataConnectionSetting;
using Scale = SoldeVik.IxdaVan.UI.CustomControls.Scale;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
    {
        public IEnumerable<IXtChangeDatasourcesChange> Changes
        {
            get
            {
                if (!IsGroupLayer)
                {
                    var ds = ChangesHistory.OriginalDataSource;
                    var ds2 = DataSource;
                    // Sources are compared only by FullPath, so a leaf whose current path equals
                    // its original path yields nothing and drops out of every derived sequence.
                    if (ds.FullPath == ds2.FullPath)
                    {
                        yield break;
                    }

                    yield return new DataSourceChange(ds, ds2, _changeDatasourceByType);
                }
                else
                {
                    // Calling c.Changes.Any() evaluates each child's own Changes, which recurses
                    // through nested groups; a group with no changed descendant therefore yields
                    // nothing.
                    foreach (var item in SourceChildren.Where(c => c.Changes.Any()))
                    {
                        yield return new TocElementChange(item);
                    }
                }
            }
        }

        public IEnumerable<XtDataSourceMapping> DataSourceMappings
        {
            get
            {
                foreach (var change in Changes)
                {
                    var dsChange = change as DataSourceChange;
                    if (dsChange == null)
                    {
                        var tocChange = change as TocElementChange;
                        if (tocChange != null)
                        {
                            foreach (var mapping in tocChange.TocElement.DataSourceMappings)
                            {
                                yield return mapping;
                            }
                        }
                    }
                    else
                    {
                        // Each leaf change becomes a mapping with an empty inner list; changes
                        // from child groups are added to the same flat sequence, not nested.
                        yield return new XtDataSourceMapping(dsChange.OldDataSource, dsChange.NewDataSource, Enumerable.Empty<XtDataSourceMapping>());
                    }
                }
            }
        }

        public IEnumerable<Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>> DataSourceReplacements
        {
            get
            {
                foreach (var change in Changes)
                {
                    var dsChange = change as DataSourceChange;
                    if (dsChange == null)
                    {
                        var tocChange = change as TocElementChange;
                        if (tocChange != null)
                        {
                            // Child replacements come from the child's own property, so each tuple
                            // carries the TocItem of the leaf that changed, not this group's.
                            foreach (var replacement in tocChange.TocElement.DataSourceReplacements)
                            {
                                yield return replacement;
                            }
                        }
                    }
                    else
                    {
                        // A leaf pairs its own TocItem with the new source and the way the change
                        // was made.
                        yield return Tuple.Create(TocItem, dsChange.NewDataSource, dsChange.ChangeDatasourceBy);
                    }
                }
            }
        }

        private static void ReplaceChildren(XtCdTocElement tocElement, IEnumerable<XtCdTocElement> children)
        {
            // Clear old
            var col = tocElement.Children.SourceCollection as ObservableCollection<XtCdTocElement>;
            // Clear and each Add raise separate collection-change notifications; the subscription
            // to child events is made only after every new child has been added.
            col.Clear();

            // Add new
            foreach (var child in children)
            {
                col.Add(child);
            }

            // Subscribe
            tocElement.SubscribeOnChildrenEvents();
        }
    }
}
