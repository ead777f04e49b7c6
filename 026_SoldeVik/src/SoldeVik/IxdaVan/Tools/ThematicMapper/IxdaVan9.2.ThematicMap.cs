#if Nullable
#nullable enable
#endif

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Attributes;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
  /// <summary>
  /// Class for holding data about annotation class.
  /// </summary>
  [NotInternalized]
  public class AnnotationClass
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SoldeVik.IxdaVan.Tools.ThematicMapper.AnnotationClass"/> class.
    /// </summary>
    public AnnotationClass()
    {
      this.LabelFeature = false;
    }

    private String className;

    /// <summary>
    /// Name of the annotation class
    /// </summary>
    public String ClassName
    {
      get { return className; }
      set { className = value; }
    }

    private String expression;

    /// <summary>
    /// Expression to evaluate, once TRUE annotation will be drawn using its symbol
    /// </summary>
    public String Expression
    {
      get { return expression; }
      set { expression = value; }
    }

    private ISymbol symbol;

    /// <summary>
    /// Symbol for drawing annotation
    /// </summary>
    public ISymbol Symbol
    {
      get { return symbol; }
      set { symbol = value; }
    }
    private Boolean labelFeature;

    /// <summary>
    /// True to label feature, otherwise false.
    /// </summary>
    public Boolean LabelFeature
    {
      get { return labelFeature; }
      set { labelFeature = value; }
    }
  }

  /// <summary>
  /// Class for holding data about rule property fields
  /// </summary>
  [NotInternalized]
  public class TMField
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SoldeVik.IxdaVan.Tools.ThematicMapper.TMField"/> class.
    /// </summary>
    public TMField()
    {
      this.FieldType = XtFieldType.String;
    }

    private String fieldName;

    /// <summary>
    /// Name of the property column
    /// </summary>
    public String FieldName
    {
      get { return fieldName; }
      set { fieldName = value; }
    }

    private XtFieldType fieldType;

    /// <summary>
    /// Field type of property field
    /// </summary>
    public XtFieldType FieldType
    {
      get { return fieldType; }
      set { fieldType = value; }
    }
  }

  /// <summary>
  /// Class for holding data about layers properties
  /// </summary>
  [NotInternalized]
  public class RuleProperties
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SoldeVik.IxdaVan.Tools.ThematicMapper.RuleProperties"/> class.
    /// </summary>
    public RuleProperties()
    {
      this.Fields = new ObservableCollection<TMField>();
    }

    private String featureClassName;

    /// <summary>
    /// Name of FC
    /// </summary>
    public String FeatureClassName
    {
      get { return featureClassName; }
      set { featureClassName = value; }
    }

    private String featureClassAlias;

    /// <summary>
    /// Alias of FC
    /// </summary>
    public String FeatureClassAlias
    {
      get { return featureClassAlias; }
      set { featureClassAlias = value; }
    }

    private GeometryType geometryType;

    /// <summary>
    /// Geometry type of FC
    /// </summary>
    public GeometryType GeometryType
    {
      get { return geometryType; }
      set { geometryType = value; }
    }

    /// <summary>
    /// Condition type of FC name
    /// </summary>
    public RuleConditionType FeatureClassNameCondition { get; set; }

    /// <summary>
    /// Condition type of FC alias
    /// </summary>
    public RuleConditionType FeatureClassAliasCondition { get; set; }

    private ObservableCollection<TMField> fields;

    /// <summary>
    /// Fields
    /// </summary>
    public ObservableCollection<TMField> Fields
    {
      get { return fields; }
      set { fields = value; }
    }
  }

  /// <summary>
  /// An ObservableCollection for layers
  /// </summary>
  public class LayerCollection : ObservableCollection<ThemeBaseLayer>
  {
    /// <summary>
    /// Instance constructor
    /// </summary>
    public LayerCollection()
    {
      
    }
  }

  /// <summary>
  /// A theme
  /// </summary>
  [NotInternalized]
  public class Theme : ThemeBase, IXmlSerializable
  {
    /// <summary>
    /// Instance constructor
    /// </summary>
    public Theme()
    {
      this.SuccessLayersApplied = 0;
      this.SkippedLayers = 0;
    }
    
    private ISpatialReference spatialReference;

    /// <summary>
    /// The spatial reference of the theme
    /// </summary>
    [XmlIgnore]
    public ISpatialReference SpatialReference
    {
      get { return spatialReference; }
      set { spatialReference = value; }
    }

    private Int32 successLayersApplied;
    /// <summary>
    /// The number of layers on which the theme was successfully applied.
    /// </summary>
    [XmlIgnore]
    public Int32 SuccessLayersApplied
    {
      get { return successLayersApplied; }
      set { successLayersApplied = value; }
    }
    private Int32 skippedLayers;
    /// <summary>
    /// The number of layers on which the theme was not applied to.
    /// </summary>
    [XmlIgnore]
    public Int32 SkippedLayers
    {
      get { return skippedLayers; }
      set { skippedLayers = value; }
    }

    #region IXmlSerializable
    /// <summary>
    /// Get schema
    /// Not used
    /// </summary>
    /// <returns></returns>
    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Reads the node data from an XML document
    /// </summary>
    /// <param name="reader">The XML reader</param>
    public void ReadXml(XmlReader reader)
    {
        SpatialReference = null;
        try
        {
            if (reader.ReadToDescendant(XtGlobalConstants.TM_THEME_NODE))
            {
                ThemeBase tb = (ThemeBase)new XmlSerializer(typeof(ThemeBase)).Deserialize(reader);
                if (tb != null)
                {
                    Name            = tb.Name;
                    Description     = tb.Description;
                    this.ReadOnly   = tb.ReadOnly;
                    this.Layers     = new ObservableCollection<ThemeBaseLayer>(tb.Layers);
                }
            }
            if (reader.LocalName == XtGlobalConstants.TM_THEME_SPATIALREFERENCE_NODE)
            {
                string spatialRef = reader.ReadInnerXml();
                ESRI.ArcGIS.esriSystem.IXMLStream theSet = new XMLStreamClass();
                ESRI.ArcGIS.esriSystem.IXMLReader theReader = new XMLReaderClass();
                ESRI.ArcGIS.esriSystem.IXMLSerializer theSerializer = new XMLSerializerClass();

                theSet.LoadFromString(spatialRef);
                theReader.ReadFrom((IStream)theSet);
                SpatialReference = theSerializer.ReadObject(theReader, null, null) as ISpatialReference;
            }
        }
        catch
        {}
        reader.Read();
    }

    /// <summary>
    /// Writes the node data from an XmlWriter to create an XML node of its own
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void WriteXml(XmlWriter writer)
    {
        ThemeBase themeBase = this.Clone();
        System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ThemeBase));
        xs.Serialize(writer, themeBase);

        ISpatialReference spatialRef = this.SpatialReference;
        if (spatialRef != null)
        {
            ESRI.ArcGIS.esriSystem.IXMLStream xmlStream = new XMLStreamClass();
            ESRI.ArcGIS.esriSystem.IXMLWriter xmlWriter = new XMLWriterClass();
            ESRI.ArcGIS.esriSystem.IXMLSerializer xmlSerializer = new XMLSerializerClass();

            xmlWriter.WriteTo((IStream)xmlStream);
            xmlSerializer.WriteObject(xmlWriter, null, null, "", "", spatialRef);
            XmlTextReader reader = new XmlTextReader("<" + XtGlobalConstants.TM_THEME_SPATIALREFERENCE_NODE + ">" + xmlStream.SaveToString() + "</" +
                XtGlobalConstants.TM_THEME_SPATIALREFERENCE_NODE + ">", XmlNodeType.Element, null);
            writer.WriteNode(reader, true); 
        }
    }
    #endregion
  }

  /// <summary>
  /// Base class for themes.
  /// </summary>
  [NotInternalized]
  public class ThemeBase
  {
      /// <summary>
      /// Initializes a new instance of the <see cref="ThemeBase"/> class.
      /// </summary>
      public ThemeBase()
      {
          this.Layers = new ObservableCollection<ThemeBaseLayer>();
          this.ReadOnly = false;
          this.Version = 1;
      }

      /// <summary>
      /// De-serialization callback for initializing things.
      /// </summary>
      /// <param name="context"></param>
      [OnDeserializing]
      void OnDeserializingMethod(StreamingContext context)
      {
          this.Description = ""; 
      }

      /// <summary>
      /// De-serialization callback for initializing collections.
      /// </summary>
      /// <param name="context"></param>
      [OnDeserialized()]
      void OnDeserializedMethod(StreamingContext context)
      {
          if (this.Layers == null)
              this.Layers = new ObservableCollection<ThemeBaseLayer>();
      }


      [XmlAttribute("Version")]
      public Int32 Version { get; set; }

      String name;
      /// <summary>
      /// The name of the theme.
      /// </summary>
      public String Name
      {
          get { return name; }
          set { name = value; }
      }

      /// <summary>
      /// Description for the theme.
      /// </summary>
      public String Description;

      Boolean readOnly;
      /// <summary>
      /// Indicates if the theme is read-only.
      /// </summary>
      public Boolean ReadOnly
      {
          get { return readOnly; }
          set { readOnly = value; }
      }

      /// <summary>
      /// The path of the theme.
      /// </summary>
      [NonSerialized]
      [XmlIgnore]
      public String Path;

      ObservableCollection<ThemeBaseLayer> layers;
      /// <summary>
      /// The layers for the theme.
      /// </summary>
      [XmlArrayItem(typeof(ThemeGroupLayer))]
      [XmlArrayItem(typeof(ThemeLayer))]
      public ObservableCollection<ThemeBaseLayer> Layers
      {
          get { return layers; }
          set { layers = value; }
      }

      public static void DeserializeFromFile(String path)
      {
      }

      /// <summary>
      /// Clones the ThemeBase
      /// </summary>
      public ThemeBase Clone()
      {
          ThemeBase themeBase = new ThemeBase()
          {
              Name = this.Name,
              ReadOnly = this.ReadOnly,
              Description = this.Description,
              Layers = new ObservableCollection<ThemeBaseLayer>(this.Layers)
          };
          return themeBase;
      }
  }

}
