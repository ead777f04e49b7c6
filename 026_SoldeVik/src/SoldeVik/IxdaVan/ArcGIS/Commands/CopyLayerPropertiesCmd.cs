/*
 * Paid command that lets the user choose which properties of the selected layer or standalone
 * table to copy. Enabled requires that exactly one of SelectedLayer or SelectedTable is set.
 * DoExecute offers only the registered property tools that can read that object, shows a dialog,
 * and on OK clears the registry clipboard and copies the checked properties. Statistics tracking
 * starts when the dialog opens, and a run result is recorded only after OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Dialogs;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.UI.Dialogs;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("3139a621-de3f-4fdd-b41e-2ab9ed04d466")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CopyLayerPropertiesCmd")]
    [ComVisible(true)]
    public sealed class CopyLayerPropertiesCmd : SoldeVikPaidCommand
    {
        public const string _Name = "SoldeVik_CopyLayerPropertiesCmd";

         #region Constructors

        public CopyLayerPropertiesCmd()
        {
            _name = "SoldeVik_CopyLayerPropertiesCmd";
            _caption = BriteTra.Resources.Resource.CopyLayerPropertiesCmd_Caption;
            _bitmap = ImageManager.GetBitmap(_name);
            _message = BriteTra.Resources.Resource.CopyLayerPropertiesCmd_Message;
            _toolTip = BriteTra.Resources.Resource.CopyLayerPropertiesCmd_ToolTip;
            VideoId = "_ziIVAgILBQ";
        }

	    #endregion
	
	    #region Base class overrides

        public override string StatisticsName
        {
            get { return "Copy Layer Properties"; }
        }
	
	    #endregion
	
	    #region Properties
	
	    /// <summary>
	    /// Only feature, raster, mosaic and group layers are accepted; any other selected layer
	    /// type yields null.
	    /// </summary>
	    private ILayer SelectedLayer
	    {
	        get
	        {
	            IMxDocument mxdoc = Document as IMxDocument;
	            if (mxdoc == null) return null;

	            ILayer layer = mxdoc.GetSelectedObject<ILayer>();

                if ((layer is IFeatureLayer) ||
                    (layer is IRasterLayer) ||
                    (layer is IMosaicLayer) ||
                    (layer is IGroupLayer))
                    return layer;

	            return null;
	        }
	    }
	    
	    private IStandaloneTable SelectedTable
	    {
	        get
	        {
	            IMxDocument mxdoc = Document as IMxDocument;
	            if (mxdoc == null) return null;

                IStandaloneTable table = mxdoc.GetSelectedObject<IStandaloneTable>();
                if (table == null) return null;

                return table;
	        }
	    }

	    public override bool Enabled
	    {
	        // The XOR enables the command only when exactly one of the two is found. For example,
	        // a layer with no table gives true ^ false, which is enabled, while neither or both
	        // found gives disabled.
	        get { return ((SelectedLayer != null) ^ (SelectedTable != null)); }
	    }
	
	    #endregion
	
	    #region Execution
	
	    protected override void DoExecute()
        {
            // A selected layer takes precedence over a selected table, so obj is whichever of the
            // two Enabled found.
            var obj = (SelectedLayer as object) ?? SelectedTable;
            if (obj == null) return;

            ICollection<LayerPropertiesTool> lstResult = null;

            using ( CopyLayerPropertiesForm frmCopyLP =
                    new CopyLayerPropertiesForm { LayerProperties = new List<LayerPropertiesTool>( LayerPropertyRegistry.LayerProperties.Where( a => a.CanRead(obj)) ) } )
            {
                StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);

                // Cancelling returns inside the using block: the form is disposed, the clipboard
                // is left untouched and no run result is recorded.
                if ((SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(UIDialogType.CopyLayerProperties, frmCopyLP, Owner) != DialogResult.OK)) 
                    return;
                
                // The checked list is read before the using block ends and disposes the form.
                lstResult = frmCopyLP.CheckedLayerProperties;
                // The clipboard is cleared on every OK, even when nothing was checked; in that
                // case the copy below is skipped but the run is still recorded as Completed.
                LayerPropertyRegistry.Instance.ClearClipboard();
            }

            // Only the copy and the statistics update are inside this try; exceptions from the
            // dialog or from clearing the clipboard are not caught here.
            try
            {
                if (lstResult != null && lstResult.Count > 0)
                    LayerPropertyRegistry.Instance.CopyLayerPropertyList( lstResult, obj );
                
                StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Completed);
            }
            catch (Exception ex)
            {
                // A failed copy is recorded as Failed and logged, and it is not rethrown to the
                // caller.
                StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Failed);
                Logger.Error(ex, SoldeVik.Utils.Resources.Resource.ErrorCopyLayerProperties);
            }
        }
	
	    #endregion
	}
}
