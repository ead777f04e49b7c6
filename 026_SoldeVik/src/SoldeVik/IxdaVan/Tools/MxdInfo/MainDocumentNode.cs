using System;
using System.ComponentModel;
using System.Linq;

using SoldeVik.IxdaVan.Logging;
using System.Xml.Serialization;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

using SoldeVik.Utils;
using SoldeVik.IxdaVan.Tools.Properties;
using ESRI.ArcGIS.Display;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    [Serializable]
    public class MainDocumentNode : DocumentInfoNode
	{
		string _documentPath = null; // path of the doc, for now we support only 1, i.e. either the current or one other mxd document
        private IMxDocument _mxDoc = null; // Currently loaded esri object

        public MainDocumentNode()
        { }
		
        public MainDocumentNode(bool isCurrentArcMapDoc, PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        {
            IsCurrentArcMapDocument = isCurrentArcMapDoc;
        }       

        [XmlElement("DocumentPath", typeof(string), IsNullable = false)]
        public string DocumentPath
        {
            get { return _documentPath; }
            set { _documentPath = value; }
        }

        [XmlIgnore]
        public bool IsCurrentArcMapDocument { get; private set; }

        public IMap GetMap(int mapIndex)
        {
            IMapDocument mapDoc = null; // the document object that we open
            IMap map = null; // the map with the given index

            // different behavior if we use the CURRENT document or another document
            if (IsCurrentArcMapDocument)
            {
                if (_mxDoc == null)
                {
                    _mxDoc = Localization2.ArcGisUtils.Application.Document as IMxDocument;
                }

                if (_mxDoc == null)
                {
                    return null;
                }
                IMaps maps = _mxDoc.Maps;

                if (maps == null)
                {
                    return null;
                }

                return maps[mapIndex];
            }
            else
            {
                // if filepath is empty, we cannot open the file
                if (!string.IsNullOrEmpty(_documentPath))
                {
                    // first we need to open the MXD
                    try
                    {
                        mapDoc = new MapDocument();
                        mapDoc.Open(_documentPath, "");

                        // activate blinking
                        try
                        {
                            (mapDoc.PageLayout as IActiveView).Activate((int)NativeMethods.GetDesktopWindow());
                        }
                        catch (Exception)
                        { }

                        // now we can get the map with the given index
                        if (mapDoc != null)
                            map = mapDoc.get_Map(mapIndex);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, Resources.TryOpenDocument);
                    }
                    finally
                    {
                        if (mapDoc != null)
                            mapDoc.Close();
                    }
                }
            }
            
            // bring map to the front and blink    
            try
            {
                if ((IActiveView)map != null)
                    (map as IActiveView).Activate((int)NativeMethods.GetDesktopWindow());
            }
            catch (Exception)
            { 
            }

            return map;
        }

        public ILayer GetLayerForNode(DocumentInfoNode searchNode)
        {
            // first we need to get the maps folder
            DocumentInfoNode mapsNode = FindChildByName(Resources.LocalizedText1212, 1);

            if (mapsNode == null)
            {
                return null;
            }

            var mapIndex = 0;
            ILayer resultLayer = null;
            // first we need to find the correct map, which includes our node
            while (mapIndex < mapsNode.Children.Count 
                    && (mapsNode.Children[mapIndex] == null
                        || mapsNode.Children[mapIndex].FindChildByID(searchNode.Value.PropertyID) == null))
            {
                ++mapIndex;
            }
                
            // if we didn't find one, no need to continue searching
            if (mapIndex >= mapsNode.Children.Count)
            {
                return null;
            }                

            // get the map, object, which the map node is representing and check, whether it was found
            var mapToLoad = GetMap(mapIndex);
            var layersNode = mapsNode.Children[mapIndex].FindChildByName(Resources.LocalizedText0712, 1);
            if (mapToLoad == null || layersNode == null)
            {
                return null;
            }

            // loop through the layers of the map and search each of them for our node
            var layerCount = mapToLoad.LayerCount;
            for (var layerIndex = 0; layerIndex < layerCount; ++layerIndex)
            {
                var layer = mapToLoad.get_Layer(layerIndex);
                var layerNode = layersNode.Children[layerIndex] as LayerInfoNode;

                resultLayer = GetLayer(layer, layerNode, searchNode);

                if (resultLayer != null)
                {
                    return resultLayer;
                }
            }

            return null;
        }

        private ILayer GetLayer(ILayer layer, LayerInfoNode startLayerNode, DocumentInfoNode searchNode)
        {
            var searchedForSubLayer = startLayerNode.Value.PropertyID == searchNode.Value.PropertyID;
            var hasCorrectChildLayerNodes = !searchedForSubLayer
                && startLayerNode.Children.Where(x => !(x is LayerInfoNode)).Any(a => a.Value.PropertyID == searchNode.Value.PropertyID);
            var groupLayer = layer as ICompositeLayer;
            
            // if we found the correct layer, no need to continue, return the current layer
            if (searchedForSubLayer || hasCorrectChildLayerNodes)
            {
                return layer;
            }

            // if we are on a group layer, we need to search for our node and loop through the grouped layers
            if (groupLayer != null)
            {
                var subLayerNodes = startLayerNode.GetSublayersNodes().ToList();
                var subLayerIndex = 0;
                var minLength = Math.Min(groupLayer.Count, subLayerNodes.Count);
                while (subLayerIndex < minLength)
                {
                    var subLayerOfInterest = groupLayer.get_Layer(subLayerIndex);
                    var potLayerNode = subLayerNodes[subLayerIndex];
                    subLayerOfInterest = GetLayer(subLayerOfInterest, potLayerNode, searchNode);
                    // check if we found our node
                    if (subLayerOfInterest != null)
                    {
                        return subLayerOfInterest;
                    }

                    // increment index
                    ++subLayerIndex;
                }
            }

            return null;
        }
    }
}
