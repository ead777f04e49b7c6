/*
 * Runs the command that computes zonal statistics of a raster band inside the polygons of a
 * feature layer and writes the result as a table or feature class. DoExecute shows an
 * ExtractRasterZonalStatisticsForm, passes its choices to an ExtractRasterZonalStatisticsExecutor
 * and receives the output as an ITable. Depending on the form's options, the output is then added
 * to the focus map by _AddDatasetToMap, opened in a table window by _OpenDataset, or both. The two
 * static helpers wrap a dataset in a new StandaloneTableClass or FeatureLayerClass for these
 * steps. Any exception from configuring or running the executor is logged and shown to the user,
 * and the command then returns normally.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.ArcMap;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Properties;
using BriteTra.Resources;
using BriteTra.UI.Dialogs;

namespace BriteTra.Commands
{
    [Guid("a666b9a5-80bf-4684-b09a-e39ebb0aac82")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BriteTra.Commands.ExtractRasterZonalStatisticsCmd")]
    [ComVisible(true)]
    public sealed class ExtractRasterZonalStatisticsCmd : SoldeVikBaseCommand
    {
        public const string _NAME = "SoldeVik_ExtractRasterZonalStatisticsCmd";

        public ExtractRasterZonalStatisticsCmd()
        {
            _name = _NAME;
            _caption = Resource.ExtractRasterZonalStatisticsCmd_Caption;
            _toolTip = Resource.ExtractRasterZonalStatisticsCmd_ToolTip;
            _message = Resource.ExtractRasterZonalStatisticsCmd_Message;
            _bitmap = Properties.Resources.raster_zonal_statistics_s;
        }

        public override bool Enabled => false;

        protected override void DoExecute()
        {
            if ((object)Application == null)
                return;

            var mxDocument = Application.Document as IMxDocument;
            if (mxDocument == null)
                return;

            IWin32Window owner = Owner;

            using (var form = new ExtractRasterZonalStatisticsForm())
            {
                // The executor is created before the dialog is shown so that the form can list the
                // parameters of its Statistics object.
                var executor = new ExtractRasterZonalStatisticsExecutor();

                form.Map = mxDocument.FocusMap;
                form.ParametersInfo = executor.Statistics.Parameters;

                // The dialog's window settings are managed under the form's own FormName.
                DialogResult dialogResult = GuiSettingsManager.ShowDialog(ExtractRasterZonalStatisticsForm.FormName, form, owner);

                if (dialogResult != DialogResult.OK)
                    return;

                try
                {
                    executor.PolygonalFeatureLayer = form.PolygonalLayer;
                    executor.RasterLayer = form.RasterLayer;
                    executor.RasterBandIndex = form.RasterBandIndex;
                    executor.UseSelectedFeatures = form.UseSelectedFeatures;
                    executor.OutputWorkspace = form.OutputWorkspace;
                    executor.OutputDatasetName = form.OutputDatasetName;
                    executor.Options = form.Options;
                    executor.ZoneIdField = form.ZoneIdField;

                    // Execute runs synchronously on the UI thread, with no progress dialog or
                    // cancel tracker.
                    ITable result = executor.Execute();

                    // This stays null unless the output is added to the map, and _OpenDataset then
                    // falls back to the raw result.
                    IAttributeTable addedTable = null;

                    if (form.AddOutputToArcMap)
                    {
                        // UpdateContents refreshes the table of contents so that the newly added
                        // layer or table appears.
                        addedTable = _AddDatasetToMap(result as IDataset, form.Map);
                        mxDocument.UpdateContents();
                    }

                    if (form.OpenOutputTable)
                    {
                        // Prefers the layer or standalone table now in the map, so the table
                        // window is tied to that map entry rather than to a detached wrapper.
                        _OpenDataset(addedTable as IDataset ?? result as IDataset);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    MessageBox.Show(owner, string.Format(Resource.ExtractRasterZonalStatisticsCmd_Operation_Failed, ex.Message), Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);                   
                }
            }
        }

        /// <summary>
        /// Shows the dataset's attributes. If the dataset is not itself an IAttributeTable, it is
        /// wrapped in a new feature layer or standalone table that is not added to the map.
        /// </summary>
        private void _OpenDataset(IDataset dataset)
        {
            if(dataset == null)
                return;

            IAttributeTable attributeTable = dataset as IAttributeTable;

            if (attributeTable == null)
            {
                switch (dataset.Type)
                {
                    case esriDatasetType.esriDTFeatureClass:
                        IFeatureLayer featureLayer = _GetFeatureLayer(dataset as IFeatureClass);
                        attributeTable = featureLayer as IAttributeTable;
                        break;
                    case esriDatasetType.esriDTTable:
                        IStandaloneTable table = _GetStandaloneTable(dataset);
                        attributeTable = table as IAttributeTable;
                        break;
                }
            }

            // Dataset types other than feature classes and tables yield no attribute table, so
            // nothing is opened.
            if(attributeTable == null)
                return;

            TableUtils.ShowTableWindow(Application, attributeTable, true);
        }

        /// <summary>
        /// Adds the output to the map and returns the map entry as an IAttributeTable. It returns
        /// null on null input, on dataset types other than feature classes and tables, or when the
        /// map cannot hold standalone tables.
        /// </summary>
        private static IAttributeTable _AddDatasetToMap(IDataset dataset, IMap map)
        {
            if (dataset == null || map == null)
                return null;

            switch (dataset.Type)
            {
                // A feature class always gets a new layer, even if the same class is already shown
                // in the map.
                case esriDatasetType.esriDTFeatureClass:
                    var featureClass = (IFeatureClass)dataset;
                    IFeatureLayer featureLayer = _GetFeatureLayer(featureClass);
                    map.AddLayer(featureLayer);
                    return featureLayer as IAttributeTable;
                case esriDatasetType.esriDTTable:

                    var tableCollection = map as IStandaloneTableCollection;

                    if (tableCollection != null)
                    {
                        var table = (ITable)dataset;

                        // Reuses an existing standalone table that wraps an equal ITable, so
                        // running the command again against the same output adds no duplicate
                        // entry.
                        for (int i = 0; i < tableCollection.StandaloneTableCount; i++)
                        {
                            if (Equals(tableCollection.get_StandaloneTable(i).Table, table))
                            {
                                return tableCollection.get_StandaloneTable(i) as IAttributeTable;
                            }
                        }

                        IStandaloneTable standaloneTable = _GetStandaloneTable(dataset);

                        tableCollection.AddStandaloneTable(standaloneTable);

                        return standaloneTable as IAttributeTable;
                    }
                    break;
            }

            return null;
        }

        #region Static methods

        /// <summary>
        /// Wraps the dataset in a new standalone table named after its BrowseName. The table is not
        /// added to any map here.
        /// </summary>
        private static IStandaloneTable _GetStandaloneTable(IDataset dataset)
        {
            IStandaloneTable standaloneTable = new StandaloneTableClass();

            standaloneTable.Table = dataset as ITable;
            standaloneTable.Name = dataset.BrowseName;

            return standaloneTable;
        }

        private static IFeatureLayer _GetFeatureLayer(IFeatureClass featureClass)
        {
            IFeatureLayer featureLayer = new FeatureLayerClass();

            featureLayer.FeatureClass = featureClass;
            // Uses the alias name unless it is null, in which case the dataset name is used. An
            // empty alias is kept as it is.
            featureLayer.Name = featureClass.AliasName ?? ((IDataset) featureClass).Name;
            featureLayer.Visible = true;

            return featureLayer;
        }

        #endregion

    }
}
