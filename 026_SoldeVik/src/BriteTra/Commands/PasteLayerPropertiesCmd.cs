/*
 * Pastes a set of previously copied layer properties onto the feature layer or layers selected in
 * the ArcMap table of contents. Enabled and DoExecute apply the same test: something must have
 * been copied into _Copied_Props, and the selection must be a feature layer, or an ISet holding
 * feature layers, that PasteLayerEditor.IsPasteAllowed accepts. Before pasting, TryValidateLayers
 * groups the target layers by each editor in CopyAppliedToTypes and shows them in a confirmation
 * dialog. The paste into _Copied_Props runs only when the user confirms with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common;
using SoldeVik.Utils.ArcMap;
using BriteTra.Resources;

namespace BriteTra.Commands
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("1b7cc5d1-e04f-4cd1-bce8-c5636ed0a5bc")]
	[ProgId("BriteTra.Commands.PasteLayerPropertiesCmd")]
	public sealed class PasteLayerPropertiesCmd : SoldeVikBaseCommand
	{
		public const string _Name = "SoldeVik_PasteLayerPropertiesCmd";

		public PasteLayerPropertiesCmd()
		{
			_name = "SoldeVik_PasteLayerPropertiesCmd_Name";
			_caption = Resource.PasteLayerPropertiesCmd_Caption;
			_toolTip = Resource.PasteLayerPropertiesCmd_ToolTip;
			_message = Resource.PasteLayerPropertiesCmd_Message;
			_bitmap = Properties.Resources.paste_properties;

		}

		/// <summary>
		/// A single selected feature layer is judged on its own; a multi-selection is enabled if at
		/// least one of its feature layers allows pasting.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (Application == null)
					return false;

				if (!_Copied_Props.Copied)
					return false;

				var mapDoc = (Application.Document as IMxDocument);

				if (mapDoc == null)
					return false;

				var selectedItem = mapDoc.SelectedItem;

				var layer = selectedItem as IFeatureLayer;

				if (layer != null)
				{
					return PasteLayerEditor.IsPasteAllowed(layer);
				}

				var set = selectedItem as ISet;

				if (set == null)
					return false;

				return SoldeVik.Utils.ArcMap.AppUtils.ToEnumerable(set).OfType<IFeatureLayer>().Any(PasteLayerEditor.IsPasteAllowed);
			}
		}

		protected override void DoExecute()
		{
			if (Application == null)
				return;

			if (!_Copied_Props.Copied)
				return;

			var mapDoc = (Application.Document as IMxDocument);
			if (mapDoc == null)
				return;

			var selectedItem = mapDoc.SelectedItem;

			if (selectedItem == null)
				return;

			var layer = selectedItem as IFeatureLayer;

			// When the single-layer paste is cancelled in the dialog, execution still goes on to
			// the ISet check below.
			if (layer != null && PasteLayerEditor.IsPasteAllowed(layer))
			{
				if (TryValidateLayers(new [] { layer }))
				{
					_Copied_Props.Paste(Application, layer);
				}
			}

			var set = selectedItem as ISet;

			if (set == null) return;

			// Non-feature items and layers that refuse pasting are left out before validation, so
			// the dialog lists only candidate layers.
			var layers = SoldeVik.Utils.ArcMap.AppUtils.ToEnumerable(set).OfType<IFeatureLayer>().Where(PasteLayerEditor.IsPasteAllowed).ToList();

			if (TryValidateLayers(layers))
			{
				_Copied_Props.Paste(Application, layers);
			}
		}

		bool TryValidateLayers(IEnumerable<IFeatureLayer> layers)
		{
			// Both groupings run over the same layers and editors with opposite predicates, so
			// each layer/editor pair lands in exactly one of the two dictionaries.
			var compatibleLayers = ValidationByLayer(layers, _Copied_Props.CopyAppliedToTypes, (x, y) => x.Is_Paste_Editor_Allowed(y));
			var incompatibleLayers = ValidationByLayer(layers, _Copied_Props.CopyAppliedToTypes, (x, y) => !x.Is_Paste_Editor_Allowed(y));

			using (var dlg = new BriteTra.UI.Dialogs.PasteLayerPropertiesForm())
			{
				dlg.Text = Caption;

				// With no compatible pair the dialog's OK state is off, although the incompatible
				// list is still shown.
				dlg.IsOK = compatibleLayers.Count > 0;

				// Adds a coloured bold heading, then each editor caption indented 10, then that
				// editor's layers checked and indented 20; BuildList is called after each group.
				Action<String, Color, Dictionary<PasteLayerEditor, ISet>> set = (str, color, dict) =>
				{
					var di = dlg.GetItem(str);
					di.Color = color;
					di.Font = new Font(di.Font, FontStyle.Bold | FontStyle.Underline);

					foreach (var item in dict)
					{
						di = dlg.GetItem(item.Key.Caption);
						di.Color = color;
						di.Indent = 10;
						foreach (var layer in AppUtils.ToEnumerable(item.Value).OfType<IFeatureLayer>())
						{
							di = dlg.GetItem(layer.Name);
							di.Color = color;
							di.Checked = true;
							di.Indent = 20;
						}
					}

					dlg.BuildList();
				};

				// Red "not applicable" entries are added before green "applicable" ones.
				if (incompatibleLayers.Count > 0)
				{
					set(Resource.PasteLayerPropertiesCmd_Properties_Are_Not_Applicable, Color.Red, incompatibleLayers);
				}

				if (compatibleLayers.Count > 0)
				{
					set(Resource.PasteLayerPropertiesCmd_Properties_Are_Applicable, Color.Green, compatibleLayers);
				}

				if (dlg.ShowDialog(Owner) == DialogResult.OK)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a map from editor to the set of layers for which func is true, e.g. layers A,B
		/// with E1 accepting only A gives {E1:{A}}; empty input gives an empty map.
		/// </summary>
		static Dictionary<PasteLayerEditor, ISet> ValidationByLayer(IEnumerable<IFeatureLayer> layers, 
			IEnumerable<PasteLayerEditor> editors,
			Func<PasteLayerEditor, IFeatureLayer, bool> func)
		{
			var dict = new Dictionary<PasteLayerEditor, ISet>();
			ISet set = null;
			foreach (var layer in layers)
			{
				foreach (var editor in editors)
				{
					if (func(editor, layer))
					{
						// A set is created only on an editor's first match, so editors that match
						// no layer are absent from the result.
						if (!dict.TryGetValue(editor, out set))
						{
							dict[editor] = set = new SetClass();
						}
						set.Add(layer);
					}
				}
			}
			return dict;
		}
	}
}
