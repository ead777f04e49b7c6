/*
 * Exposes an ArcMap COM command for the extract-map tool. It is enabled only when the focus map
 * holds at least one valid layer with data behind it. On execution it prepares a shared
 * ExtractMapModel and opens the tool dialog through the base class. The model is static, so its
 * settings carry over between command instances and runs. ShowExtractMapWizard runs a
 * wizard-then-export sequence: dialog, export, optional adding to the current map, COM release,
 * garbage collection, then optional opening of the new document.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using BriteTra.ExtractMap;
using BriteTra.FXLib;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("454AF37C-2DDF-4004-8A15-547D3E7B0218")]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ExtractMapCmd")]
  public sealed class ExtractMapCmd : SoldeVikPaidCommand
  {
      /// <summary>
      /// Static, so one model is shared by every instance of this command; DoExecute creates it
      /// lazily and ShowExtractMapWizard reads it.
      /// </summary>
      private static ExtractMapModel _extractMapModel = null;
      /// <summary>
      /// Loaded once per instance on first execution and paired with the model by
      /// ExtractMapConfigHelper.
      /// </summary>
      private ConfigParams _configParams;
      public ExtractMapCmd()
          : base(XtSingleton<XtExtractMapMainTool>.Instance)
      {
          // Caption, message and tooltip come from configuration; the bitmap is looked up by the
          // inherited _name.
          _caption = Configs.Instance.ExtractMap.Name;
          _message = Configs.Instance.ExtractMap.Message;
          _toolTip = Configs.Instance.ExtractMap.ToolTip;
          _bitmap = ImageManager.GetBitmap(_name);
      }

      private IMxDocument MxDocument
      {
          get { return Document as IMxDocument; }
      }

      public override bool Enabled
      {
          get
          {
              IMxDocument mxDocument = MxDocument;
              if (mxDocument == null || mxDocument.FocusMap == null)
                return false;
              // True as soon as one layer qualifies: it must pass IsLayerValid and be a feature
              // layer with a feature class, a raster layer with a raster, or a TIN layer with a
              // dataset.
              return mxDocument.FocusMap.GetLayers().Any(x =>
              {
                if (!x.IsLayerValid())
                {
                  return false;
                }

                var featureLayer = x as IFeatureLayer;
                if (featureLayer != null)
                {
                  if (featureLayer.FeatureClass != null)
                  {
                    return true;
                  }
                }

                if (x is IRasterLayer)
                {
                  if (((IRasterLayer)x).Raster != null)
                  {
                    return true;
                  }
                }

                if (x is ITinLayer)
                {
                  return ((ITinLayer)x).Dataset != null;
                }

                return false;
              });
          }
      }

      protected override void DoExecute()
      {
        IMxDocument mxDocument = MxDocument;
        if (mxDocument == null) return;
        
        // Configuration is read only once per instance; later runs reuse the same parameters
        // object.
        if (_configParams == null)
        {
          _configParams = ExtractMapConfigHelper.Load();
        }
        // First run: the model takes its status from the current document and focus map, then its
        // settings from configuration. Later runs refresh the status the same way but save the
        // model's values into configuration instead of reloading them.
        if (_extractMapModel == null)
        {
          _extractMapModel = new ExtractMapModel();
          ExtractMapModel.InitialUpdateStatus(_extractMapModel, Document as IMapDocument, mxDocument.FocusMap);
          ExtractMapConfigHelper.Load(_extractMapModel, _configParams);
        }
        else
        {
          ExtractMapModel.InitialUpdateStatus(_extractMapModel, Document as IMapDocument, mxDocument.FocusMap);
          ExtractMapConfigHelper.Save(_extractMapModel, _configParams);
        }

        // The base class shows the dialog and builds its view model through ApplyCallbackDialog.
        ShowToolDialog(ApplyCallbackDialog);
      }

      private void ShowExtractMapWizard(IMxDocument mxDocument)
      {
            var wizard = new ExportMapWizardDialogBox(Application, _extractMapModel);
            // Sets the ArcMap main window handle as the owner of the WPF dialog; the helper is
            // needed only for this assignment.
            var helper = new WindowInteropHelper(wizard) {Owner = new IntPtr(Application.hWnd)};
            bool? result = wizard.ShowDialog();
            // Only an explicit false stops here; a null dialog result goes on to the export.
            if (result == false) return;
            var exporter = new MapExporter(_extractMapModel, Application);
            // A user cancel during export shows a warning and skips adding, releasing and opening
            // the results.
            try
            {
                exporter.Execute();
            }
            catch (UserCancelException)
            {
              MessageBox.Show(Resource.OperationWasCancelled, Resource.IxdaVanName, MessageBoxButton.OK,
                           MessageBoxImage.Warning);
              return;
            }
            if (_extractMapModel.AddDataToCurrentMap)
            {
              // For GxGLDocumentType the result is not added as a layer; only the table of
              // contents is refreshed.
              if (_extractMapModel.DocumentFormat == GxDocumentType.GxGLDocumentType)
              {
                mxDocument.CurrentContentsView.Refresh(0);
              }
              else
              {
                mxDocument.AddLayer(exporter.ResultLayer);
              }
              mxDocument.ActiveView.Refresh();
            }
            try
            {
              var compositeLayer = exporter.ResultLayer as ICompositeLayer;
              if (compositeLayer != null)
              {
                // Child layers are released from the last index down, then the composite itself;
                // any error is swallowed so the remaining steps still run.
                for (int i = compositeLayer.Count - 1; i >= 0; i--)
                {
                  Marshal.FinalReleaseComObject(compositeLayer.get_Layer(i));
                }
                Marshal.FinalReleaseComObject(exporter.ResultLayer);
              }
            }
            catch { }
            try
            {
              // Collect, wait for finalizers, then collect again so objects freed by those
              // finalizers are reclaimed as well.
              GC.Collect();
              GC.WaitForPendingFinalizers();
              GC.Collect();
            }
            catch { }

            // The exported document is opened through its shell file association, except for
            // GxGLDocumentType.
            if (_extractMapModel.OpenNewSession)
            {
              if (_extractMapModel.DocumentFormat != GxDocumentType.GxGLDocumentType)
              {
                Process.Start(new ProcessStartInfo(exporter.DocumentPath) { UseShellExecute = true });
              }
            }
            // The finished message appears when a new session was requested, or when GxGL output
            // was meant for the current map, where only a contents refresh took place.
            if (_extractMapModel.OpenNewSession || (_extractMapModel.AddDataToCurrentMap && _extractMapModel.DocumentFormat == GxDocumentType.GxGLDocumentType))
            {
              MessageBox.Show(Resource.ExtractMapIsFinished, Resource.IxdaVanName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
      }

      /// <summary>
      /// Factory passed to ShowToolDialog; pairs the singleton tool with the document the dialog
      /// works on.
      /// </summary>
      private XtBaseToolVM ApplyCallbackDialog(IXtDocument document)
      {  
        return new XtExtractMapVM(_xtTool, document);
      }

  }
}
