/*
 * An ArcMap command that is enabled only when the focus map holds both a valid raster layer and a
 * valid point feature layer. When run, it opens a dialog bound to that map. Unless the dialog is
 * cancelled, it passes the dialog's choices to RasterToPointExecutor, then reports success or the
 * error in a message box.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using BriteTra.Executors;
using BriteTra.Resources;
using BriteTra.UI.Dialogs;
using System.Runtime.InteropServices;
using SoldeVik.Utils.UI;

namespace BriteTra.Commands
{
	/// <summary>
	/// These COM attributes let the host create the command by this ProgId and Guid; changing the
	/// Guid changes its registered identity.
	/// </summary>
	[ComVisible(true)]
	[Guid("e3ce7bf7-6dcf-4bd5-96e7-a0316c8cbea7")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BriteTra.Commands.ExtractRasterValuesCmd")]
	public sealed class ExtractRasterValuesCmd : SoldeVikBaseCommand
	{
		public const string _NAME = "SoldeVik_ExtractRasterValuesCmd";
		
		public ExtractRasterValuesCmd()
		{
            this._name = "SoldeVik_ExtractRasterValuesCmd";

            this._caption = Resource.ExtractRasterValuesCmd_Caption;
            this._toolTip = Resource.ExtractRasterValuesCmd_Caption;
            this._message = Resource.ExtractRasterValuesCmd_Message;
            this._bitmap = Properties.Resources.ddb;
        }
		
		/// <summary>
		/// The command is enabled if the Map of the current Dataframe holds a valid raster layer and a valid point layer.
		/// </summary>
		public override bool Enabled
		{
			get
			{
                var app = this.Application;
                if (app == null)
                    return false;

                var doc = Application.Document as IMxDocument;
                IMxDocument lDocument = doc;
                if (lDocument == null)
					return false;
				
				IMap map = lDocument.FocusMap;
                if (map == null)
                    return false;

                bool raster = false;
                bool point = false;

                // Only layers that pass this predicate (Valid is true) are scanned, so a broken
                // raster or point layer never enables the command.
                var cond = Enabled_Cond;
                foreach (var layer in map.GetLayers(null, true, cond))
                {
                    if (!raster && layer is IRasterLayer)
                        raster = true;

                    
                    // Only esriGeometryPoint counts, so a multipoint layer alone leaves the
                    // command disabled.
                    if (!point 
                        && (layer is IFeatureLayer fl) 
                        && fl.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
                        point = true;

                    // Both flags are set independently, so the loop stops as soon as each kind has
                    // been seen once, in either order.
                    if (point && raster)
                        return true;
                }
                return false;
            }
		}
		
		/// <summary>
		/// This is the main action performed when the button is pressed.
		/// </summary>
		protected override void DoExecute()
		{
			using (ExtractRasterValuesForm form = new ExtractRasterValuesForm())
			{
                form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.SetMap(((IMxDocument)Application.Document).FocusMap);
                var owner = base.Owner;
                var Result = GuiSettingsManager.ShowDialog("extractrastertopoint", form, owner);
				// Any result other than Cancel proceeds to the extraction.
				if (Result == DialogResult.Cancel) return;

                // The form is still inside its using block, so its Selected and PointResult values
                // can be read after the dialog closes.
                var executor = new RasterToPointExecutor(form.Selected, form.PointResult);
				try 
                {
                    executor.Execute();
                    MessageBox.Show(owner, Resource.ExtractRasterValuesCmd_Message0, 
                        string.Format(Resource.IxdaVanName_0, Resource.ExtractRasterValuesCmd_Caption),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
				} 
				catch (Exception ex) 
				{
                    // The exception is logged and shown but not rethrown, so the command returns
                    // normally after a failed run.
                    Logger.Error(ex);
                    MessageBox.Show(owner, string.Format(Resource.RasterToPointExecutor_ErrorMessage, ex.Message),
                        Resource.IxdaVanName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

        static Predicate<ILayer> Enabled_Cond = delegate (ILayer layer)
        {
            return layer.Valid;
        };
    }
}
