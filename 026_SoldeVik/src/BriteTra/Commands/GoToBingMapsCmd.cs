using System;
using System.Text;
using SoldeVik;
using SoldeVik.Common;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using BriteTra;

namespace BriteTra.Commands
{
    /// <summary>
	/// GoToBingMapsCmd is the implementation of the AL button
	/// </summary>
	[ComVisible(true)]
	[Guid("670138cc-6b46-46ee-9b03-fdd08ee644b4")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BriteTra.Commands.GoToBingMapsCmd")]
	public sealed class GoToBingMapsCmd : SoldeVikBaseCommand
	{
		public const string _NAME = "GoToMicrosoftLive";
		
		/// <summary>List of Scales used by LiveMap ;). </summary>
		private List<double> scales;
	
		/// <summary>Access to the active view of the current document.</summary>
		private ActiveViewProvider mcAL;
		
		/// <summary>
		/// GoToBingMapsCmd trys to get the current Document and initializes the command.
		/// </summary>
		public GoToBingMapsCmd()
		{
			this._caption = Resources.Resource.GoToBingMapsCmd_Caption;
			this._toolTip = Resources.Resource.GoToBingMapsCmd_Tooltip;
			this._message = Resources.Resource.GoToBingMapsCmd_Message;
			this._bitmap = Properties.Resources.dcr;
			
			this._name = "GoToMicrosoftLive";
		}
		
		/// <summary>
		/// This command is enabled when there is a Document, all checks for this
		/// is made here. The only such check it that the Extent is not null.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (this.mcAL == null) return false;
				if (this.mcAL.ActiveView == null) return false;
				else return this.mcAL.ActiveView.Extent != null;
			}
		}
		
		/// <summary>
		/// Initializes the command, called by Framework.
		/// Is invoked after the constructor and the DataframeProperties-Set.
		/// The base purpose is to set up the list of extent widths used to pick the zoom level.
		/// </summary>
		protected override void OnCreate()
		{			
			// Extent widths in ascending order. The zoom level is the count minus the index of the
			// first width not below the current one. For example, a width of 500 stops at 858.3168
			// (index 12), so 19 - 12 = 7. Widths at or below 0.18288 give 19. Anything above
			// 26822.4 stops at index 18 and gives 1.
			this.scales = new List<double>(new double[] 
			{
				0.18288,
				0.42672,
				0.6096,
				1.524,
				3.048,
				6.437376,
				10.72896,
				26.822400000000002,
				53.644800000000004,
				107.28960000000001,
				214.57920000000001,
				429.15840000000003,
				858.3168000000001,
				1609.344,
				3218.688,
				6437.376,
				10728.96,
				26822.4,
				75102.72,
			});
			// Without a document mcAL stays null. Enabled then reports false and DoExecute returns
			// early.
			IMxDocument doc = this.Application != null ? this.Application.Document as IMxDocument : null;
			if (doc != null) this.mcAL = new ActiveViewProvider(doc);
		}
		
		/// <summary>
		/// Takes the extent from the current dataframe and translates it into a URL for the online LiveMaps map viewer.
		/// </summary>
		protected override void DoExecute()
		{
			if (this.mcAL == null) return;
			IActiveView av = this.mcAL.ActiveView;
			if (av == null) return;
			IEnvelope iExtent = av.Extent;
			if (iExtent == null) return;
			double minx, miny, maxx, maxy;
			// Center of the extent in geographic coordinates: y goes out as latitude, x as
			// longitude.
			SoldeVikHelper.QueryGeographicCoords(iExtent, out minx, out miny, out maxx, out maxy);
			double x = (minx + maxx) / 2.0, y = (miny + maxy) / 2.0;
			double currScale = SoldeVikHelper.CalculateExtentWidth(av);
			int level = 0;
			// The bound Count - 1 keeps the index within the list even for widths above the
			// largest entry.
			for (; level < this.scales.Count - 1 && currScale > scales[level]; level++) ;
			level = this.scales.Count - level;
			StringBuilder sb = new StringBuilder();
			// The built string is handed to LaunchBrowser exactly as assembled.
			sb.Append("nx.Map.go({\"center\":{\"latitude\":");
			sb.Append(SoldeVikHelper.ToDisplayStr(y));
			sb.Append(",\"longitude\":");
			sb.Append(SoldeVikHelper.ToDisplayStr(x));
			sb.Append("},\"zoom\":");
			sb.Append(SoldeVikHelper.ToDisplayStr(level));
			sb.Append("});");
			SoldeVikHelper.LaunchBrowser(sb.ToString());
		}
	}
}
