/*
 * Paid command that copies the labels of the single selected layer. SelectedLayer yields a layer
 * only when the map document's selected layer is valid and is an IGeoFeatureLayer; Enabled depends
 * on it, and DoExecute reads it again and passes the layer to the shared LayerPropertyRegistry
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("fbf55ae6-a75f-46c5-a588-02cf6d4fa792")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CopyLayerLabelsCmd")]
    [ComVisible(true)]
    public sealed class CopyLayerLabelsCmd : SoldeVikPaidCommand
    {
        public const string _Name = "SoldeVik_CopyLayerLabelsCmd";

        #region Constructors

        public CopyLayerLabelsCmd()
        {
            _name = "SoldeVik_CopyLayerLabelsCmd";
            // Caption, message and tooltip come from resources, while the bitmap is looked up by
            // _name.
            _caption = BriteTra.Resources.Resource.CopyLayerLabelsCmd_Caption;
            _bitmap = ImageManager.GetBitmap(_name);
            _message = BriteTra.Resources.Resource.CopyLayerLabelsCmd_Message;
            _toolTip = BriteTra.Resources.Resource.CopyLayerLabelsCmd_ToolTip;
            VideoId = "_ziIVAgILBQ";
        }

        #endregion

        #region Base class overrides

        public override string StatisticsName
        {
            get { return "Copy Layer Labels"; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns null in every rejected case: no map document, no selected layer, a layer that
        /// fails IsLayerValid(true), or a layer that is not an IGeoFeatureLayer, such as a raster
        /// layer.
        /// </summary>
        private IGeoFeatureLayer SelectedLayer
        {
            get
            {
                var mxdoc = Document as IMxDocument;
                if (mxdoc == null) return null;

                ILayer layer = mxdoc.GetSelectedLayer();

                if ((layer == null) || !layer.IsLayerValid(true)) return null;
                if (!(layer is IGeoFeatureLayer)) return null;

                return layer as IGeoFeatureLayer;
            }
        }

        public override bool Enabled
        {
            get { return (SelectedLayer != null); }
        }

        #endregion

        #region Execution

        protected override void DoExecute()
        {
            var layer = SelectedLayer;
            // The selection is read again at execution time, and the null check guards against it
            // having changed since Enabled was last evaluated.
            if (layer != null)
                LayerPropertyRegistry.Instance.CopyStoredLayerProperty(layer);
        }

        #endregion
    }
}
