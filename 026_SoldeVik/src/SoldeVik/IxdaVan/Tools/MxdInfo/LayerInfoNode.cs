/*
 * Serializable tree node for one layer; constructors pass the property and change handler to
 * DocumentInfoNode, and nested layer nodes can be listed apart from other children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.ComponentModel;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    [Serializable]
    public class LayerInfoNode : DocumentInfoNode
    {
        public LayerInfoNode()
        { }        

        public LayerInfoNode(PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        { }

        public LayerInfoNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged)
        {
        }

        /// <summary>
        /// retrieves the sub layer child nodes
        /// </summary>
        /// <returns>enumerable of child nodes</returns>
        public IEnumerable<LayerInfoNode> GetSublayersNodes()
        {
            // Keeps child order, so GetLayer can pair each result by index with the matching
            // sublayer of a group layer.
            return Children.OfType<LayerInfoNode>();
        }
        
	}    
}
