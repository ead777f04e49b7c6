/*
 * Applies the layer properties held in LayerPropertyRegistry's clipboard to the layers or
 * standalone tables selected in the ArcMap table of contents, as a COM-visible command. Enabled
 * checks the same preconditions that DoExecute relies on: an application, clipboard data, an
 * IMxDocument, and a selection that is, or is a set containing, a feature, raster, mosaic or group
 * layer or a standalone table. DoExecute collects the selection into a list, and DoPasteDialog
 * uses GetCategoryToMap to split it into applicable and non-applicable entries for each copied
 * property tool and shows both in a confirmation form. Only when that form returns OK is
 * ShowLayersInTable called with the same selection and clipboard content, and the run result is
 * then recorded in StatisticsRegistry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;
using BriteTra.Resources;
using BriteTra.UI.Dialogs;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Represents Paste Layer Properties Tool in ArcGIS.
    /// </summary>
    [Guid("1b7cc5d1-e04f-4cd1-bce8-c5636ed0a5bc")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.PasteLayerPropertiesCmd")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class PasteLayerPropertiesCmd : SoldeVikPaidCommand
    {
        #region Public fields

        // ReSharper disable once InconsistentNaming
        public const string _Name = "SoldeVik_PasteLayerPropertiesCmd";

        #endregion

        #region Constructors

        public PasteLayerPropertiesCmd()
        {
            // ImageManager looks up the bitmap by _name, so _name must be assigned before the
            // bitmap on the last line of this constructor.
            base._name = IxdaVanRes.PasteLayerPropertiesCmd_Caption;
            base._caption = Resource.PasteLayerPropertiesCmd_Caption;
            base._message = Resource.PasteLayerPropertiesCmd_Message;
            base._toolTip = Resource.PasteLayerPropertiesCmd_ToolTip;
            base.VideoId = Resource.CopyLayerPropertiesCmdVideoId;
            base._bitmap = ImageManager.GetBitmap(_name);
        }

        #endregion

        #region Public properties

        public override string StatisticsName
        {
            // Key under which DoExecute records the Successful or Unsuccessful run result.
            get { return "UI/Commands/PasteLayerProperties"; }
        }

        /// <summary>
        /// Gets a value indicating whether the command is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool Enabled
        {
            get
            {
                if (Application == null)
                    return false;

                // Without copied properties there is nothing to paste, so the command stays
                // disabled.
                if (LayerPropertyRegistry.Instance.HasClipboardData == false)
                    return false;

                IMxDocument axDocument = Document as IMxDocument;
                if (axDocument == null)
                    return false;

                // The selection is either a single item, tested directly below, or an ISet of
                // several items, tested after that.
                object selected = axDocument.GetSelectedObject<object>();
                if (selected is IFeatureLayer ||
                    selected is IRasterLayer ||
                    selected is IMosaicLayer ||
                    selected is IGroupLayer ||
                    selected is IStandaloneTable)
                    return true;

                ISet selectedSet = selected as ISet;
                if (selectedSet == null)
                    return false;

                // The set is copied into an array once so that each type test below can reuse it;
                // one supported member is enough to enable the command, even if the others are
                // unsupported.
                object[] selectedSetA = selectedSet.AsEnumerable().OfType<object>().ToArray();
                if (selectedSetA.OfType<IFeatureLayer>().Any())
                    return true;
                if (selectedSetA.OfType<IRasterLayer>().Any())
                    return true;
                if (selectedSetA.OfType<IMosaicLayer>().Any())
                    return true;
                if (selectedSetA.OfType<IGroupLayer>().Any())
                    return true;

                return selectedSetA.OfType<IStandaloneTable>().Any();
            }
        }

        /// <summary>
        /// Occurs when the command is clicked.
        /// </summary>
        protected override void DoExecute()
        {
            if (Application == null)
                return;

            if (LayerPropertyRegistry.Instance.HasClipboardData == false)
                return;

            IMxDocument axDocument = Document as IMxDocument;
            // The loop body runs at most once because every path inside it returns, so it acts as
            // a guarded block around the non-null document.
            while (axDocument != null)
            {
                object selected = axDocument.GetSelectedObject<object>();
                if (selected == null)
                    return;

                List<object> selectedA = null;
                if (selected is IFeatureLayer ||
                    selected is IRasterLayer ||
                    selected is IMosaicLayer ||
                    selected is IGroupLayer ||
                    selected is IStandaloneTable)
                {
                    // ReSharper disable once UseObjectOrCollectionInitializer
                    selectedA = new List<object> {selected};
                }
                else if (selected is ISet)
                {
                    // Set members of any type are kept here; whether a property applies to them is
                    // decided later by IsLayerSupported in DoPasteDialog.
                    selectedA = ((ISet) selected).AsEnumerable().OfType<object>().ToList();
                }
                // Covers a selection that is neither a supported single item nor a set, and also
                // an empty set.
                if (selectedA == null || selectedA.Count <= 0)
                    return;
                try
                {
                    // The clipboard content is read once so that the dialog and ShowLayersInTable
                    // work from the same collection.
                    HandlerCollection copiedLayerProperties = LayerPropertyRegistry.Instance.ClipboardContent;
                    if (DoPasteDialog(selectedA.ToArray(), copiedLayerProperties))
                        LayerPropertyRegistry.Instance.ShowLayersInTable(Application, selectedA, copiedLayerProperties);

                    // Successful is also recorded when the user cancels the dialog; only an
                    // exception records Unsuccessful.
                    StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult,
                        RunResultType.Successful);
                }
                catch (Exception exception)
                {
                    // Exceptions are logged and recorded rather than passed on to ArcMap.
                    Logger.Error(exception, "SoldeVik_PasteLayerPropertiesCmd.OnClick");
                    StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult,
                        RunResultType.Unsuccessful);
                }
                return;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns true only when the user closes the confirmation form with OK.
        /// </summary>
        private bool DoPasteDialog(object[] selectedA, HandlerCollection copiedLayerProperties)
        {
            // The two predicates are exact opposites, so each pairing of tool and member lands in
            // exactly one map, although one member may appear under several tools and in both
            // maps. For example, with layers A and B, where tool T1 supports both and T2 supports
            // only A, accepted is {T1:{A,B}, T2:{A}} and rejected is {T2:{B}}.
            Dictionary<LayerPropertiesTool, ISet> acceptedDictionary = PasteLayerPropertiesCmd.GetCategoryToMap(selectedA, copiedLayerProperties, (
                (layerProp, mapMember)
                    => layerProp.IsLayerSupported(mapMember)));
            Dictionary<LayerPropertiesTool, ISet> rejectedDictionary = PasteLayerPropertiesCmd.GetCategoryToMap(selectedA, copiedLayerProperties, (
                (layerProp, mapMember)
                    => !layerProp.IsLayerSupported(mapMember)));

            using (PasteLayerPropertiesForm form = new PasteLayerPropertiesForm())
            {
                form.Text = Caption;

                // Writes one section: a bold, underlined header, then each tool caption indented
                // by 10, then that tool's member names as bullets indented by 20, all in the given
                // colour, followed by a blank line.
                Action<string, System.Drawing.Color, Dictionary<LayerPropertiesTool, ISet>> effect
                    // ReSharper disable once RedundantDelegateCreation
                    = new Action<string, System.Drawing.Color, Dictionary<LayerPropertiesTool, ISet>>((header, color, categoryMap) =>
                    {
                        PasteLayerPropertiesForm.RichTextSelection headerRange = form.AppendLineRange(header);
                        headerRange.Color = color;
                        headerRange.Font = new System.Drawing.Font(headerRange.Font,
                            System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);

                        foreach (KeyValuePair<LayerPropertiesTool, ISet> pair in categoryMap)
                        {
                            PasteLayerPropertiesForm.RichTextSelection categoryRange = form.AppendLineRange(pair.Key.Caption);
                            categoryRange.Color = color;
                            categoryRange.Indent = 10;

                            // Layers are listed before tables; a member that is neither an ILayer
                            // nor an IStandaloneTable is placed in the map but is not listed.
                            foreach (ILayer layer in pair.Value.AsEnumerable().OfType<ILayer>())
                            {
                                PasteLayerPropertiesForm.RichTextSelection layerRange = form.AppendLineRange(layer.Name);
                                layerRange.Color = color;
                                layerRange.Bullet = true;
                                layerRange.Indent = 20;
                            }

                            foreach (IStandaloneTable table in pair.Value.AsEnumerable().OfType<IStandaloneTable>())
                            {
                                PasteLayerPropertiesForm.RichTextSelection tableRange = form.AppendLineRange(table.Name);
                                tableRange.Color = color;
                                tableRange.Bullet = true;
                                tableRange.Indent = 20;
                            }
                        }

                        form.AppendNewLine();
                    });
                // The non-applicable section, in red, is written above the applicable one.
                if (rejectedDictionary.Count > 0)
                    effect(Resource.PasteLayerPropertiesCmd_Properties_Are_Not_Applicable, System.Drawing.Color.Red,
                        rejectedDictionary);

                // The OK button is enabled only when at least one pairing of tool and member is
                // applicable.
                form.OkButtonEnabled = acceptedDictionary.Count > 0;
                if (acceptedDictionary.Count > 0)
                    effect(Resource.PasteLayerPropertiesCmd_Properties_Are_Applicable, System.Drawing.Color.Green,
                        acceptedDictionary);

                if (form.ShowDialog(Owner) == System.Windows.Forms.DialogResult.OK)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps each tool to the set of members for which the acceptable predicate returns true. A
        /// tool that matches no member gets no entry, so Count is the number of tools with at least
        /// one member, and empty input gives an empty map.
        /// </summary>
        private static Dictionary<LayerPropertiesTool, ISet> GetCategoryToMap(IEnumerable<object> mapMembers,
            IEnumerable<LayerPropertiesTool> categories,
            Func<LayerPropertiesTool, object, bool> acceptable)
        {
            Dictionary<LayerPropertiesTool, ISet> categoryMap = new Dictionary<LayerPropertiesTool, ISet>();
            // The tools are materialized once here instead of being enumerated again for every
            // member.
            LayerPropertiesTool[] categoriesA = categories.ToArray();
            foreach (object mapMember in mapMembers)
            {
                for (int i = 0; i < categoriesA.Length; ++i)
                {
                    LayerPropertiesTool layerProp = categoriesA[i];
                    if (!acceptable(layerProp, mapMember))
                        continue;

                    ISet categorySet;
                    // A member set is created only when a tool has its first match.
                    if (categoryMap.TryGetValue(key: layerProp, value: out categorySet) == false)
                        categoryMap[layerProp] = categorySet = new SetClass();

                    categorySet.Add(mapMember);
                }
            }
            return categoryMap;
        }

        #endregion
    }
}
