/*
 * Serializable tree node type adding nothing to DocumentInfoNode; each constructor only forwards
 * its arguments to the matching base constructor.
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
    public class MapInfoNode : DocumentInfoNode
    {
        /// <summary>
        /// Parameterless constructor lets serializers that require one create instances.
        /// </summary>
        public MapInfoNode()
        { }        

        public MapInfoNode(PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        { }
  
        public MapInfoNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged)
        {
        }
    }    
}
