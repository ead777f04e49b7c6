/*
 * Wraps a geoprocessing multi-value parameter whose members are layers. Every constructor chains
 * to the four-argument one, which gives the declared data type and the stored value the same layer
 * member type. The two AddLayers overloads first pass the current value through EmptyGpValue and
 * then fill it, while AddLayer appends to GpValue as it stands. Each adding method writes the
 * multi-value back to GpValue. Layers, GetValue and LayersCount treat a null or empty value as
 * having no members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Represents an SoldeVik Gp parameter of type Multiple Layer
    /// </summary>

    public sealed class SoldeVikGPMultipleLayerParameter : SoldeVikGPParameterBase, IXToolsGpMultipleValueParameter
    {
        /// <summary>
        /// The defaults are an empty name and display name, a required parameter and the input
        /// direction.
        /// </summary>
        public SoldeVikGPMultipleLayerParameter()
                : this(string.Empty, string.Empty)
        {
        }

        public SoldeVikGPMultipleLayerParameter(string name, string displayName)
                : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultipleLayerParameter(string name, string displayName, esriGPParameterType type)
                : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPMultipleLayerParameter(string name, string displayName, esriGPParameterType type,
                esriGPParameterDirection direction)
                : base(name, displayName)
        {
            ParameterType = type;
            Direction = direction;
            // One layer type instance serves as the member type of both the data type and the
            // value, so members added later match the declared type.
            IGPDataType layerType = new GPLayerTypeClass();
            DataType = new GPMultiValueTypeClass {MemberDataType = layerType};
            Domain = new GPCodedValueDomainClass();
            GpValue = new GPMultiValueClass {MemberDataType = layerType};
            Enabled = true;
        }

        /// <summary>
        /// Returns an empty array when the whole value is empty. Otherwise it reads members by
        /// index, skips null or empty ones, and converts each with GpUtils.ExtractLayer. It drops
        /// nulls and layers that LayerChecker rejects, then removes repeats with Distinct using
        /// default equality.
        /// </summary>
        public ILayer[] Layers
        {
            get
            {
                IGPValue gpValue = GpValue;
                if (gpValue.IsEmpty())
                    return Enumerable.Empty<ILayer>().ToArray();
                var multiValue = (IGPMultiValue) gpValue;
                IEnumerable<IGPValue> gpValues = Enumerable.Range(0, multiValue.Count).Select(index => multiValue.get_Value(index));
                return gpValues.Where(x => x != null && !x.IsEmpty())
                        .Select(x => GpUtils.ExtractLayer(x))
                        .Where(layer => layer != null && SoldeVik.Utils.AL.LayerChecker.IsLayerValid(layer, true))
                        .Distinct().ToArray();
            }
        }

        /// <summary>
        /// Adds Layers
        /// </summary>
        /// <seealso cref="IGPMultiValue.AddValue"/>
        public void AddLayers(params IFeatureClass[] featureClasses)
        {
            IGPValue value = GpValue;
            // The value goes to EmptyGpValue by ref, and the loop fills whatever value comes back.
            EmptyGpValue(ref value);
            var multiGp = (IGPMultiValue) value;
            foreach (IFeatureClass featureClass in featureClasses)
            {
                IGPValue gpLayer = XtGpUtilities.GpUtilities.MakeGPValueFromObject(featureClass);
                // Any internal layer registered under this value's text is removed before the
                // value is added.
                XtGpUtilities.GpUtilities.RemoveInternalLayer(gpLayer.GetAsText());

                var gpLayerFeature = gpLayer as IGPFeatureLayer;
                // A value that is a feature layer is stored as its DEFeatureClass; any other value
                // is stored as it is.
                multiGp.AddValue(gpLayerFeature != null ? (IGPValue) gpLayerFeature.DEFeatureClass : gpLayer);
            }
            // Assigning back through the property makes the changed multi-value the parameter's
            // value.
            GpValue = multiGp as IGPValue;
        }

        public void AddLayers(IEnumerable<IFeatureLayer> featureLayers)
        {
            IGPValue value = GpValue;
            EmptyGpValue(ref value);
            var multiGp = (IGPMultiValue) value;
            foreach (IFeatureLayer featureLayer in featureLayers)
            {
                ESRI.ArcGIS.DataSourcesFile.IGPLayer gpLayer = XtGpUtilities.GpUtilities.MakeGPLayerFromLayer(featureLayer);
                var gpLayerValue = gpLayer as IGPValue;
                XtGpUtilities.GpUtilities.RemoveInternalLayer(gpLayerValue.GetAsText());
                // The internal registration is removed first and then re-added, so the feature
                // layer ends up mapped to its newly made GP layer.
                XtGpUtilities.GpUtilities.AddInternalLayer2(featureLayer, gpLayer);
                multiGp.AddValue(gpLayerValue);
            }
            GpValue = multiGp as IGPValue;
        }

        /// <summary>
        /// Adds layer to multilayers parameter
        /// </summary>
        /// <param name="layer">layer</param>
        public void AddLayer(ILayer layer)
        {
            // No emptying step here, so the layer is appended to the existing members.
            var multiGp = (IGPMultiValue) GpValue;
            ESRI.ArcGIS.DataSourcesFile.IGPLayer gpLayer = XtGpUtilities.GpUtilities.MakeGPLayerFromLayer(layer);
            var gpLayerValue = gpLayer as IGPValue;
            XtGpUtilities.GpUtilities.RemoveInternalLayer(gpLayerValue.GetAsText());
            XtGpUtilities.GpUtilities.AddInternalLayer2(layer, gpLayer);
            multiGp.AddValue(gpLayerValue);
            GpValue = multiGp as IGPValue;
        }

        /// <summary>
        /// Returns null for a null or empty value; otherwise the index goes straight to get_Value.
        /// </summary>
        public IGPValue GetValue(int i)
        {
            IGPValue gpValue = GpValue;
            if (gpValue == null || gpValue.IsEmpty())
                return null;
            var multiValue = (IGPMultiValue) gpValue;
            return multiValue.get_Value(i);
        }

        /// <summary>
        /// Reports zero for a null or empty value, else the multi-value's member count.
        /// </summary>
        public int LayersCount
        {
            get
            {
                IGPValue gpValue = GpValue;
                if (gpValue != null && !gpValue.IsEmpty())
                    return ((IGPMultiValue) gpValue).Count;
                return 0;
            }
        }
    }
}
