/*
 * Smooths polyline features with a B-spline as a COM-visible ArcMap command. DoExecute gathers the
 * polyline feature layers of the document and prepares the editable ones. A GeometrySmoother set
 * to the B-spline algorithm and the current level of detail writes its results into an
 * UpdateGeometryOperation. A non-empty operation is then placed on the document's operation stack,
 * and hook actions run over the features it holds.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.SystemUI;
    using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.Tools.Interactive;

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("187947E5-B395-4237-9DF9-09727C1C2243")]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SmoothBSplineInteractiveCmd")]
    public sealed class SmoothBSplineInteractiveCmd : InteractiveCommand
    {
        /// <summary>
        /// Polyline only; DoExecute uses it to select the layers that are handed to the smoother.
        /// </summary>
        readonly XtGeometryType _geometryType = XtGeometryType.Polyline;

        public SmoothBSplineInteractiveCmd()
            : base("Smooth B-Spline")
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return _geometryType; }
        }

        protected override void DoExecute()
        {
            var mxDocument = Document as IMxDocument;
            // Not an ArcMap document: there is nothing to edit, so the command returns quietly.
            if (mxDocument == null)
                return;

            try
            {
                var layers = global::IxdaVan.LayerExtensions.GetFeatureLayers(mxDocument, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                // The level of detail is read from the shared interactive options on every run, so
                // a change in the options applies to the next execution.
                var updateTool = new global::IxdaVan.GeometrySmoother(SmoothingAlgorithm.kBSpline,
                                                                       XtSingleton<XtInteractiveOptions>.Instance.
                                                                           Smooth.LevelOfDetail);
                var operation = new UpdateGeometryOperation(mxDocument, BriteTra.Properties.Resources.Text05);

                updateTool.SmoothLayers(editableLayers, operation);

                // Only an operation that recorded changes is pushed; hook actions run either way.
                if (!operation.IsEmpty)
                    mxDocument.OperationStack.Do(operation);

                var updatedFeatures = operation.GetFeatures();
                global::IxdaVan.ViewHelpers.RunHookActions(Application, updatedFeatures);
            }
            catch (Exception ex)
            {
                // Errors are shown with the tool and command name in the caption and logged, and
                // the exception goes no further.
                MessageBox.Show(ex.Message, ToolNameString + Name + BriteTra.Properties.Resources.Error);
                Logger.Error(ex, BriteTra.Properties.Resources.SmoothBSplineInteractiveCmdFailed, Name);
            }
        }
    }
}
