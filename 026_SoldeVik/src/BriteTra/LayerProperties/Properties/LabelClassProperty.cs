/*
 * Presents one ArcGIS label class as an object for a property grid, so a label class can be edited
 * property by property. Scalar properties read and write straight through to the wrapped
 * IAnnotateLayerProperties object, which is also cast to ILabelEngineLayerProperties. The nested
 * text string, symbol, placement and style wrappers are built on first read and then cached.
 * Change tracking goes through a lazily created PropertyCache, and a commit that finds changes
 * repaints the map's graphics phase. The text string wrapper switches between a single field and a
 * free expression, hides the property of the mode not in use, and edits expressions on a temporary
 * copy in the ArcMap expression page.
 */
namespace BriteTra.LayerProperties.Properties
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing.Design;
   using System.Linq;
   using ESRI.ArcGIS.Carto;
   using ESRI.ArcGIS.CartoUI;
   using ESRI.ArcGIS.esriSystem;
   using ESRI.ArcGIS.Framework;
   using SoldeVik.Utils.Configurator.Attributes;
   using SoldeVik.Utils.AL;
   using SoldeVik.IxdaVan.Logging;
   using SoldeVik.IxdaVan.Statistics;
   using IxdaVan;
   using BriteTra.LayerProperties.Interfaces;
   using BriteTra.LayerProperties.TypeConverters;
   using BriteTra.LayerProperties.TypeDescriptors;

   /// <summary>
   /// Grid-facing wrapper around one label class of a feature layer; the nested property objects it
   /// hands out all share the label engine properties it holds.
   /// </summary>
   [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Class_DisplayName")]
   public class LabelClassProperty : IChangeTrackable, IFeatureLayerHolder, ILayerPropertySource
   {
      /// <summary>
      /// The label class being edited; replaced by SetLayerProperties.
      /// </summary>
      private IAnnotateLayerProperties _annotateLayerProperties;
      /// <summary>
      /// Same object as the field above, held under its label engine interface; the two are always
      /// assigned together.
      /// </summary>
      private ILabelEngineLayerProperties _labelEngineLayerProperties;
      /// <summary>
      /// Null when the feature layer does not implement ILayerFields, because the constructor
      /// assigns it with an "as" cast.
      /// </summary>
      public readonly ILayerFields LayerFields;
      private IFeatureLayer _featureLayer;
      /// <summary>
      /// This and the next three fields are null until the matching property is first read.
      /// </summary>
      private TextStringProperty _textStringProperty;
      private TextSymbolProperty _textSymbol;
      private PlacementProperty _placementProperty;
      private LabelStyleProperty _labelStyleProperty;
      private PropertyCache _propertyCache;

      #region properties

      [Browsable(false)]
      public IAnnotateLayerProperties AnnotateLayerProperties
      {
         get
         {
            return _annotateLayerProperties;
         }
      }

      [Browsable(false)]
      public ILabelEngineLayerProperties LabelEngineLayerProperties
      {
         get
         {
            return _labelEngineLayerProperties;
         }
      }

      [Browsable(false)]
      public IFeatureLayer FeatureLayer
      {
         get
         {
            return _featureLayer;
         }
      }

      /// <summary>
      /// Returns the same object as FeatureLayer, typed as ILayer.
      /// </summary>
      [Browsable(false)]
      public ILayer Layer
      {
         get
         {
            return _featureLayer;
         }
      }

      #endregion

      public LabelClassProperty(IAnnotateLayerProperties annotateLayerProperties, IFeatureLayer featureLayer)
      {
         _annotateLayerProperties = annotateLayerProperties;
         // A direct cast, so construction throws InvalidCastException if the label class does not
         // also implement ILabelEngineLayerProperties.
         _labelEngineLayerProperties = (ILabelEngineLayerProperties)annotateLayerProperties;
         LayerFields = featureLayer as ILayerFields;
         _featureLayer = featureLayer;
      }

      [StatisticsProperty("Labels.Class.Name", StatisticsPropertyType.LabelClassName)]
      [NotifyParentProperty(true)]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Name_DisplayName")]
      public string Name
      {
         get
         {
            // The label class name is stored in the Class property of the ArcObjects object.
            return AnnotateLayerProperties.Class;
         }
         set
         {
            AnnotateLayerProperties.Class = value;
         }
      }

      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_LabelFeatures_DisplayName")]
      [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
      [StatisticsProperty("Labels.Class.Enabled", StatisticsPropertyType.LabelClassEnabled)]
      [TypeConverter(typeof(BooleanTypeConverter))]
      public bool DisplayAnnotation
      {
         get
         {
            return AnnotateLayerProperties.DisplayAnnotation;
         }
         set
         {
            AnnotateLayerProperties.DisplayAnnotation = value;
         }
      }

      [StatisticsProperty("Labels.Class.SQL Query", StatisticsPropertyType.LabelClassSQLQuery)]
      [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
      [TypeConverter(typeof(NonExclusiveTypeConverter))]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_SQL_Query_DisplayName")]
      [Editor(typeof(WhereClauseEditor), typeof(UITypeEditor))]
      public string WhereClause
      {
         get
         {
            return AnnotateLayerProperties.WhereClause;
         }
         set
         {
            AnnotateLayerProperties.WhereClause = value;
         }
      }

      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_TextString_DisplayName")]
      [TypeConverter(typeof(PowerFilterTypeConverter))]
      public TextStringProperty TextString
      {
         get
         {
            // Built once from the label engine properties and layer fields current at first read,
            // then reused on every later read.
            return _textStringProperty ?? (_textStringProperty = new TextStringProperty(LabelEngineLayerProperties, LayerFields));
         }
      }

      [StatisticsProperty("Labels.Class.TextSymbol", StatisticsPropertyType.LabelClassTextSymbol)]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_TextSymbol_DisplayName")]
      [Editor(typeof(TextSymbolEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(PowerFilterTypeConverter))]
      public TextSymbolProperty TextSymbol
      {
         get
         {
            // Built once and reused; SetLayerProperties clears it so the next read wraps the new
            // label class.
            return _textSymbol ?? (_textSymbol = new TextSymbolProperty((ILabelEngineLayerProperties)AnnotateLayerProperties));
         }
         set
         {
            // The wrapper is cached and its symbol is pushed into the label engine at once, so the
            // layer draws with the new symbol without a separate apply step.
            _textSymbol = value;
            ((ILabelEngineLayerProperties)AnnotateLayerProperties).Symbol = value.TextSymbol;
         }
      }

      [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Placement_DisplayName")]
      public PlacementProperty Placement
      {
         get
         {
            return _placementProperty ?? (_placementProperty = new PlacementProperty(AnnotateLayerProperties as ILabelEngineLayerProperties));
         }
      }

      [StatisticsProperty("Labels.Class.Minimum Scale", StatisticsPropertyType.LabelClassMinimumScale)]
      [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
      [Editor(typeof(ScaleEditor), typeof(UITypeEditor))]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_MinimumScale_DisplayName")]
      [TypeConverter(typeof(ScaleConverter))]
      public double MinimumScale
      {
         get
         {
            // Reads and writes go straight to the ArcObjects annotation scale; the value is not
            // checked against MaximumScale here.
            return AnnotateLayerProperties.AnnotationMinimumScale;
         }
         set
         {
            AnnotateLayerProperties.AnnotationMinimumScale = value;
         }
      }

      [StatisticsProperty("Labels.Class.Maximum Scale", StatisticsPropertyType.LabelClassMaximumScale)]
      [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
      [Editor(typeof(ScaleEditor), typeof(UITypeEditor))]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_MaximumScale_DisplayName")]
      [TypeConverter(typeof(ScaleConverter))]
      public double MaximumScale
      {
         get
         {
            return AnnotateLayerProperties.AnnotationMaximumScale;
         }
         set
         {
            AnnotateLayerProperties.AnnotationMaximumScale = value;
         }
      }

      [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
      [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_LabelStyles_DisplayName")]
      public LabelStyleProperty LabelStyle
      {
         get
         {
            return _labelStyleProperty ?? (_labelStyleProperty = new LabelStyleProperty((ILabelEngineLayerProperties)AnnotateLayerProperties));
         }
      }

      public override string ToString()
      {
         // Lets grids and lists show the label class by its name.
         return Name;
      }

      public void SetLayerProperties(IAnnotateLayerProperties annotateLayerProperties)
      {
         // Both fields are swapped together so the cast view and the plain view keep pointing at
         // the same object.
         _annotateLayerProperties = annotateLayerProperties;
         _labelEngineLayerProperties = (ILabelEngineLayerProperties)annotateLayerProperties;
         // Only the symbol wrapper is dropped; text string, placement and style wrappers created
         // earlier keep the objects they were built with.
         _textSymbol = null;
      }

      PropertyCache IChangeTrackable.Cache
      {
         get
         {
            // Created on first access and kept for the life of this wrapper.
            return _propertyCache ?? (_propertyCache = new PropertyCache());
         }
      }

      bool IChangeTrackable.HasChanges()
      {
         // CommitChanges is given this object and reports whether anything changed; only then is
         // the active view's graphics phase refreshed, and the null envelope makes that refresh
         // cover the whole view.
         var hasChanges = ((IChangeTrackable)this).Cache.CommitChanges(this);
         if (hasChanges)
            ArcGisUtils.ArcMapDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);

         return hasChanges;
      }

      /// <summary>
      /// Left empty; this wrapper has no internal state to rebuild.
      /// </summary>
      void IChangeTrackable.UpdateInternal()
      {
      }

      /// <summary>
      /// Marks a TextStringProperty property as belonging to one expression type, so
      /// AcceptedByCondition can hide it while the other type is selected.
      /// </summary>
      [AttributeUsage(AttributeTargets.Property)]
      private class ConditionAttribute : Attribute
      {
         public readonly ExpressionType Type;

         public ConditionAttribute(ExpressionType type)
         {
            Type = type;
         }
      }

      /// <summary>
      /// The two ways a label text is given: one field name in brackets, or any other expression.
      /// </summary>
      public enum ExpressionType
      {
         [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_ExpressionType_Field_DisplayName")]
         Field,
         [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_ExpressionType_Expression_DisplayName")]
         Expression
      }

      /// <summary>
      /// Grid object for the label text; Type chooses which of Field or Expression is shown, and
      /// both edit the same Expression string of the label engine.
      /// </summary>
      public class TextStringProperty : ConditionalTypeDescriptor
      {
         private ILabelEngineLayerProperties _labelEngineLayerProperties;
         private ILayerFields _layerFields;

         public TextStringProperty(ILabelEngineLayerProperties labelEngineLayerProperties, ILayerFields layerFields)
         {
            _labelEngineLayerProperties = labelEngineLayerProperties;
            _layerFields = layerFields;
            // Type is inferred once, here; after that it changes only when set, and assigning
            // Field or Expression does not update it.
            UpdateExpressionType();
         }

         [RefreshProperties(RefreshProperties.All)]
         [NotifyParentProperty(true)]
         [TypeConverter(typeof(DisplayNameEnumConverter))]
         [StatisticsProperty("Labels.Class.TextString.Type", StatisticsPropertyType.LabelClassTextStringType)]
         [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Type_DisplayName")]
         public ExpressionType Type { get; set; }

         [NotifyParentProperty(true)]
         [StatisticsProperty("Labels.Class.TextString.Field", StatisticsPropertyType.LabelClassTextStringField)]
         [LabelClassProperty.Condition(ExpressionType.Field)]
         [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Field_DisplayName")]
         [TypeConverter(typeof(FieldTypeConverter))]
         [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
         public string Field
         {
            get
            {
               // Whitespace, then any leading or trailing brackets, are stripped; a bracket still
               // left inside means several fields. Example: "[A] & [B]" becomes "A] & [B", where
               // '[' sits at index 5, so the getter returns empty.
               var expression = Expression.Trim().Trim('[', ']');
               if (expression.IndexOf('[') > 0)
                  return string.Empty;

               // Exact, case-sensitive match against the string-convertible fields. "[NAME]"
               // yields "NAME" when such a field exists; "[name]" against a field "NAME" yields
               // empty.
               return GetFieldNames().FirstOrDefault(n => n.Equals(expression))
                      ?? string.Empty;
            }
            set
            {
               // Wraps the chosen field in brackets, e.g. NAME becomes "[NAME]", replacing any
               // previous expression.
               _labelEngineLayerProperties.Expression = "[" + value + "]";
            }
         }

         [NotifyParentProperty(true)]
         [StatisticsProperty("Labels.Class.TextString.Expression", StatisticsPropertyType.LabelClassTextStringExpression)]
         [LabelClassProperty.Condition(ExpressionType.Expression)]
         [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
         [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Expression_DisplayName")]
         [DrawPhase(Phase = esriViewDrawPhase.esriViewGraphics)]
         public string Expression
         {
            get
            {
               return _labelEngineLayerProperties.Expression;
            }
            set
            {
               _labelEngineLayerProperties.Expression = value;
            }
         }

         protected override bool AcceptedByCondition(PropertyDescriptor propertyDescriptor, Attribute[] attributes)
         {
            // A property carrying no ConditionAttribute passes in both modes. Field mode rejects
            // properties tagged Expression, and Expression mode rejects those tagged Field.
            switch (Type)
            {
               case ExpressionType.Field:
                  return !propertyDescriptor.Attributes.OfType<ConditionAttribute>().Any(x => x.Type == ExpressionType.Expression);
               case ExpressionType.Expression:
                  return !propertyDescriptor.Attributes.OfType<ConditionAttribute>().Any(x => x.Type == ExpressionType.Field);
               default:
                  return true;
            }
         }

         public override string ToString()
         {
            // The grid shows the raw expression as this object's text.
            return Expression;
         }

         public override bool Equals(object obj)
         {
            var other = obj as TextStringProperty;
            if (other == null)
               return false;

            // Two text strings are equal only when both the mode and the exact expression string
            // match.
            if (Type != other.Type)
               return false;

            return Expression == other.Expression;
         }

         private void UpdateExpressionType()
         {
            // Same test as the Field getter. "[NAME]" gives Field, while "UCase([NAME])" keeps its
            // closing ')', so '[' remains at index 6 and the result is Expression.
            Type = Expression.Trim().Trim('[', ']').IndexOf('[') > 0
                      ? ExpressionType.Expression
                      : ExpressionType.Field;
         }

         private IEnumerable<string> GetFieldNames()
         {
            // Walks field indexes 0 to FieldCount - 1 and keeps the names of fields whose type
            // IsConvertableToString accepts. The query is lazy, so each call re-reads the layer's
            // current fields.
            return Enumerable.Range(0, _layerFields.FieldCount)
                                    .Select(x => _layerFields.get_Field(x))
                                    .Where(@field => @field.Type.IsConvertableToString())
                                    .Select(x => x.Name);
         }

         /// <summary>
         /// Offers the layer's text-capable field names as a drop-down for Field; values are
         /// non-exclusive, so text not in the list can still be typed.
         /// </summary>
         private class FieldTypeConverter : TypeConverter
         {
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
               var textStringProperty = context.Instance as TextStringProperty;
               if (textStringProperty != null)
               {
                  return new StandardValuesCollection(textStringProperty.GetFieldNames()
                                                                        .ToArray());
               }

               // Any other instance gets an empty list rather than an error.
               return new StandardValuesCollection(new string[0]);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
               return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
               return false;
            }
         }

         private class ExpressionEditor : UITypeEditor
         {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
               if (context == null || context.Instance == null)
                  return base.GetEditStyle(context);

               // A collection instance, such as the array a grid passes when several objects are
               // selected, gets no editor button.
               if (context.Instance is System.Collections.IEnumerable)
                  return UITypeEditorEditStyle.None;

               // Modal style gives the single text string a button that opens EditValue.
               if (context.Instance is TextStringProperty)
                  return UITypeEditorEditStyle.Modal;

               return UITypeEditorEditStyle.None;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
               try
               {
                // Each guard returns the incoming value unchanged, which leaves the property as it
                // was.
                if (context == null || context.Instance == null || provider == null)
                  return value;

                var originalTextString = context.Instance as TextStringProperty;
                if (originalTextString == null)
                   return value;

                var application = LayerPropertiesExtension.CurrentApplication;
                if (application == null)
                   return value;

                 // The sheet is set up without Help and Apply buttons and receives only the
                 // expression page added below.
                 var propertySheet = new ComPropertySheetClass();
                 propertySheet.Title = Configurator.Common.PropertyWindow.MainTabName;
                 propertySheet.HideHelpButton = true;
                 propertySheet.HideApplyButton = true;
                 propertySheet.ClearCategoryIDs();
                 var propertyUnk = new UIDClass();
                 propertySheet.AddCategoryID(propertyUnk);
                 var propertyPage = new AnnoLEPropsExpressionPropertyPageClass();
                 propertySheet.AddPage(propertyPage);

                 ISet layerProps = new SetClass();

                 // The label engine the grid is actually editing; only its parser and
                 // simple-expression flag are read from it.
                 var jscLabelEngineLayerProperties = originalTextString._labelEngineLayerProperties;
                 // The layer fields are reused as the feature layer; a layer that is not an
                 // IFeatureLayer cannot be edited here.
                 var jscFeatureLayer = originalTextString._layerFields as IFeatureLayer;
                 if (jscFeatureLayer == null)
                    return value;

                 var mapOverPoster = LayerPropertiesExtension.FocusMap as IMapOverposter;
                 if (mapOverPoster == null)
                    return value;

                 ILabelEngineLayerProperties properties;
                 // The temporary properties match the focus map's label engine, Maplex or
                 // standard. They are seeded with the value being edited, so the page works on a
                 // copy and the real expression changes only when the grid assigns the result.
                 if (mapOverPoster.OverposterProperties is IMaplexOverposterProperties)
                 {
                    properties = new MaplexLabelEngineLayerPropertiesClass
                                    {
                                       Expression = (string)value,
                                       FeatureLayer = jscFeatureLayer,
                                       ExpressionParser = jscLabelEngineLayerProperties.ExpressionParser,
                                       IsExpressionSimple = jscLabelEngineLayerProperties.IsExpressionSimple
                                    };
                 }
                 else
                 {
                    properties = new LabelEngineLayerPropertiesClass
                                    {
                                       Expression = (string)value,
                                       FeatureLayer = jscFeatureLayer,
                                       ExpressionParser = jscLabelEngineLayerProperties.ExpressionParser,
                                       IsExpressionSimple = jscLabelEngineLayerProperties.IsExpressionSimple
                                    };
                 }

                 var featureClass = jscFeatureLayer.FeatureClass;

                 // The page receives the feature class, the temporary copy and the real label
                 // engine properties together in one set.
                 layerProps.Add(featureClass);
                 layerProps.Add(properties);
                 layerProps.Add(jscLabelEngineLayerProperties);

                 // CanEdit checks that the page accepts this set. EditProperties shows the sheet
                 // modally, owned by the application window, and returns true when the user
                 // confirms.
                 if (propertySheet.CanEdit(layerProps))
                 {
                    if (propertySheet.EditProperties(layerProps, application.hWnd))
                    {
                       // The edited text is read back from the temporary copy; the grid then
                       // passes it to the Expression setter.
                       return properties.Expression;
                    }
                 }
               }
               catch (Exception ex)
               {
                  // Any exception from the ArcObjects calls is logged, and the original value is
                  // returned below so the property is unchanged.
                  Logger.Error(ex, "Failed while editing power filter.");
               }

               return value;
            }
         }
      }
   }
}
