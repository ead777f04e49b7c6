/*
 * Adds ArcMap commands that are registered through COM. One command opens a definition-query
 * manager dialog. Two commands draw temporary overlays on features: direction arrows along curves,
 * and the vertices of shapes. Three commands open polygon and polyline smoothing or simplifying
 * dialogs. In each drawing command, `InitializeDrawGeometry` builds the symbol fields that
 * `DrawFeature` reads, so it must run before any feature is drawn.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands {
	using System;
	using System.Linq;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Display;
	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Framework;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;
	using SoldeVik.Utils.Configurator.Configs;
	using SoldeVik.Utils.Configurator.Configs.Base;
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Core.Utilities;
	using SoldeVik.IxdaVan.Statistics;
	using SoldeVik.IxdaVan.Tools;
	using SoldeVik.IxdaVan.Tools.SimplifyPolygons;
	using SoldeVik.IxdaVan.UI.Common;
	using SoldeVik.IxdaVan.UI.Images;
	using SoldeVik.IxdaVan.UI.ViewModel;
	using SoldeVik.IxdaVan.UI.View;
	using System.Runtime.InteropServices;
	using BriteTra.Resources;
	
	/// <summary>
	/// The `ProgId` and `Guid` give the class its COM identity, which ArcMap uses to locate the
	/// command.
	/// </summary>
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ShowDefinitionQueryManagerCmd"), ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("75e1f6b6-ac9e-44cd-bec0-f9ff2835ad5d")]
	public sealed class ShowDefinitionQueryManagerCmd : SoldeVikPaidCommand {
		public const String _NAME = "ShowDefinitionQueryManagerCmd";
		/// <summary>
		/// Built in `OnCreate` from the hosting application.
		/// </summary>
		private BriteTra.DefinitionQuery.DefinitionQueryManager _definitionQueryManager;
		
		public ShowDefinitionQueryManagerCmd() {
			this._name = _NAME;
			this._caption = Resource.ShowDefinitionQueryManagerCmd_Caption;
			this._message = Resource.ShowDefinitionQueryManagerCmd_Message;
			this._toolTip = Resource.ShowDefinitionQueryManagerCmd_Tooltip;
			this._bitmap = ImageManager.GetBitmap(this._name);
			this.VideoId = "doc_getting_started_unique_values_manager";
		}
		
		public override String StatisticsName {
			get { return XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name; }
		}
		
		/// <summary>
		/// Returns true only when there is a document, it can be wrapped, the wrapper has a focus
		/// map, and at least one layer passes `IsAppropriate`; `Any` stops at the first matching
		/// layer.
		/// </summary>
		public override Boolean Enabled {
			get {
				IDocument idoc = Document;
				if (idoc == null)
					return false;
				IXtDocument xtDoc = 
					XtAoFactory.Instance.ConstructXtDocument(Document);		
				if (xtDoc == null)
					return false;
				IXtMap map = xtDoc.FocusMap;
				if (map == null)
					return false;
				var layers = map.Layers;
				if (layers == null || !layers.Any(XtDefinitionQueryManagerTool.IsAppropriate))
					return false;
				return true;
			}
		}
		
		protected override void OnCreate() {
			this._definitionQueryManager = new BriteTra.DefinitionQuery.DefinitionQueryManager(this.Application);
		}

		/// <summary>
		/// The IO provider is tied to the window, and the view model wraps a fresh document; the
		/// `using` block disposes the view model once `ShowDialog` returns.
		/// </summary>
		protected override void DoExecute() {			
			XtDefinitionQueryManagerWindow dialog = new XtDefinitionQueryManagerWindow();
			XtDqmIOProvider ioProvider = new XtDqmIOProvider(dialog);
			using (XtDefinitionQueryManagerVM vm = new XtDefinitionQueryManagerVM(
				XtAoFactory.Instance.ConstructXtDocument(Document), ioProvider))
			{
				dialog.DataContext = vm;
				// Open-time tracking starts before the dialog is shown.
				global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);
				Boolean withoutLeftPanel = !XtUIManager.ShowLeftPanelInDialogs;
				// The flag is recorded only when the left panel is hidden, so the stored value is
				// always true.
				if (withoutLeftPanel) {
					global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName,
						StatisticsPropertyType.ShowWithoutLeftPanel, withoutLeftPanel);
				}

				SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(StatisticsName, dialog, base.Owner.Handle);
			}
		}
	}
	
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ShowDirectionsCmd"), ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("61FA878F-778D-47C2-AA88-7A8D22D297AD")]
	public sealed class ShowDirectionsCmd : ShowCmdBase {
		#region Constants
		
		public const String _NAME = "ShowDirections";
		
		#endregion //Constants
		
		#region Constructors
		
		public ShowDirectionsCmd() {
			this._name = _NAME;
			// The cast throws `InvalidCastException` if the config entry is not a `TopConfig`.
			TopConfig cfg = (TopConfig)Configs.Instance.ShowDirections; 
			this._caption = cfg.Name;
			this._message = cfg.Message;
			this._toolTip = cfg.ToolTip;
			this._bitmap = ImageManager.GetBitmap(_NAME);
		}
		
		#endregion //Constructors
		
		#region Overriden Properties
		
		protected override String DrawingCaption {
			get { return BriteTra.Resources.Resource.ShowDirectionsCmd_DrawCaption; }
		}
		
		#endregion //Overriden Properties
		
		#region Overriden Methods
		
		/// <summary>
		/// Arrow size, color and spacing come from the shared tool settings; `_interval` is in
		/// points and is converted per display in `DrawFeature`.
		/// </summary>
		protected override void InitializeDrawGeometry() {
			var tool = XtSingleton<XtShowDirectionsTool>.Instance;
			_arrowMarkerSymbol = new ArrowMarkerSymbolClass() {
				Size = tool.ArrowSymbolSize,
				Color = ColorFactory.Instance.CreateColor(tool.ArrowColor)
			};
			_interval = tool.Interval;
		}
		
		/// <summary>
		/// Only polyline and polygon classes pass, so every feature that reaches `DrawFeature`
		/// should have a curve shape.
		/// </summary>
		protected override Boolean IsFeatureLayerAcceptable(IFeatureLayer featureLayer) {
			if (featureLayer == null)
				return false;
			if (!SoldeVik.Utils.AL.LayerChecker.IsLayerValid(featureLayer, true))
				return false;
			var featureClass = GetFeatureClass(featureLayer);
			if (featureClass == null)
				return false;
			esriGeometryType shapeType = featureClass.ShapeType;
			if (shapeType == esriGeometryType.esriGeometryPolyline)
				return true;
			if (shapeType == esriGeometryType.esriGeometryPolygon)
				return true;
			return false;
		}
		
		protected override void DrawFeature(
				IFeature feature,
				IDisplay display,
				ITrackCancel trackCancel) {
			var curve = feature.Shape as ICurve;
			if (curve == null)
				return;
			// `FromPoints` converts the point spacing into map units at the current display scale,
			// so arrows stay evenly spaced on screen at any zoom.
			double interv = display.DisplayTransformation.FromPoints(_interval);
			double length = curve.Length;
			// On short curves the spacing halves the length, which still yields arrows. Example:
			// interval 100, length 60 gives spacing 30, with arrows at 15 and 45.
			if (interv > length)
				interv = length / 2;
			var line = new LineClass();
			var point = new PointClass();
			// Starting at half the spacing centres the arrows. Example: length 300, spacing 100
			// gives arrows at 50, 150 and 250.
			double dist = interv / 2;
			ISymbol symbol = _arrowMarkerSymbol as ISymbol;
			while (dist < length) {
				// Cancellation is checked before each arrow, and the exception aborts drawing of
				// the remaining features.
				if (!trackCancel.Continue())
					throw new OperationCanceledException();
				// With `asRatio` false, `dist` is an absolute distance along the curve; the
				// tangent line starts at the point at `dist` and is one tenth of the spacing long.
				curve.QueryTangent(
					esriSegmentExtension.esriNoExtension,
					dist,
					false,
					interv / 10,
					line);
				// `Angle` is in radians and the marker expects degrees. The shared symbol is
				// rotated for every arrow, so it must be set on the display again after each
				// change.
				_arrowMarkerSymbol.Angle = 180 * line.Angle / Math.PI;
				display.SetSymbol(symbol);
				line.QueryFromPoint(point);
				display.DrawPoint(point);
				dist += interv;
			}
		}
		
		#endregion //Overriden Methods
		
		#region Fields
		
		private IArrowMarkerSymbol _arrowMarkerSymbol;
		private Double _interval;
		
		#endregion //Fields
	}
	
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ShowNodesCmd"), Guid("D886455D-4A87-45D9-B1F8-31B4317AA6FF")]
	[ClassInterface(ClassInterfaceType.None), ComVisible(true)]
	public sealed class ShowNodesCmd : ShowCmdBase {
		#region Constants
		
		public const String _NAME = "ShowNodes";
		
		#endregion //Constants
		
		#region Constructors
		
		public ShowNodesCmd() {
			this._name = _NAME;
			TopConfig cfg = (TopConfig)Configs.Instance.ShowNodes; 
			this._caption = cfg.Name;
			this._message = cfg.Message;
			this._toolTip = cfg.ToolTip;
			this._bitmap = ImageManager.GetBitmap(_NAME);
		}
		
		#endregion //Constructors
		
		#region Overriden Properties
		
		protected override String DrawingCaption {
			get { return BriteTra.Resources.Resource.ShowNodesCmd_DrawCaption; }
		}
		
		#endregion //Overriden Properties
		
		#region Overriden Methods
		
		/// <summary>
		/// Interior vertices use the simple marker, and endpoints use the special marker.
		/// </summary>
		protected override void InitializeDrawGeometry( ) {
			var tool = XtSingleton<XtShowNodesTool>.Instance;
			_nodeSymbol = new SimpleMarkerSymbolClass() {
				Style = tool.SimpleMarkerSymbol.Style,
				Size = tool.SimpleMarkerSymbol.Size,
				Color = ColorFactory.Instance.CreateColor(tool.SimpleMarkerSymbol.Color)
			};
			_anchorSymbol = new SimpleMarkerSymbolClass() {
				Style = tool.SpecialMarkerSymbol.Style,
				Size = tool.SpecialMarkerSymbol.Size,
				Color = ColorFactory.Instance.CreateColor(tool.SpecialMarkerSymbol.Color)
			};
		}
		
		/// <summary>
		/// Any geometry type is accepted when the layer is valid and has a feature class.
		/// </summary>
		protected override Boolean IsFeatureLayerAcceptable( IFeatureLayer featureLayer ) {
			if (featureLayer == null)
				return false;
			if (SoldeVik.Utils.AL.LayerChecker.IsLayerValid(featureLayer, true))
				return GetFeatureClass(featureLayer) != null;
			return false;
		}
		
		protected override void DrawFeature(
				IFeature feature,
				IDisplay display,
				ITrackCancel trackCancel) {
			IGeometry geom = feature.Shape;
			// Shapes that expose a point collection are drawn vertex by vertex; types not listed
			// here, and point-collection casts that fail, draw nothing.
			switch (geom.GeometryType) {
			case esriGeometryType.esriGeometryMultipoint:
			case esriGeometryType.esriGeometryPolyline:
			case esriGeometryType.esriGeometryPolygon:
			case esriGeometryType.esriGeometryPath:
			case esriGeometryType.esriGeometryMultiPatch:
			case esriGeometryType.esriGeometryRing:
			case esriGeometryType.esriGeometryTriangleStrip:
			case esriGeometryType.esriGeometryTriangleFan:
				IPointCollection pc = geom as IPointCollection;
				if (pc == null)
					return;
				var point = new PointClass();
				// Indices run over the whole collection, so in a multipart shape only the overall
				// first and last vertices get the anchor symbol, not the ends of each part.
				// Example: 4 points mark indices 0 and 3 as anchors, and 1 and 2 as nodes.
				for (int i = 0, count = pc.PointCount; i < count; i++) {
					if (!trackCancel.Continue())
						throw new OperationCanceledException();
					pc.QueryPoint(i, point);
					if (i == 0 || i == count - 1)
						display.SetSymbol(_anchorSymbol);
					else
						display.SetSymbol(_nodeSymbol);
					display.DrawPoint(point);
				}
				break;
			// A lone point is drawn with the node symbol and is not checked for cancellation.
			case esriGeometryType.esriGeometryPoint:
				display.SetSymbol(_nodeSymbol);
				display.DrawPoint(geom);
				break;
			}
		}
		
		#endregion //Overriden Methods
		
		#region Fields
		
		private ISymbol _nodeSymbol;
		private ISymbol _anchorSymbol;
		
		#endregion //Fields
	}

	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SmoothPolygonsCmd"), ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("25D1FB3E-7534-4895-90D9-FDE80E709B98")]
	public sealed class SmoothPolygonsCmd : SoldeVikPaidCommand {
		
		/// <summary>
		/// The tool singleton is passed to the base, and `DoExecute` later hands `_xtTool` to the
		/// view model.
		/// </summary>
		public SmoothPolygonsCmd()
			: base(XtSingleton<XtSmoothPolygonsTool>.Instance) {
		}
		
		/// <summary>
		/// Requires only an ArcMap document with a focus map; unlike the definition-query command,
		/// it does not inspect the layers.
		/// </summary>
		public override Boolean Enabled {
			get {
				var mxDoc = Document as IMxDocument;
				return mxDoc != null && mxDoc.FocusMap != null;
			}
		}
		
		/// <summary>
		/// `ShowToolDialog` supplies the document to the lambda, which builds the view model for
		/// the dialog.
		/// </summary>
		protected override void DoExecute() {
			ShowToolDialog(
				doc => { return new XtSmoothPolygonsVM(_xtTool, doc); });
		}
		
	}
	
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SimplifyPolygonsCmd"), ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("347BA74A-8235-459C-A35B-11F4F93CDD86")]
	public sealed class SimplifyPolygonsCmd : SoldeVikPaidCommand {
		
		public SimplifyPolygonsCmd()
			: base(XtSingleton<XtSimplifyPolygonsTool>.Instance) {
		}
		
		public override Boolean Enabled {
			get {
				var mxDoc = Document as IMxDocument;
				return mxDoc != null && mxDoc.FocusMap != null;
			}
		}
		
		/// <summary>
		/// Same flow as smoothing, but with the simplify view model.
		/// </summary>
		protected override void DoExecute() {
			ShowToolDialog(
				doc => { return new XtSimplifyPolygonsVM(_xtTool, doc); });
		}
		
	}
	
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SmoothPolylinesCmd"), ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("AD825486-3CB8-4C03-A164-8B14C4811DB0")]
	public sealed class SmoothPolylinesCmd : SoldeVikFreeCommand {
		
		public SmoothPolylinesCmd()
			: base(XtSingleton<XtSmoothPolylinesTool>.Instance) {
		}
		
		/// <summary>
		/// Same enabling rule as the polygon commands.
		/// </summary>
		public override Boolean Enabled {
			get {
				var mxDoc = Document as IMxDocument;
				return mxDoc != null && mxDoc.FocusMap != null;
			}
		}
		
		/// <summary>
		/// The factory builds the polyline smoothing view model from the tool and the supplied
		/// document.
		/// </summary>
		protected override void DoExecute() {
			ShowToolDialog(
				doc => { return new XtSmoothPolylinesVM(_xtTool, doc); });
		}
		
	}
}
