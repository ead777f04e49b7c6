/*
 * Opens a dialog for managing map scales in the current document. Enabled reports true only when
 * the focus map has a known spatial reference and at least one layer, counted after nesting is
 * flattened. DoExecute wraps the document for a view model, binds it to the window, starts
 * open-time tracking, shows the dialog and then disposes the view model.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager;
using BriteTra.Resources;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.Utils.UI;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("80F5EC3D-65EF-460B-A41D-F06FB558120E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.MapScaleManagerCmd")]
    [ComVisible(true)]
    public sealed class MapScaleManagerCmd : SoldeVikPaidCommand
    {
        #region Constructor
        public MapScaleManagerCmd()
        {
            _name = XtSingleton<XtMapScaleManagerTool>.Instance.Name;
            _bitmap = ImageManager.GetBitmap(_name);

            _caption = Resource.MapScaleManagerCmd_Caption;
            _message = Resource.MapScaleManagerCmd_Message;
            _toolTip = Resource.MapScaleManagerCmd_Tooltip;
        }
        #endregion

        public override bool Enabled
        {
            get
            {
                var mxDocument = Document as IMxDocument;
                var mapDocument = mxDocument == null ? null : mxDocument.FocusMap;
                // Also returns false when the document is not an ArcMap document or has no focus
                // map.
                if (mapDocument == null
                    || SpatialReference.IsNullOrUnknown(mapDocument.SpatialReference))
                {
                    return false;
                }
                // Any stops at the first layer found, so large maps are not fully walked each time
                // Enabled is queried.
                return XtAoFactory.Instance.ConstructXtMap(mapDocument).FlattenLayers().Any();
            }
        }

        protected override void DoExecute()
        {
            using (var vm = new MapScaleManagerViewModel(XtAoFactory.Instance.ConstructXtDocument(Document)))
            {
                var view = new MapScaleManagerWindow { DataContext = vm };
                global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);
                // The view model is disposed once this call returns.
                GuiSettingsManager.ShowDialog(Name, view, Owner.Handle);
            }
        }
    }
}
