/*
 * ArcMap command that passes the focus map, with true, to MapLayerUtils.ApplyToMap and then
 * refreshes the document's contents. It is enabled whenever MapLayerUtils.HasFeatureLayers reports
 * feature layers for the document.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// A class that will toggle all layers in the map to make them selectable.
    /// </summary>
    [ProgId ("SoldeVik.IxdaVan.ArcGIS.Commands.MakeAllLayersSelectable")]
    [Guid ("6B2A7D1D-18D2-4161-BD89-B64D59CEDAF4")]
    [ClassInterface (ClassInterfaceType.None)]
    [ComVisible (true)]
    public sealed class MakeAllLayersSelectable :
        SoldeVikPaidCommand
    {
        public const string _Name = "MakeAllLayersSelectable";

        public MakeAllLayersSelectable ()
        {
            _name    = global::IxdaVan.StringLookup.Decrypt ("", 61513);
            _caption = ArcCmdRes.MakeAllLayersSelectableCmd_Caption;
            _message = ArcCmdRes.MakeAllLayersSelectableCmd_Message;
            _toolTip = ArcCmdRes.MakeAllLayersSelectableCmd_ToolTip;
            _bitmap  = ImageManager.GetBitmap (_name);
        }

        public override bool Enabled
        {
            get { return global::IxdaVan.MapLayerUtils.HasFeatureLayers (Document as IMxDocument); }
        }

        protected override void DoExecute ()
        {
            var document = Document as IMxDocument;
            var map      = document;

            // When the document is not an IMxDocument nothing happens, not even a refresh.
            if (map != null)
            {
                global::IxdaVan.MapLayerUtils.ApplyToMap (map.FocusMap, true);

                // The refresh runs after the change so that the shown contents pick up the layers'
                // new state.
                global::IxdaVan.MapLayerUtils.RefreshContents (document);
            }
        }
    }
}
