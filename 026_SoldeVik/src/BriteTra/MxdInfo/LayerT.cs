/*
 * Builds a tree of nodes, one per map layer, each holding the property rows shown for that layer
 * and, for composite layers, the child nodes for its sublayers. The constructor stores the layer,
 * its name and a scale-choice list built from the map. Properties and Layers stay null until Init
 * is called. Init checks the layer for many optional interfaces and appends rows in a fixed order;
 * some rows are created early but added later so that they land in a set position. The static
 * helpers format scale values, check transparency input and gather joined tables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using System.Runtime.InteropServices;

namespace BriteTra.MxdInfo
{
  public sealed class LayerT
  {
    private string _Name;
    private ILayer _Layer;
    private List<DocumentProperty> _Properties;
    private List<LayerT> _Layers;
    /// <summary>
    /// Choice list for the min/max scale rows, built once per node in the constructor and shared by
    /// both rows.
    /// </summary>
    private ObservableCollection<KeyValuePair<string, object>> domainValues;
    private IMap map;

    public LayerT(ILayer layer, IMap map)
    {
      this.Layer = layer;
      this.Name = layer.Name;
      // Uses the map parameter directly, since the map field is not yet assigned at this point.
      domainValues = GetScales(map);
      this.map = map;
    }

    public static ObservableCollection<KeyValuePair<string, object>> GetScales(IMap map)
    {
      ObservableCollection<KeyValuePair<string, object>> list = new ObservableCollection<KeyValuePair<string, object>>();
      // The first entry has value 0, which FormatScaleValue also turns into the none-scale text,
      // so 0 means "no scale limit".
      list.Add(new KeyValuePair<string, object>(Resources.Resource.MxdInfoNoneScale, 0));
      try
      {
        double scale;
        // Small scales keep two decimals and larger ones are rounded to whole numbers, e.g. 57.456
        // becomes 57.46 and 25000.4 becomes 25000.
        scale = map.MapScale <= 100 ? Math.Round(map.MapScale, 2) : Math.Round(map.MapScale, 0);
        list.Add(new KeyValuePair<string, object>(Resources.Resource.MxdInfoUseCurrentMapScale, scale));
      }
      catch (COMException e)
      {
        // Only a COMException with this exact error code is swallowed, which drops the
        // current-scale entry; any other error code is rethrown.
        if (e.ErrorCode != -2147483638)
          throw;
      }
      // Each scale from the view's own scale list is appended after the fixed entries and labelled
      // through FormatScaleValue.
      foreach (double scale in ((IActiveView)map).GetScales())
      {
        list.Add(new KeyValuePair<string, object>(LayerT.FormatScaleValue(scale), scale));
      }
      return list;
    }
    
    public void Init()
    {
      IFeatureClass fc = null;
      // Both lists are replaced on every call, so calling Init again rebuilds the rows and
      // children from the layer's current state instead of adding to them.
      this.Properties = new List<DocumentProperty>();
      this.Layers = new List<LayerT>();

      //если слой ссылается на базовый набор данных
      if (Layer is IDataLayer && (Layer as IDataLayer).DataSourceName is IDatasetName)
      {
        // The path row is added only when the dataset name has a workspace name.
        IDatasetName dsName = (Layer as IDataLayer).DataSourceName as IDatasetName;
        Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoDatasetName, PropertyValue = dsName.Name });
        if (dsName.WorkspaceName != null)
          Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoPath, PropertyValue = dsName.WorkspaceName.PathName });
      }

      // The scale rows are built here but added after the credits row, so the order is
      // description, credits, min scale, max scale.
      DocumentProperty pdMaxScale = null;
      DocumentProperty pdMinScale = null;
      //общие свойства любого слоя
      if (Layer is ILayerGeneralProperties)
      {
        Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoLayerDescription, PropertyValue = (Layer as ILayerGeneralProperties).LayerDescription, IsEditable = true });
        // The value is the layer's raw scale number; ToStringHandler shows it formatted, and 0
        // shows as the none-scale text.
        pdMinScale = new DocumentProperty()
        {
          PropertyName = Resources.Resource.MxdInfoLayerMinScale,
          PropertyValue = Layer.MinimumScale,
          IsEditable = true,
          PropertyType = MxdInfoPropertyType.Scale,
          DomainValues = domainValues
        };
        pdMinScale.ToStringHandler += LayerT.FormatScaleValue;
        pdMaxScale = new DocumentProperty()
        {
          PropertyName = Resources.Resource.MxdInfoLayerMaxScale,
          PropertyValue = Layer.MaximumScale,
          IsEditable = true,
          PropertyType = MxdInfoPropertyType.Scale,
          DomainValues = domainValues
        };
        pdMaxScale.ToStringHandler += LayerT.FormatScaleValue;
      }

      //общие свойства серверных слоев
      if (Layer is ILayerExtensions)
      {
        // Set on the first Credits match so the outer loop over extensions stops too; the inner
        // break only leaves the loop over names.
        bool found = false;
        ILayerExtensions ext = Layer as ILayerExtensions;
        for (int i = 0; i < ext.ExtensionCount; i++)
        {
          //если доп. свойство поддерживает интерфейс серверного слоя
          if (ext.get_Extension(i) is IServerLayerExtension)
          {
            object NamesPtr = null;
            object InfosPtr = null;
            //получаем имена и значения доп. свойств
            (ext.get_Extension(i) as IServerLayerExtension).ServerProperties.GetAllProperties(out NamesPtr, out InfosPtr);
            string[] names = NamesPtr as string[];
            //ищем свойство Credits
            for (int j = 0; j < names.Length; j++)
            {
              if (String.Equals(names[j], "Credits", StringComparison.InvariantCultureIgnoreCase))
              {
                // The credits value is read from the info array at the same index as the matching
                // name.
                Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoLayerCredits, PropertyValue = (InfosPtr as Array).GetValue(j) as string, IsEditable = true });
                found = true;
                break;
              }
            }
          }
          if (found)
            break;
        }
      }

      if (pdMinScale != null)
      {
        Properties.Add(pdMinScale);
      }
      if (pdMaxScale != null)
      {
        Properties.Add(pdMaxScale);
      }

      //общие свойства базовых слоев
      DocumentProperty pdCountFeatures = null;
      DocumentProperty pdHasZ = null;
      DocumentProperty pdHasM = null;
      if (Layer is IFeatureLayer)
      {
        // Both counts stay 0 when the layer fails the validity check, so the row then shows "0".
        int countTotal = 0;
        int selectedFeatures = 0;
        if (LayerChecker.IsLayerValid(Layer, true))
          LayerUtils.CountLayerFeatures(Layer, out selectedFeatures, out countTotal);
        // This row is created here but added after the transparency row.
        pdCountFeatures = new DocumentProperty { PropertyName = Resources.Resource.MxdInfoFeatureCountInLayer, PropertyValue = countTotal.ToString() };

        Properties.Add(new DocumentProperty() { PropertyName = Resources.Resource.MxdInfoGeometryType, PropertyValue = LayerUtils.GetShapeType((IFeatureLayer)Layer).Tostring() });
        fc = (Layer as IFeatureLayer).FeatureClass;
        if (fc != null)
        {
          // The Z and M rows are held back and added after the labeling row.
          pdHasZ = new DocumentProperty { PropertyName = Resources.Resource.MxdInfoHasZValue, PropertyValue = fc.GetHasZ() };
          pdHasM = new DocumentProperty { PropertyName = Resources.Resource.MxdInfoHasMValue, PropertyValue = fc.GetHasM() };
        }
      }

      if (Layer is IGeoDataset)
      {
        Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoSpatialReference, PropertyValue = ((IGeoDataset)Layer).SpatialReference.Tostring() });
      }

      // Every layer gets a visibility row, whatever interfaces it supports.
      Properties.Add(new DocumentProperty()
      {
        PropertyName = Resources.Resource.MxdInfoLayerVisible,
        PropertyValue = (Layer as ILayer).Visible,
        PropertyType = MxdInfoPropertyType.Bool,
        IsEditable = true,
        DomainValues = DocumentAttributes.YesNoChoices
      });

      //если слой поддерживает концепт прозрачности
      if (Layer is ILayerEffects)
      {
        DocumentProperty pdTransparency = new DocumentProperty()
        {
          PropertyName = Resources.Resource.MxdInfoLayerTransparency,
          PropertyValue = (Layer as ILayerEffects).Transparency,
          IsEditable = true,
          PropertyType = MxdInfoPropertyType.Int
        };
        // Input is accepted only if it converts to an integer from 0 to 100 (see
        // IsValidTransparency).
        pdTransparency.ValueValidationHandler += IsValidTransparency;
        Properties.Add(pdTransparency);
      }

      if (pdCountFeatures != null)
      {
        Properties.Add(pdCountFeatures);
      }

      if (Layer is IClass)
      {
        try
        {
          // The field count is "0" for an invalid layer; if reading the fields throws a
          // COMException, no field-count row is added.
          Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoFieldCount, PropertyValue = LayerChecker.IsLayerValid(Layer, true) ? (Layer as IClass).Fields.FieldCount.ToString() : 0.ToString() });
        }
        catch (COMException) { }
      }

      if (Layer is IFeatureLayerDefinition)
      {
        DocumentProperty pdQuery = new DocumentProperty() { PropertyName = Resources.Resource.MxdInfoLayerDefinitionQuery, PropertyValue = (Layer as IFeatureLayerDefinition).DefinitionExpression, PropertyType = MxdInfoPropertyType.DefinitionQuery, IsEditable = true };
        Properties.Add(pdQuery);
      }

      if (Layer is IGeoFeatureLayer)
      {
        Properties.Add(new DocumentProperty()
        {
          PropertyName = Resources.Resource.MxdInfoLayerLabeled,
          PropertyValue = (Layer as IGeoFeatureLayer).DisplayAnnotation,
          PropertyType = MxdInfoPropertyType.Bool,
          IsEditable = true,
          DomainValues = DocumentAttributes.YesNoChoices
        });
      }

      if (pdHasZ != null)
      {
        Properties.Add(pdHasZ);
      }
      if (pdHasM != null)
      {
        Properties.Add(pdHasM);
      }

      if (Layer is ITimeData && (Layer as ITimeData).SupportsTime)
      {
        Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoLayerEnableTiming, PropertyValue = (Layer as ITimeData).UseTime, PropertyType = MxdInfoPropertyType.Bool, DomainValues = DocumentAttributes.YesNoChoices });
      }

      // Each relationship class adds three "label: value" pairs to a single line, and each class's
      // text ends with ";".
      StringBuilder sb = new StringBuilder();
      if (Layer is IRelationshipClassCollection)
      {
        IRelationshipClassCollection rcc = Layer as IRelationshipClassCollection;
        if (rcc.RelationshipClasses != null)
        {
          IRelationshipClass irc = null;
          IEnumRelationshipClass enumRC = rcc.RelationshipClasses;
          enumRC.Reset();
          while ((irc = enumRC.Next()) != null)
          {
            sb.Append(Resources.Resource.MxdInfoTargetField).Append(": ").Append(irc.OriginPrimaryKey).Append(", ");
            sb.Append(Resources.Resource.MxdInfoRelatedTable).Append(": ").Append(irc.ForwardPathLabel).Append(", ");
            sb.Append(Resources.Resource.MxdInfoRelatedField).Append(": ").Append(irc.OriginForeignKey).Append(";");
          }
        }
      }
      // Composite layers get no relationship row and no join row, even though this text is still
      // built.
      if (!(Layer is ICompositeLayer))
      {
        Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoRelationshipClasses, PropertyValue = sb.ToString() });
      }

      string query = string.Empty;
      try
      {
        if (Layer is IDisplayTable && (Layer as IDisplayTable).DisplayTable is IRelQueryTable)
        {
          List<IRelQueryTable> tables = new List<IRelQueryTable>();
          // Fills the list starting from the display table, following its source chain (see
          // CollectChildrenTables).
          CollectChildrenTables((Layer as IDisplayTable).DisplayTable, tables, true);
          for (int i = 0; i < tables.Count; i++)
          {
            // Each joined table becomes one line, separated by newlines; the join is labelled
            // inner only for esriLeftInnerJoin and outer otherwise.
            query += (query.Length > 0 ? Environment.NewLine : "") + Resources.Resource.MxdInfoTargetField + ": " + tables[i].RelationshipClass.OriginPrimaryKey + ", "
              + Resources.Resource.MxdInfoJoinTable + ": " + (tables[i].RelationshipClass.DestinationClass as IDataset).Name + ", "
              + Resources.Resource.MxdInfoJoinField + ": " + tables[i].RelationshipClass.OriginForeignKey + ", "
              + Resources.Resource.MxdInfoJoinType + ": " + ((tables[i] as IRelQueryTableInfo).JoinType == esriJoinType.esriLeftInnerJoin ? Resources.Resource.MxdInfoInnerJoin : Resources.Resource.MxdInfoOuterJoin) + ";";
          }

        }
      }
      catch (COMException) { }

      // If a COMException stopped the loop partway, this row keeps the lines built before the
      // failure.
      if (!(Layer is ICompositeLayer))
      {
        Properties.Add(new DocumentProperty { PropertyName = Resources.Resource.MxdInfoJoinTables, PropertyValue = query });
      }

      if ((Layer as IGeoDataset).SpatialReference != null)
      {
        // Forward direction and a null transformation are the defaults, so if either spatial
        // reference is an unknown coordinate system, no lookup runs and the row shows the
        // undefined text.
        esriTransformDirection direction = esriTransformDirection.esriTransformForward;
        ESRI.ArcGIS.Geometry.IGeoTransformation geoTransformation = null;
        if (!(((IGeoDataset)Layer).SpatialReference is IUnknownCoordinateSystem))
        {
          if (!(this.map.SpatialReference is IUnknownCoordinateSystem))
          {
            // A projected system is reduced to its underlying geographic system, because the
            // transformation lookup works between two geographic systems.
            IGeographicCoordinateSystem dataGeog = ((IGeoDataset)Layer).SpatialReference as IGeographicCoordinateSystem;
            if (dataGeog == null)
              dataGeog = (((IGeoDataset)Layer).SpatialReference as IProjectedCoordinateSystem).GeographicCoordinateSystem;
            IGeographicCoordinateSystem mapGeog = this.map.SpatialReference as IGeographicCoordinateSystem;
            if (mapGeog == null)
              mapGeog = (this.map.SpatialReference as IProjectedCoordinateSystem).GeographicCoordinateSystem;
            (map as IMapGeographicTransformations).GeographicTransformations.Get(dataGeog, mapGeog, out direction, out geoTransformation);
          }
        }
        // The text is the transformation name, then the direction label, then forward or reverse.
        DocumentProperty pdTransformation = new DocumentProperty { PropertyName = Resources.Resource.MxdInfoTransformation, PropertyValue = geoTransformation != null ? geoTransformation.Name + Resources.Resource.MxdInfoTransformationDir + (direction == esriTransformDirection.esriTransformForward ? Resources.Resource.MxdInfoTransformForward : Resources.Resource.MxdInfoTransformReverse) : Resources.Resource.Undefined };
        this.Properties.Add(pdTransformation);
      }

      if ((Layer is ICompositeLayer))
      {
        ICompositeLayer groupLayer = Layer as ICompositeLayer;
        // The sublayer count is read once, before the loop starts.
        for (int i = 0, cnt = groupLayer.Count; i < cnt; i++)
        {
          // Each child shares this node's map and builds its own scale-choice list in its
          // constructor.
          LayerT l = new LayerT(groupLayer.get_Layer(i), this.map);
          l.Init();
          Layers.Add(l);
        }
      }

    }
    
    /// <summary>
    /// Set only in the constructor from the layer's name at that moment; later renames of the layer
    /// are not reflected.
    /// </summary>
    public string Name
    {
      get { return _Name; }
      private set { _Name = value; }
    }
    public ILayer Layer
    {
      get { return _Layer; }
      private set { _Layer = value; }
    }
    /// <summary>
    /// Unlike the other properties, the setter is public, so callers may replace the list; Init
    /// replaces it as well.
    /// </summary>
    public List<DocumentProperty> Properties
    {
      get { return _Properties; }
      set { _Properties = value; }
    }
    public List<LayerT> Layers
    {
      get { return _Layers; }
      private set { _Layers = value; }
    }
    
    /// <summary>
    /// Recurses through nested relational query tables. The source branch keeps the caller's flag,
    /// and the destination branch always passes false, so only the starting table and its chain of
    /// sources are collected. For example, from root R with source S and destination D, R and S
    /// (and S's own sources) are added, but D and anything under D are not. Recursion stops at any
    /// table that is not a relational query table.
    /// </summary>
    private static void CollectChildrenTables(ITable table, IList<IRelQueryTable> tables, bool addTable)
    {
      IRelQueryTable qTable = table as IRelQueryTable;
      if (qTable != null)
      {
        if (addTable)
          tables.Add(qTable);
        CollectChildrenTables(qTable.SourceTable, tables, addTable);
        CollectChildrenTables(qTable.DestinationTable, tables, false);
      }
    }

    internal static string FormatScaleValue(object scale)
    {
      double d = 0;
      try
      {
        // A failed conversion is swallowed and leaves d at 0, so values that are not numbers, as
        // well as null (which Convert turns into 0), give the none-scale text.
        d = Convert.ToDouble(scale);
      }
      catch { }
      if (d != 0)
        return new ScaleFormatClass().ScaleToString(d);
      else
        return Resources.Resource.MxdInfoNoneScale;
    }
    internal static bool IsValidTransparency(object value)
    {
      int val = 0;
      try
      {
        // Any conversion failure makes the value invalid; a value that converts is valid only from
        // 0 to 100 inclusive, so 100 passes and 101 fails.
        val = Convert.ToInt32(value);
      }
      catch { return false; }
      if (val >= 0 && val <= 100)
        return true;
      else
        return false;
    }
  }
}
