/*
 * Lets the user pick datasets, tables, feature classes, feature datasets or personal geodatabases
 * in a multi-select catalog dialog, then deletes them after a Yes/No confirmation. Each picked
 * item is first removed from the ArcMap document as a dataset or workspace, and any failure at
 * that stage is ignored. The item is then deleted through IGxObjectEdit, and the DatasetsDeleted
 * statistic goes up by one for each success. Items that fail to delete are collected by full name
 * and reported together in one warning at the end.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;

using SoldeVik.IxdaVan.Statistics;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.Utils.AL;
using System.Windows.Forms;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    #region Class Definitions

    [Guid("0fdf272a-2719-4094-b56c-868fd338abd1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DeleteDatasetCmd")]
    public sealed class DeleteDatasetCmd : SoldeVikFreeCommand
    {
        #region Constructor

        const string name = "DeleteDataset";

        public DeleteDatasetCmd()
        {
            _name = name;
            _caption = Resource.DeleteDataSetCmdCaption;
            _message = Resource.DeleteDataSetCmdMessage;
            _toolTip = Resource.DeleteDataSetCmdTooltip;
            _bitmap = ImageManager.GetBitmap(_name);
        }

        #endregion

        #region Overridden Class Methods

        public override bool Enabled
        {
            get
            {
                // Always enabled, even with no map open, unlike the tool commands below that
                // require a focus map.
                return true;
            }
        }

        protected override void DoExecute()
        {
            var dialogEvents = new GxDialogProvider()
            {
                ButtonText = Resource.DeleteDataSetCmdButton,
                Multiselect = true,
                Title = Resource.DeleteDataSetCmd
            };

            // Clearing first leaves only the five filters added here; each passes false, so none
            // is set as the default filter.
            dialogEvents.Filters.RemoveAllFilters();
            dialogEvents.Filters.AddFilter(new GxFilterDatasetsClass(), false);
            dialogEvents.Filters.AddFilter(new GxFilterTablesClass(), false);
            dialogEvents.Filters.AddFilter(new GxFilterFeatureClassesClass(), false);
            dialogEvents.Filters.AddFilter(new GxFilterFeatureDatasetsClass(), false);
            dialogEvents.Filters.AddFilter(new GxFilterPersonalGeodatabasesClass(), false);

            IEnumGxObject gxObjs;
            IGxCatalog gxCatalog;
            // A cancelled dialog returns false and ends the command with nothing deleted.
            if (!dialogEvents.ShowOpenDialog(this.Owner, out gxCatalog, out gxObjs))
                return;

            if (gxObjs == null)
                return;

            var mxDoc = this.Document as IMxDocument;

            if (MessageBox.Show(this.Owner, Resource.DeleteDataSetCmdDoYouWantToDelete,
                Resource.DeleteDatasetsConfirmation,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            StringBuilder sb = new StringBuilder();

            IGxObject innerObj;
            while ((innerObj = gxObjs.Next()) != null)
            {
                // The item is removed from the document before the delete is tried; the empty
                // catch lets the delete still run if removal throws, including when mxDoc is null.
                try
                {
                    IDataset ds = null;

                    var gxDs = innerObj as IGxDataset;
                    if (gxDs != null)
                        ds = gxDs.Dataset;
                    else
                    {
                        // A database item has no Dataset of its own, so its workspace is cast to
                        // IDataset instead.
                        var gxWs = innerObj as IGxDatabase;
                        if (gxWs != null)
                            ds = gxWs.Workspace as IDataset;
                    }

                    if (ds != null)
                        mxDoc.RemoveDataset(ds);
                }
                catch { }

                // If the item does not implement IGxObjectEdit, the cast gives null and the call
                // throws, so the item is listed as not deleted; the counter only moves after a
                // successful Delete.
                try
                {
                    (innerObj as IGxObjectEdit).Delete();

                    global::IxdaVan.StatisticsRegistry.IncrementValue(this.StatisticsName, StatisticsPropertyType.DatasetsDeleted, 1);
                }
                catch (Exception)
                {
                    sb.AppendLine(innerObj.FullName);
                }
            }

            if (sb.Length > 0)
            {
                // The explanatory header goes at position 0, above the failed names.
                sb.Insert(0, Resource.DeleteDataSetCmdCantDeleteDataSet + Environment.NewLine);
                MessageBox.Show(this.Owner, sb.ToString(), Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
    }

    #endregion

}
