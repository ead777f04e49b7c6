/*
 * Serializable tree node type with no members of its own; its constructors only forward the
 * optional document property and change handler to DocumentInfoNode.
 */
using System;
using System.Xml.Serialization;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.ComponentModel;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    [Serializable]
    public class LayersInfoNode : DocumentInfoNode
    {
        public LayersInfoNode()
        { }        

        public LayersInfoNode(PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        {}
  
        /// <summary>
        /// The handler defaults to null when omitted.
        /// </summary>
        public LayersInfoNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged)
        {
        }
    }    
}
