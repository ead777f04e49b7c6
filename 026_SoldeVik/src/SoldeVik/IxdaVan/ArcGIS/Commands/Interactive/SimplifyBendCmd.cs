/*
 * Simplifies polygon features in the active map document's polygon layers with the
 * OptimumPointDistance algorithm, as one undoable edit. The tolerance value and units are read
 * from the XtInteractiveOptions singleton on every execution, so option changes apply on the next
 * click. A GeometrySimplifier works on the prepared layers and is given an
 * UpdateGeometryOperation. That operation is pushed onto the operation stack only when it is not
 * empty. The features it returns go to the application's hook actions rather than being flashed.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Interactive;
using XtUpdateGeometryOperation = SoldeVik.IxdaVan.Tools.Interactive.UpdateGeometryOperation;
using System.Windows;
using IxdaVan;
using BriteTra.Properties;

#endregion

namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
    [Guid("8D4726BD-4AE1-4388-9CDE-61E24FD28E22")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SimplifyBendCmd")]
    [ComVisible(true)]
    public sealed class SimplifyBendCmd : InteractiveCommand
    {
        private readonly XtGeometryType gdw = XtGeometryType.Polygon;

        public SimplifyBendCmd() : base(Resources.anjQ)
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return gdw; }
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            if (document == null) return;
            try
            {
                List<IFeatureLayer> layers = LayerExtensions.GetFeatureLayers(document, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                // Value and Units are taken from one Tolerance object, so the number is always
                // paired with its own unit.
                XtInteractiveOptions.LengthOptions tolerance = XtSingleton<XtInteractiveOptions>.Instance.Simplify.Tolerance;
                var simplifier = new GeometrySimplifier(SimplificationAlgorithm.OptimumPointDistance, tolerance.Value,
                    tolerance.Units);
                // The undo entry is labelled with Resources.Text04, while error captions start
                // with Resources.Text06.
                var operation = new XtUpdateGeometryOperation(document, Resources.Text04);
                simplifier.SimplifyLayers(editableLayers, operation);
                // Skipping empty operations means a run that changes nothing leaves the undo stack
                // untouched.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                IFeature[] features = operation.GetFeatures();
                // There is no condition on this call, so it runs even when the operation was
                // empty, with whatever GetFeatures returns.
                ViewHelpers.RunHookActions(Application, features);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.Text06 + Name + Resources.anik);
                Logger.Error(ex, Resources.aken, Name);
            }
        }
    }
}
