/*
 * Runs, as a COM-visible ArcMap command, a SplitOverlappingPolygonsInteractiveExecutor over
 * polygon feature layers. Check adds to the base checks a demand for at least two selected
 * features in the focus map. DoExecute gathers the polygon layers, prepares the editable ones and
 * lets the executor record its edits in an UpdateGeometryOperation. A non-empty operation is then
 * placed on the document's operation stack, and hook actions run over the features the operation
 * reports.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.SystemUI;
    using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.Tools.Interactive;

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8246270E-9E63-4F03-A1D2-1249978832C3")]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DivideOverlappingPolygonsInteractiveCmd")]
    public sealed class DivideOverlappingPolygonsInteractiveCmd : InteractiveCommand
    {
        /// <summary>
        /// Fixed to Polygon; the GeometryType override returns it, and DoExecute uses it to choose
        /// which feature layers to gather.
        /// </summary>
        readonly XtGeometryType _geometryType = XtGeometryType.Polygon;

        public DivideOverlappingPolygonsInteractiveCmd()
            : base("Divide Overlapping Polygons")
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return _geometryType; }
        }

        protected override bool Check()
        {
            bool checkResult = base.Check();
            if (!checkResult)
                return false;

            // Every selected feature in the focus map is materialized only to be counted. With
            // fewer than two, a localized message is shown over the owner window and the command
            // does not start.
            if (global::IxdaVan.LayerExtensions.GetSelectedFeatures(((IMxDocument) Document).FocusMap).ToArray().Length < 2)
            {
                System.Windows.Forms.MessageBox.Show(Owner, Tools.Properties.Resources.LocalizedText269, Caption);
                return false;
            }

            return true;
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            // Without an ArcMap document there is no map or operation stack to work with, so the
            // command silently does nothing.
            if (document == null)
                return;

            try
            {
                List<IFeatureLayer> layers = global::IxdaVan.LayerExtensions.GetFeatureLayers(document, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                var updateTool = new SplitOverlappingPolygonsInteractiveExecutor();
                // The executor writes its changes into this operation, which reaches the operation
                // stack only afterwards, below.
                var operation = new UpdateGeometryOperation(document, BriteTra.Properties.Resources.Text03);

                updateTool.Execute(editableLayers, operation);

                // An empty operation is not pushed, so no empty undo entry appears; the hook
                // actions below still run on whatever features the operation reports.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                var updatedFeatures = operation.GetFeatures();
                global::IxdaVan.ViewHelpers.RunHookActions(Application, updatedFeatures);
            }
            catch (Exception ex)
            {
                // Any failure is shown in a message box captioned with the tool and command name,
                // then logged with the exception. Nothing is rethrown.
                MessageBox.Show(ex.Message, ToolNameString + Name + BriteTra.Properties.Resources.Error);
                Logger.Error(ex, BriteTra.Properties.Resources.DivideOverlappingPolygonsInteractiveCmdFailed, Name);
            }
        }
    }
}
