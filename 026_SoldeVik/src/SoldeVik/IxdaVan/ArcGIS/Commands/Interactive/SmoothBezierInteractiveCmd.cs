/*
 * Smooths polygon features in the active map document's polygon layers with the Bezier smoothing
 * algorithm, as one undoable edit. The level of detail is read from the XtInteractiveOptions
 * singleton on each execution. A GeometrySmoother works on the prepared layers and is given an
 * UpdateGeometryOperation. That operation is pushed onto the operation stack only when it is not
 * empty, and its features are then handed to the application's hook actions. Errors are shown in a
 * message box and then logged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Interactive;
using IxdaVan;
using BriteTra.Properties;

namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
    [Guid("6DA4C5A4-91FC-4FDD-9C69-12DF4FFA350A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SmoothBezierInteractiveCmd")]
    [ComVisible(true)]
    public sealed class SmoothBezierInteractiveCmd : InteractiveCommand
    {
        private readonly XtGeometryType gdx = XtGeometryType.Polygon;

        public SmoothBezierInteractiveCmd() : base(Resources.anjg)
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return gdx; }
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            if (document == null) return;
            try
            {
                List<IFeatureLayer> layers = LayerExtensions.GetFeatureLayers(document, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                // The undo entry is labelled with Resources.Text05.
                var operation = new UpdateGeometryOperation(document, Resources.Text05);
                var smoother = new GeometrySmoother(SmoothingAlgorithm.Bezier,
                    XtSingleton<XtInteractiveOptions>.Instance.Smooth.LevelOfDetail);
                smoother.SmoothLayers(editableLayers, operation);

                // Skipping an empty operation keeps a smoothing run that changed nothing out of
                // the undo history.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                IFeature[] features = operation.GetFeatures();
                ViewHelpers.RunHookActions(Application, features);
            }
            catch (Exception ex)
            {
                // The caption is built the same way as in the other commands. Logging happens only
                // after the modal box is closed.
                MessageBox.Show(ex.Message, Resources.Text06 + Name + Resources.anik);
                Logger.Error(ex, Resources.aken, Name);
            }
        }
    }
}
