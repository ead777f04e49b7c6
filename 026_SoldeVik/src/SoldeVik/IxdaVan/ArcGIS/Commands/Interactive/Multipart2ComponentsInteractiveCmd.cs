/*
 * Splits multipart polygon features into their components across the polygon layers of the active
 * map document, as one undoable edit. DoExecute gets the layers for GeometryType and prepares them
 * for editing. It hands them, with one shared UpdateAndInsertGeometryOperation, to a
 * MultipartSplitter in Component mode. The operation goes onto the document's operation stack only
 * if it is not empty, and each feature it returns is then flashed. Exceptions are only logged.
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
    [Guid("BE17756C-C2A0-4C3A-89BD-347670A08FA1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Multipart2ComponentsInteractiveCmd")]
    [ComVisible(true)]
    public sealed class Multipart2ComponentsInteractiveCmd : InteractiveCommand
    {
        /// <summary>
        /// Fixed to Polygon and returned by GeometryType, so DoExecute asks GetFeatureLayers for
        /// polygon layers only.
        /// </summary>
        private readonly XtGeometryType gdt = XtGeometryType.Polygon;

        public Multipart2ComponentsInteractiveCmd() : base(Resources.Text05)
        {
        }

        protected override XtGeometryType GeometryType
        {
            get { return gdt; }
        }

        protected override void DoExecute()
        {
            var document = Document as IMxDocument;
            // If the document is not an IMxDocument, the command ends before the try block, so
            // nothing is logged or shown.
            if (document == null) return;
            try
            {
                var layers = LayerExtensions.GetFeatureLayers(document, GeometryType);
                IFeatureLayer[] editableLayers = PrepareLayersForEditing(layers);
                var operation = new UpdateAndInsertGeometryOperation(document, Resources.Text06);
                var splitter = new MultipartSplitter(SplitMultipartMethod.Component);
                splitter.SplitEditableLayers(editableLayers, operation);
                // IOperationStack.Do runs the operation and puts it on the undo stack; the IsEmpty
                // check keeps a no-op entry off it.
                if (!operation.IsEmpty)
                    document.OperationStack.Do(operation);

                IFeature[] features = operation.GetFeatures();
                // This loop runs whether or not the operation was pushed.
                for (int i = 0; i < features.Length; i++)
                {
                    IFeature feature = features[i];
                    ViewHelpers.FlashFeature(document.ActiveView, feature);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Resources.aken, Name);
            }
        }
    }
}
