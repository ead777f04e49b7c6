/*
 * Runs as an ArcMap command on the layer currently selected in the table of contents. Enabled
 * turns true only when that selection is an IGeoFeatureLayer, and DoExecute passes that same layer
 * to CopyLabelProperties.
 */
namespace BriteTra.Commands {
	using System;
	using System.Runtime.InteropServices;
	using Resources;
	using SoldeVik.Common;
	using SoldeVik.Utils.AL;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Framework;

	[ClassInterface(ClassInterfaceType.None)]
	[Guid("fbf55ae6-a75f-46c5-a588-02cf6d4fa792")]
	[ProgId("BriteTra.Commands.CopyLayerLabelsCmd")]
	[ComVisible(true)]
	public sealed class CopyLayerLabelsCmd : SoldeVikBaseCommand {
		public const string _Name = "SoldeVik_CopyLayerLabelsCmd";
		public CopyLayerLabelsCmd() {
			_name = "SoldeVik_CopyLayerLabels";
			_caption = Resource.CopyLayerLabelsCmd_Caption;
			_toolTip = Resource.CopyLayerLabelsCmd_ToolTip;
			_message = Resource.CopyLayerLabelsCmd_Message;
			_bitmap = Properties.Resources.dbp;
		}

		public override bool Enabled {
			get {
				// The host asks for Enabled, so a null here, meaning no application, no map
				// document or no selection, simply disables the command.
				object obj = GetActiveLayer();
				return obj is IGeoFeatureLayer;
			}
		}

		protected override void DoExecute() {
			// The selection is read again rather than kept from Enabled, and the null check covers
			// a selection that changed in between.
			IGeoFeatureLayer featureLayer = GetActiveLayer() as IGeoFeatureLayer;
			if (featureLayer != null) {
				featureLayer.CopyLabelProperties();
			}
		}

		/// <summary>
		/// Returns null when there is no application or the document is not an IMxDocument;
		/// otherwise returns SelectedLayer as it is, which may itself be null.
		/// </summary>
		private object GetActiveLayer() {
			IApplication application = Application;
			if (application != null) {
				IMxDocument mxDoc = Application.Document as IMxDocument;
				if (mxDoc != null) {
					return mxDoc.SelectedLayer;
				}
			}
			return null;
		}
	}
}
