/*
 * Defines a tool registered as customizable in the Components group, giving its base a name from
 * StringLookup.Decrypt and exposing one customizable flag.
 */
using System;

using ESRI.ArcGIS.ArcMapUI;

using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools {
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
	internal sealed class XtStartEditingSelectedLayerTool : XtBaseSimpleTool {
		public XtStartEditingSelectedLayerTool() : base(global::StringLookup.Decrypt("THE_NAME", 62468)) {
		}

		/// <summary>
		/// A plain auto-property with no logic of its own, flagged customizable with the argument
		/// true.
		/// </summary>
		[XtCustomizableProperty(true)]
		public Boolean SelectedLayerIsOnlySelectable { get; set; }
	}
}
