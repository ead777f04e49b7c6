/*
 * ArcMap command that makes the feature layers selected in the document selectable. It reads those
 * layers through SelectedLayers and asks MapLayerUtils for the current selection state. Unless
 * that state is already true, it first passes maps that lack the chosen layers to ApplyToMaps with
 * false. With no selected layers and a state of false it warns the user; the contents are
 * refreshed in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// A class that will toggle a feature layer in the map to make it selectable.
    /// </summary>
    [Guid ("9B2BF0CD-2853-47DA-B78E-40ECA2F7EE4A")]
    [ClassInterface (ClassInterfaceType.None)]
    [ProgId ("SoldeVik.IxdaVan.ArcGIS.Commands.MakeLayerSelectableCmd")]
    [ComVisible (true)]
    public sealed class MakeLayerSelectableCmd :
        SoldeVikPaidCommand
    {
        public const string _Name = "MakeLayerSelectable";

        public MakeLayerSelectableCmd ()
        {
            _name    = global::IxdaVan.StringLookup.Decrypt ("", 61038);
            _caption = ArcCmdRes.MakeLayerSelectableCmd_Caption;
            _message = ArcCmdRes.MakeLayerSelectableCmd_Message;
            _toolTip = ArcCmdRes.MakeLayerSelectableCmd_ToolTip;
            _bitmap  = ImageManager.GetBitmap (_name);
        }

        /// <summary>
        /// The selection is fetched anew on each read of this property. A document that is not an
        /// IMxDocument yields an empty sequence instead of null.
        /// </summary>
        private IEnumerable <IFeatureLayer> SelectedLayers
        {
            get
            {
                var map = Document as IMxDocument;

                if (map == null)
                    return Enumerable.Empty <IFeatureLayer>();

                return Localization2.MxDocumentExtensions.GetSelectedObjects <IFeatureLayer>(map);
            }
        }

        public override bool Enabled
        {
            get
            {
                // The command is enabled if either this property or
                // MapLayerUtils.GetSelectedLayers finds any selected layer.
                return SelectedLayers.Any() || global::IxdaVan.MapLayerUtils.GetSelectedLayers (Document as IMxDocument).Any();
            }
        }

        protected override void DoExecute ()
        {
            // The three values of this nullable choose different paths. For example, with no
            // selected layers, null only refreshes, while false shows the warning.
            bool? selectedStateToSet = global::IxdaVan.MapLayerUtils.GetFeatureSelectionState (Document as IMxDocument);

            var layersToSetSelectable = SelectedLayers;

            if (layersToSetSelectable.Any())
            {
                // This step is skipped when the state is true; for null or false, maps without the
                // chosen layers are set to false before those layers are made selectable.
                if (selectedStateToSet != true)
                    global::IxdaVan.MapLayerUtils.ApplyToMaps (global::IxdaVan.MapLayerUtils.GetMapsWithoutLayers (Document as IMxDocument, layersToSetSelectable), false);

                foreach (var layer in layersToSetSelectable)
                    layer.Selectable = true;
            }
            else if (selectedStateToSet != null && !selectedStateToSet.Value)
            {
                System.Windows.MessageBox.Show (ArcCmdRes.MakeLayerSelectableCmd_NoLayersFound,
                                                Caption, 
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Exclamation);
            }

            global::IxdaVan.MapLayerUtils.RefreshContents (Document as IMxDocument);
        }
    }
}
