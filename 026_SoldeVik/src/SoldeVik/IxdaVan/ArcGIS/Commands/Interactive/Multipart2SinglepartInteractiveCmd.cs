/*
 * Splits multipart line features into single parts across the line layers of the active map
 * document, as one undoable edit. Layers of GeometryType are prepared for editing and passed, with
 * one shared UpdateAndInsertGeometryOperation, to a MultipartSplitter in Part mode. The operation
 * goes onto the operation stack only if it is not empty, and every feature it returns is then
 * flashed in the active view. Failures are shown to the user in a message box and also logged.
 */
#region

using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Interactive;
using IxdaVan;
using BriteTra.Properties;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
    [Guid("507EC5E0-CAE4-4718-81CF-7F7904FB794F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Multipart2SinglepartInteractiveCmd")]
    [ComVisible(true)]
    public sealed class Multipart2SinglepartInteractiveCmd : InteractiveCommand
    {
        /// <summary>
        /// Line, not Polygon, so GetFeatureLayers is asked only for line layers.
        /// </summary>
        private readonly XtGeometryType gdu = XtGeometryType.Line;

        public Multipart2SinglepartInteractiveCmd() : base(Resources.antN)
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return gdu; }
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            if (document == null) return;
            try
            {
                var layers = LayerExtensions.GetFeatureLayers(document, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                var operation = new UpdateAndInsertGeometryOperation(document, Resources.Text06);
                var splitter = new MultipartSplitter(SplitMultipartMethod.Part);
                splitter.SplitEditableLayers(editableLayers, operation);
                // Only a non-empty operation is pushed, so a run that splits nothing adds no undo
                // entry.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                IFeature[] features = operation.GetFeatures();
                for (int i = 0; i < features.Length; i++)
                {
                    IFeature feature = features[i];
                    ViewHelpers.FlashFeature(document.ActiveView, feature);
                }
            }
            catch ( Exception ex)
            {
                // The caption joins Resources.Text06, the command Name and Resources.anik. The WPF
                // message box is modal, so the log entry is written only after the user closes it.
                MessageBox.Show(ex.Message, Resources.Text06 + Name + Resources.anik);
                Logger.Error(ex, Resources.aken, Name);
            }
        }
    }
}
