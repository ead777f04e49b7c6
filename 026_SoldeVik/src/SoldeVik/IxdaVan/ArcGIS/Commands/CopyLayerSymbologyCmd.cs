/*
 * Copies the properties of the layer selected in the map document into the shared
 * LayerPropertyRegistry. Enabled and DoExecute both go through SelectedLayer, which reads the
 * selection again on every access. The command is therefore available only while a valid feature,
 * raster or raster catalog layer is selected.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;

    using SoldeVik.IxdaVan.Core;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using System;
    using System.Runtime.InteropServices;
    using Utils.Localization2;
    using Utils.UI;
    using Resources = global::BriteTra.Resources;

    [ComVisible(true), Guid("784da777-95a7-4a17-982f-8130cab4e02d"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CopyLayerSymbologyCmd")]
    public sealed class CopyLayerSymbologyCmd : SoldeVikPaidCommand
    {
        public const string _Name = "SoldeVik_CopyLayerSymbologyCmd";

        public CopyLayerSymbologyCmd()
        {
            // The name must be set before the bitmap lookup at the end of the constructor, because
            // that lookup uses it as its key.
            this._name = global::IxdaVan.StringLookup.Decrypt("Om17J!,n29$716#792'(703167\"*'+224;6290\"#3'#217.$#(225-*", 63018);
            this._caption = Resources.Resource.CopyLayerSymbologyCmd_Caption;
            this._message = Resources.Resource.CopyLayerSymbologyCmd_Message;
            this._toolTip = Resources.Resource.CopyLayerSymbologyCmd_ToolTip;
            this.VideoId = global::IxdaVan.StringLookup.Decrypt("&).'(1)*-++2??;;00<==.#,.-+)(5", 57940);
            this._bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(this._name);
        }

        public override bool Enabled
        {
            get
            {
                return SelectedLayer != null;
            }
        }

        public override string StatisticsName
        {
            get
            {
                return global::IxdaVan.StringLookup.Decrypt("", 60369);
            }
        }

        /// <summary>
        /// Returns the selected layer only when the document is an IMxDocument and the layer passes
        /// IsLayerValid(true) and is a geo-feature, raster or raster catalog layer. Every other
        /// case, including no selection, gives null.
        /// </summary>
        private ILayer SelectedLayer
        {
            get
            {
                var mxDocument = Document as IMxDocument;
                if (mxDocument != null)
                {
                    var layer = mxDocument.GetSelectedLayer();

                    if (layer != null && layer.IsLayerValid(true) &&
                        (layer is IGeoFeatureLayer || layer is IRasterLayer || layer is IRasterCatalogLayer))
                        return layer;
                }

                return null;
            }
        }

        protected override void DoExecute()
        {
            // The selection is read again here instead of trusting the earlier Enabled check,
            // since it may have changed in between. A null result makes the command do nothing.
            var layer = SelectedLayer;

            if (layer != null)
                global::IxdaVan.LayerPropertyRegistry.Instance.CopyLayerProperty(layer);
        }
    }
}
