/*
 * Squares off polygons through a SquareOffPolygonsInteractiveExecutor as a COM-visible ArcMap
 * command. DoExecute takes the feature layers of the focus map and prepares the editable ones. It
 * configures the executor with the map's spatial reference and the configured maximum deviation,
 * then lets it record edits in an UpdateGeometryOperation. A non-empty operation goes onto the
 * document's operation stack, and hook actions run over the features it reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Interactive;

namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("82893019-972B-4028-A6B5-8B50BA960321")]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SquareOffPolygonsInteractiveCmd")]
    public sealed class SquareOffPolygonsInteractiveCmd : InteractiveCommand
    {
        /// <summary>
        /// Reported through GeometryType, but DoExecute below does not use it to filter layers.
        /// </summary>
        readonly XtGeometryType _geometryType = XtGeometryType.Polygon;

        public SquareOffPolygonsInteractiveCmd()
            : base("Square Off Polygons")
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return _geometryType; }
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            if (document == null)
                return;

            try
            {
                // Unlike the other interactive commands, layers are not filtered by GeometryType
                // here. Every feature layer the focus map returns is passed on, whatever its
                // geometry.
                IEnumerable<IFeatureLayer> layers = document.FocusMap.GetLayers(null, true, null).OfType<IFeatureLayer>();
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);

                var updateTool = new SquareOffPolygonsInteractiveExecutor();
                // Both settings are assigned before Execute so the run uses the map's current
                // spatial reference and the deviation limit from the shared interactive options.
                updateTool.SpatialReference = document.FocusMap.SpatialReference;
                updateTool.MaxDeviation = XtSingleton<XtInteractiveOptions>.Instance.SquareOffPolygons.MaxDeviation;

                var operation = new UpdateGeometryOperation(document, BriteTra.Properties.Resources.Text07);

                updateTool.Execute(editableLayers, operation);

                // Pushing only a non-empty operation avoids an empty undo entry; hook actions
                // still run afterwards.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                var updatedFeatures = operation.GetFeatures();
                global::IxdaVan.ViewHelpers.RunHookActions(Application, updatedFeatures);
            }
            catch (Exception ex)
            {
                // Failures are shown with the tool and command name in the caption and logged; the
                // exception is swallowed here.
                MessageBox.Show(ex.Message, ToolNameString + Name + BriteTra.Properties.Resources.Error);
                Logger.Error(ex, BriteTra.Properties.Resources.SquareOffPolygonsInteractiveCmdFailed, Name);
            }
        }
    }
}
