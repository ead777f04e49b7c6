/*
 * ThemeLayer is the leaf of the theme tree. It adds rule properties, an ArcGIS feature renderer
 * and labeling data to the base layer settings. Its custom XML serialization writes four parts in
 * order: the base properties as a ThemeBaseLayer element, then RuleProperties, LabelingData and a
 * Renderer element holding ArcObjects XML, each of the last three only when set. ReadXml expects
 * that same order. Clone makes a copy that shares no collections or renderer with the source, and
 * LabelingData carries an annotation flag with a raw byte payload.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils;
using SoldeVik.Utils.Attributes;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
    /// <summary>
    /// Layer for data in a theme.  This can only be a leaf node in the tree.
    /// </summary>
    [NotInternalized]
    public class ThemeLayer : ThemeBaseLayer, IXmlSerializable
    {
        /// <summary>
        /// Gets or sets the rule properties of the layer
        /// </summary>
        public RuleProperties RuleProperties { get; set; }

        /// <summary>
        /// Gets or sets the renderer use for the layer.
        /// </summary>
        [XmlIgnore]
        public IFeatureRenderer Renderer { get; set; }

        /// <summary>
        /// Gets or sets the labeling used for the layer.
        /// </summary>
        [XmlIgnore]
        public LabelingData LabelingData { get; set; }

        #region IXmlSerializable members
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // only write the base properties
            var layer = base.Clone();
            // Parent is marked XmlIgnore, so the group hierarchy is not written here. The
            // resulting ThemeBaseLayer element name is what ReadXml searches for.
            var serializer = new XmlSerializer(typeof (ThemeBaseLayer));
            serializer.Serialize(writer, layer);

            if (this.RuleProperties != null)
            {
                serializer = new XmlSerializer(typeof (RuleProperties));
                serializer.Serialize(writer, this.RuleProperties);
            }

            if (this.LabelingData != null)
            {
                serializer = new XmlSerializer(typeof(LabelingData));
                serializer.Serialize(writer, this.LabelingData);
            }

            if (this.Renderer != null)
            {
                // XmlSerializer cannot handle the COM renderer, so it is written through the
                // ArcObjects XML serializer into an in-memory ArcObjects stream.
                var arcGIsStream = new XMLStreamClass();

                // direct the writer to the stream
                var x = new XMLWriterClass();
                x.WriteTo(arcGIsStream);

                // serialize the Object
                var xmlSerializer = new XMLSerializerClass();
                xmlSerializer.WriteObject(x, null, null, "", "", this.Renderer);

                // Wrapping the ArcObjects output in a Renderer element lets WriteNode copy it into
                // the .NET writer as one child element. ReadXml later unwraps it with
                // ReadInnerXml.
                var steamReader = new XmlTextReader("<Renderer>" + arcGIsStream.SaveToString() + "</Renderer>", XmlNodeType.Element, null);
                writer.WriteNode(steamReader, true);
            }
        }

        /// <summary>
        /// Returning null is allowed by IXmlSerializable when no schema is supplied.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        { return null; }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Clearing first means an absent or unreadable Renderer element leaves no renderer
            // from an earlier state.
            this.Renderer = null;
            try
            {
                // The reader starts on this layer's own element. ReadToDescendant steps into its
                // first ThemeBaseLayer child.
                if (reader.ReadToDescendant("ThemeBaseLayer"))
                {
                    var layer = new XmlSerializer(typeof (ThemeBaseLayer));
                    // Deserialize consumes the whole element and leaves the reader on the next
                    // sibling. That is why the checks below can test LocalName in the order
                    // WriteXml used; an element that was not written simply fails its check.
                    var baseLayer = (ThemeBaseLayer) layer.Deserialize(reader);
                    if (baseLayer != null)
                    {
                        this.Name = baseLayer.Name;
                        this.MaximumScale = baseLayer.MaximumScale;
                        this.LayerId = baseLayer.LayerId;
                        this.Transparency = baseLayer.Transparency;
                        this.MinimumScale = baseLayer.MinimumScale;
                        this.IsVisible = baseLayer.IsVisible;
                        this.DefinitionQuery = baseLayer.DefinitionQuery;
                    }
                }

                if (reader.LocalName == "RuleProperties")
                {
                    var serializer = new XmlSerializer(typeof (RuleProperties));
                    this.RuleProperties = (RuleProperties) serializer.Deserialize(reader);
                }
                if (reader.LocalName == "LabelingData")
                {
                    var serializer = new XmlSerializer(typeof(LabelingData));
                    this.LabelingData = (LabelingData)serializer.Deserialize(reader);
                }
                if (reader.LocalName == "Renderer")
                {
                    // ReadInnerXml returns the ArcObjects XML without the wrapper and moves the
                    // reader past the Renderer element.
                    var element = reader.ReadInnerXml();

                    var stream = new XMLStreamClass();
                    stream.LoadFromString(element);

                    var xmlReader = new XMLReaderClass();
                    xmlReader.ReadFrom(stream);

                    var xmlSerializer = new XMLSerializerClass();
                    // The as cast gives null when the stored object is not a feature renderer.
                    this.Renderer = xmlSerializer.ReadObject(xmlReader, null, null) as IFeatureRenderer;

                }
            }
            catch {}

            // This steps the reader on from where reading stopped, so the outer serializer can
            // continue after this layer.
            reader.Read();
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Performs a deep copy of the object
        /// </summary>
        /// <returns>A new ThemeBaseLayer instance</returns>
        public override ThemeBaseLayer Clone()
        {
            IFeatureRenderer clonedRenderer = null;
            if (this.Renderer != null)
            {
                // IClone is tried first. If the cast or the clone throws, the renderer is copied
                // through its IPersistStream implementation instead.
                try
                {
                    clonedRenderer = ((IClone)this.Renderer).Clone() as IFeatureRenderer;
                }
                catch
                {
                    clonedRenderer = global::IxdaVan.ArcGisExtensions.CopyPersistStream((IPersistStream)this.Renderer) as IFeatureRenderer;
                }
            }

            // Fields is copied into a new collection, so adding or removing fields on the clone
            // leaves the source list unchanged. The TMField items themselves are shared.
            var layer = new ThemeLayer
                        {
                            IsVisible = this.IsVisible,
                            MaximumScale = this.MaximumScale,
                            MinimumScale = this.MinimumScale,
                            Name = this.Name,
                            DefinitionQuery = this.DefinitionQuery,
                            Transparency = this.Transparency,
                            RuleProperties = new RuleProperties()
                            {
                                FeatureClassAlias = this.RuleProperties.FeatureClassAlias,
                                FeatureClassAliasCondition = this.RuleProperties.FeatureClassAliasCondition,
                                FeatureClassName = this.RuleProperties.FeatureClassName,
                                FeatureClassNameCondition = this.RuleProperties.FeatureClassNameCondition,
                                Fields = new ObservableCollection<TMField>(this.RuleProperties.Fields),
                                GeometryType = this.RuleProperties.GeometryType
                            },
                            Renderer = clonedRenderer,
                            LabelingData = this.LabelingData == null ? null : new LabelingData
                            {
                                DisplayAnnotation = this.LabelingData.DisplayAnnotation,
                                Data = this.LabelingData.Data == null ? null : this.LabelingData.Data.ToArray(),
                            }
                        };

            return layer;
        }
        #endregion

        /// <summary>
        /// This drops only this layer's reference to the renderer, leaving the rule and labeling
        /// settings in place.
        /// </summary>
        public void ClearRenderer()
        {
            this.Renderer = null;
        }
    }

    /// <summary>
    /// LabelingData holds the annotation flag and an opaque byte payload. It is serialized by
    /// XmlSerializer, which needs the parameterless constructor.
    /// </summary>
    [NotInternalized]
    public class LabelingData
    {
        public LabelingData() { this.DisplayAnnotation = false; }
        /// <summary>
        /// This constructor stores the given array itself without copying it. DisplayAnnotation
        /// stays at its default of false.
        /// </summary>
        public LabelingData(byte[] data) { this.Data = data; }
        public bool DisplayAnnotation { get; set; }
        public byte[] Data { get; set; }
    }
}
