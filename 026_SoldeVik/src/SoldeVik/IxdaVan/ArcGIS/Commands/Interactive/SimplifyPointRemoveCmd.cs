/*
 * Removes vertices from polygon features in the active map document's polygon layers with the DP
 * simplification algorithm, as one undoable edit. The flow matches the bend command, and only the
 * algorithm differs. Tolerance value and units come from the XtInteractiveOptions singleton on
 * each run. A GeometrySimplifier is given the prepared layers and an UpdateGeometryOperation. The
 * operation is pushed onto the operation stack only if it is not empty, and its features are
 * passed to the application's hook actions.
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
    [Guid("8F6183DB-B12A-4D50-840B-5FEC6756CEF5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SimplifyPointRemoveCmd")]
    [ComVisible(true)]
    public sealed class SimplifyPointRemoveCmd : InteractiveCommand
    {
        private readonly XtGeometryType gdv = XtGeometryType.Polygon;

        public SimplifyPointRemoveCmd() : base(Resources.anhC)
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return gdv; }
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            if (document == null) return;
            try
            {
                List<IFeatureLayer> layers = LayerExtensions.GetFeatureLayers(document, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                // Read on each execution, so the tolerance in force at click time is used. Value
                // and Units stay paired.
                XtInteractiveOptions.LengthOptions tolerance = XtSingleton<XtInteractiveOptions>.Instance.Simplify.Tolerance;
                var operation = new XtUpdateGeometryOperation(document, Resources.Text04);
                // The same Tolerance settings as the bend command are used, so changing them
                // affects both commands.
                var simplifier = new GeometrySimplifier(SimplificationAlgorithm.DP, tolerance.Value, tolerance.Units);
                simplifier.SimplifyLayers(editableLayers, operation);
                // Only non-empty operations become undo entries.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                IFeature[] features = operation.GetFeatures();
                ViewHelpers.RunHookActions(Application, features);
            }
            catch (Exception ex)
            {
                // The modal box blocks until dismissed, and logging follows it.
                MessageBox.Show(ex.Message, Resources.Text06 + Name + Resources.anik);
                Logger.Error(ex, Resources.aken, Name);
            }
        }
    }
}
