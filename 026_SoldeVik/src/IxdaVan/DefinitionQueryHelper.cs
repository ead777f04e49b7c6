/*
 * Static helpers that manage definition queries on feature layers through a
 * DefinitionQueryExtensionsHolder fetched from the layer. BuildDefinitionQuery turns the current
 * selection into a query, and AddDefinitionQuery stores a query and can mark it current. Activate
 * writes a stored expression, or none for a negative index, into the layer's DefinitionExpression
 * and records the index. Names are made unique by finding the highest numeric suffix among
 * existing names. Changing the expression marks the ArcMap document dirty and, only when the
 * expression actually differs, refreshes the active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.UI;
using BriteTra.DefinitionQuery;
using BriteTra.Resources;
using ArcGisUtils = SoldeVik.Utils.AL.ArcGisUtils;
using LayerUtils = SoldeVik.Utils.AL.LayerUtils;

namespace IxdaVan
{
  static class DefinitionQueryHelper
  {
    #region Static Methods

    public static BriteTra.DefinitionQuery.DefinitionQuery BuildDefinitionQuery(IFeatureLayer layer, string name = null)
    {
      if (layer == null)
        throw new ArgumentNullException("layer");

      EnsureIsValidLayerType(layer);

      if (name == null)
        name = String.Empty;

      ISelectionSet selectionSet = LayerUtils.GetSelectionSet(layer);
      if ((selectionSet == null) || (selectionSet.Count == 0))
        return null;

      // Exactly 2000 selected features still pass; 2001 or more show a warning and yield no query.
      if (selectionSet.Count > 2000)
      {
        ShowTooManySelectedFeaturesMessageBox();
        return null;
      }
      
      string expression = LayerUtils.GetSelectionExpression(layer);
      if (String.IsNullOrWhiteSpace(expression))
        return null;

      return new BriteTra.DefinitionQuery.DefinitionQuery(name, expression, null);
    }

    public static void Activate(IFeatureLayer layer, int expressionIndex)
    {
      if (layer == null)
        throw new ArgumentNullException("layer");

      EnsureIsValidLayerType(layer);

      DefinitionQueryExtensionsHolder expressionManager = DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);

      // Get the current definition expression from the layer and preserve it for later

      string currentLayerExpression = ((IFeatureLayerDefinition)layer).DefinitionExpression;
      // Blank or whitespace-only expressions are normalized to null on both sides, so the later
      // comparison treats an empty and a missing expression as equal and skips the refresh.
      currentLayerExpression = currentLayerExpression == null ? null : currentLayerExpression.Trim();
      if (String.IsNullOrEmpty(currentLayerExpression))
        currentLayerExpression = null;

      // Determine the definition expression to set
      string expressionToSet = (expressionIndex < 0)
        ? null
        : expressionManager[expressionIndex];
      expressionToSet = expressionToSet == null ? null : expressionToSet.Trim();
      if (String.IsNullOrEmpty(expressionToSet))
        expressionToSet = null;

      // The finally block records the requested index even when setting the expression or marking
      // the document dirty throws.
      try
      {
        ((IFeatureLayerDefinition)layer).DefinitionExpression = expressionToSet;
        UpdateDependentUI();
      }
      finally
      {
        expressionManager.CurrentIndex = expressionIndex;
      }

      // As a convenience refresh the current display in the MxDocument

      if (!String.Equals(currentLayerExpression, expressionToSet))
        RefreshMxView();
    }
    public static void ActivateLastQuery(IFeatureLayer layer)
    {
      DefinitionQueryExtensionsHolder expressionManagerFromLayer = DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);
      if (expressionManagerFromLayer == null || expressionManagerFromLayer.Count <= 0)
        return;
      DefinitionQueryHelper.Activate(layer, expressionManagerFromLayer.Count - 1);
    }
    public static void DeactivateQuery(IFeatureLayer layer)
    {
      Activate(layer, -1);
    }
    public static bool SupportsDefinitionQuery(ILayer layer)
    {
      return (layer is IFeatureLayerDefinition) && (layer is ILayerExtensions);
    }

    static void EnsureIsValidLayerType(IFeatureLayer layer)
    {
      if (!SupportsDefinitionQuery(layer))
        throw new ArgumentException("The layer is of an unsupported type", "layer");
    }

    static void ShowTooManySelectedFeaturesMessageBox()
    {
      IApplication app = ArcGisUtils.Application;
      if (app == null)
        return;
      IWin32Window owner = Win32Window.From(app);
      if (owner == null)
        return;
      MessageBox.Show(owner,
        String.Format(Resource.DefinitionQueryManager_TooManySelectedFeatures, 2000),
        Resource.IxdaVanName,
        MessageBoxButtons.OK,
        MessageBoxIcon.Hand);
    }

    /// <summary>
    /// Returns the largest integer captured by the first group of copyNamePattern across the names.
    /// It returns 0 when the names are null or empty, when nothing matches, or when a group fails
    /// to parse, for example a digit run too long for int.
    /// </summary>
    public static int GetMaxNumberSuffix
      (IEnumerable<string> definitionQueryNames, string copyNamePattern)
    {
      Regex regex = new Regex(copyNamePattern, RegexOptions.IgnoreCase);
      // Get a copy number from a match group if the match is both successful and has at 
      // least two groups. Amazingly (i.e. sadly), the Groups.Count on a match when 
      // nothing matched is 1!
      IEnumerable<int> copyNumbers = definitionQueryNames == null || !definitionQueryNames.Any()
        ? (IEnumerable<int>)(new int[] { 0 })
        : from m in definitionQueryNames.Select(n => regex.Match(n))
          where m != null && m.Success && m.Groups.Count > 1
          select (((Func<int>)(() =>
            {
              int copyNumber;
              return int.TryParse(m.Groups[1].Value, out copyNumber) ? copyNumber : 0;
            }))());
      // Any() guards Max(), which would throw on the empty sequence left when no name matches.
      return copyNumbers.Any() ? copyNumbers.Max() : 0;
    }

    public static string CreateUniqueName(IEnumerable<string> layerDefinitionQueryNames, string template = "")
    {
      if (string.IsNullOrEmpty(template))
        template = BriteTra.Resources.Resource.DefinitionQueryNameTemplate;
      // With a template of Query and names Query 2, Query 10 and Other, the pattern Query\s+(\d+)$
      // captures 2 and 10, so the result is Query 11; with no names it is Query 1. Matching
      // ignores case, so query 3 also counts.
      string pattern = template + "\\s+(\\d+)$";
      int definitionQueryCopyNumber = DefinitionQueryHelper.GetMaxNumberSuffix(layerDefinitionQueryNames, pattern);
      return string.Format("{0} {1}", template, definitionQueryCopyNumber + 1);
    }
    
    public static string GetUniqueQueryName(DefinitionQueryExtensionsHolder expressionManager)
    {
      DefinitionQueryExtensionsHolder manager = expressionManager;
      // A null holder gives null. Otherwise every stored name at indices 0 to Count-1 feeds
      // CreateUniqueName with the default template.
      return manager == null
        ? null
        : CreateUniqueName(
            from i in Enumerable.Range(0, manager.Count) select manager.GetName(i), "");
    }
    #endregion Static Methods

    #region Workers

    public static string GetDefinitionExpression(IFeatureLayer layer)
    {
      IFeatureLayerDefinition layerDefinition = layer as IFeatureLayerDefinition;
      return layerDefinition == null
        ? null
        : layerDefinition.DefinitionExpression;
    }

    public static bool IsExpressionUnselected(IFeatureLayer layer)
    {
      // True only when the layer has a non-blank expression while the holder's CurrentIndex is
      // negative.
      return String.IsNullOrWhiteSpace(GetDefinitionExpression(layer))
        ? false
        : DefinitionQueryExtensionsHolder.GetFromLayer(layer, true).CurrentIndex < 0;
    }

    public static void SetCurrentIndex(IFeatureLayer layer, int value)
    {
      DefinitionQueryExtensionsHolder expressionManager = 
        DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);
      if (expressionManager == null)
        return;
      expressionManager.CurrentIndex = value;
      expressionManager.SaveToLayer(layer, true);
    }

    public static void AddDefinitionQuery(IFeatureLayer layer, string name, string expression,
      IEnumerable<string> sourceNames, bool activateAddedExpression = false)
    {
      DefinitionQueryExtensionsHolder queries = DefinitionQueryExtensionsHolder.GetFromLayer(layer, true);
      if (queries == null)
        return;
      queries.Add(name, expression, sourceNames);
      // The holder is saved before SetCurrentIndex, which fetches the holder from the layer again.
      // Activating here only sets and saves the index; it does not write the expression into the
      // layer as Activate does.
      queries.SaveToLayer(layer, true);
      if (activateAddedExpression)
        SetCurrentIndex(layer, queries.Count - 1);
    }

    static void UpdateDependentUI()
    {
      IDocumentDirty mxDocument = ArcGisUtils.ArcMapDocument as IDocumentDirty;
      if (mxDocument == null)
        return;
      // Marking the document dirty makes ArcMap treat the changed definition expression as an
      // unsaved edit.
      mxDocument.SetDirty();
    }

    static void RefreshMxView()
    {
      IMxDocument mxDocument = ArcGisUtils.ArcMapDocument;
      if (mxDocument == null)
        return;
      IActiveView view = mxDocument.ActiveView;
      if (view == null)
        return;
      view.Refresh();
    }
    #endregion Workers
  }
}
