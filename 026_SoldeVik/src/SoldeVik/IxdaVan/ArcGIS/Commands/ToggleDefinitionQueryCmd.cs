/*
 * Toggles definition queries on the selected feature layers that support them, using a per-layer
 * history (DefinitionQueryExtensionsHolder) with CurrentIndex and PreviousIndex. A layer counts as
 * checked when its history has CurrentIndex >= 0 or it has a non-blank expression. If any selected
 * layer is checked, DoExecute clears those layers; otherwise it reapplies a stored query to every
 * selected layer that has one. Each processed layer's holder gets the applied index and is saved
 * back to the layer. The document is then marked dirty, and the view is refreshed when an
 * expression changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.DefinitionQuery;
using IxdaVan;

using SoldeVik.IxdaVan.Licensing;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.ArcGIS.Models;
using System.Windows;
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms;
using SoldeVik.Utils.UI.Extensions;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7594B987-17C0-4896-BCA2-9113B932647F")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ToggleDefinitionQueryCmd")]
    public sealed class ToggleDefinitionQueryCmd : SoldeVikPaidCommand
    {
        #region Public constants
        public const string _NAME = "SoldeVik_ToggleDefinitionQueryCmd";
        #endregion

        #region Constructors
        public ToggleDefinitionQueryCmd()
        {
            _name = _NAME;
            _caption = BriteTra.Resources.Resource.ToggleDefinitionQueryCmd_Caption;
            _message = BriteTra.Resources.Resource.ToggleDefinitionQueryCmd_Message;
            _toolTip = BriteTra.Resources.Resource.ToggleDefinitionQueryCmd_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
            VideoId = "";
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Empty when Document is not an IMxDocument, so Checked and Enabled are then false.
        /// </summary>
        private IEnumerable<IFeatureLayer> SelectedLayers
        { get { return (Document as IMxDocument)?.GetSelectedObjects<IFeatureLayer>().Where(DefinitionQueryHelper.SupportsDefinitionQuery) ?? Enumerable.Empty<IFeatureLayer>(); } }
        #endregion

        #region Protected & Internal methods
        public override bool Checked
          => SelectedLayers.Any(IsChecked);

        /// <summary>
        /// True for the first selected layer that has history entries or a non-blank expression; no
        /// selection gives false.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                foreach (var layer in SelectedLayers)
                {
                    var dqesHolder = DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);
                    if (dqesHolder != null)
                    {
                        if (dqesHolder.Count > 0)
                            return true;
                    }
                    string def;
                    if (TryGetDefinition(layer, out def))
                        return true;
                }
                return false;
            }
        }

        protected override void DoExecute()
        {
            int nAffectedLayers = 0;
            int nHappenedErrors = 0;

            try
            {
                var selectedLayers = SelectedLayers.ToList();

                List<IFeatureLayer> undefinedLayers;
                // None checked means turning queries on for all selected layers; otherwise only
                // the checked layers are processed and cleared. Example: A has "POP > 10" and B
                // has nothing, so only A is processed and B is left alone.
                if (!selectedLayers.Any(IsChecked))
                    undefinedLayers = selectedLayers;
                else
                    undefinedLayers = selectedLayers.Where(IsChecked).ToList();

                foreach (var layer in undefinedLayers)
                {
                    int? indexToApply = null;
                    DefinitionQueryExtensionsHolder dqesHolder = DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);
                    string definition;

                    // A live expression means this layer gets cleared (index -1); when
                    // CurrentIndex < 0 that expression is not in the history yet.
                    if (TryGetDefinition(layer, out definition))
                    {
                        indexToApply = -1;
                        if (dqesHolder != null && dqesHolder.CurrentIndex < 0)
                        {
                            // Keep the current definition in the history
                            dqesHolder.Add(DefinitionQueryHelper.GetUniqueQueryName(dqesHolder), definition, null);
                        }
                    }
                    else if (dqesHolder != null)
                    {
                        // With no expression, a CurrentIndex >= 0 points at an entry that is not
                        // applied, so the layer is cleared. Otherwise PreviousIndex is used, else
                        // the last entry (Count 3 gives index 2). With no holder or an empty
                        // history, indexToApply stays null and the layer is skipped.
                        if (dqesHolder.CurrentIndex >= 0)
                            indexToApply = -1;
                        else if (dqesHolder.PreviousIndex >= 0)
                            indexToApply = dqesHolder.PreviousIndex;
                        else if (dqesHolder.Count > 0)
                            indexToApply = dqesHolder.Count - 1;
                    }

                    if (indexToApply != null)
                    {
                        nAffectedLayers++;

                        // TryGetDefinition can leave "" for a blank expression, so it becomes null
                        // to compare equal with a cleared (null) expression below.
                        if (definition != null && definition.Length == 0)
                            definition = null;

                        string existingDefinition = null;
                        // Index -1 keeps existingDefinition null, which clears the expression; a
                        // stored entry is trimmed, and a blank one also becomes null.
                        if (dqesHolder != null && indexToApply.Value >= 0)
                        {
                            existingDefinition = dqesHolder[indexToApply.Value];
                            existingDefinition = existingDefinition?.Trim();
                            if (existingDefinition != null)
                            {
                                if (existingDefinition.Length == 0)
                                    existingDefinition = null;
                            }
                        }

                        // The finally saves the index to the layer even if setting the expression
                        // throws; the exception still reaches the outer finally.
                        try
                        {
                            ((IFeatureLayerDefinition)layer).DefinitionExpression = existingDefinition;
                        }
                        finally
                        {
                            if (dqesHolder != null)
                            {
                                dqesHolder.CurrentIndex = indexToApply.Value;
                                dqesHolder.SaveToLayer(layer, true);
                            }
                        }

                        // Counts layers whose normalized old expression differs from the applied
                        // one; any such layer triggers a refresh.
                        if (!string.Equals(definition, existingDefinition))
                            nHappenedErrors++;
                    }
                }
            }
            finally
            {
                // Runs on exceptions too, so layers counted before a failure still mark the
                // document dirty.
                if (nAffectedLayers > 0)
                    Document.As<IDocumentDirty>()?.SetDirty();
                if (nHappenedErrors > 0)
                    Document.As<IMxDocument>()?.ActiveView?.Refresh();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Same test that Checked uses and that DoExecute uses to split the selection.
        /// </summary>
        private static bool IsChecked(IFeatureLayer layer)
        {
            var dqesHolder = DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);
            if (dqesHolder != null && dqesHolder.CurrentIndex >= 0)
                return true;

            string def;
            return TryGetDefinition(layer, out def);
        }

        /// <summary>
        /// The out value is trimmed and may be null or ""; null, empty and whitespace-only all
        /// return false.
        /// </summary>
        private static bool TryGetDefinition(IFeatureLayer layer, out string definition)
        {
            definition = LayerUtils.GetDefinitionExpression(layer)?.Trim();
            return !string.IsNullOrWhiteSpace(definition);
        }
        #endregion
    }
}
