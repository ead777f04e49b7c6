/*
 * Adapts the document-information nodes to ITreeModel, so that a tree view can ask for the
 * children of any parent and whether it has any. Each class answers GetChildren(null) with its own
 * root level and derives the children of any other parent from that parent. HasChildren always
 * defers to GetChildren and reports false when GetChildren returns null. LayerInfoTreeModel also
 * classifies a layer from its flags when it is built from a LayerT.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.MxdInfo;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class DocumentInfoTreeModel : DocumentInfoNode, ITreeModel
    {
        public DocumentInfoTreeModel() { }
        public DocumentInfoTreeModel(PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        { }


        #region ITreeModel Members

        /// <summary>
        /// Resolves in this order: null gives this node's children, a DocumentInfoNode gives its
        /// children, another ITreeModel gives that model's root level, and anything else gives
        /// null.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (null == parent)
                return Children;

            var documentInfoNode = parent as DocumentInfoNode;
            if (null != documentInfoNode)
                return documentInfoNode.Children;

            var treeModel = parent as ITreeModel;
            if (null != treeModel)
                return treeModel.GetChildren(null);

            return null;
        }

        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);

            if (null == children)
                return false;
            // Cast and Any stop at the first element, so a large child list is not walked in full.
            return children.Cast<object>().Any();
        }

        #endregion
    }

    [Serializable]
    public class LayerInfosTreeModel : DocumentNodesObservableCollection, ITreeModel
    {
        public LayerInfosTreeModel() { }

        public LayerInfosTreeModel(System.Collections.Generic.IEnumerable<DocumentInfoNode> list)
            : base(list)
        { }

        /// <summary>
        /// The collection is its own root. A parent that is a DocumentNodesObservableCollection is
        /// returned as it is, and anything else becomes null through the as cast, which HasChildren
        /// reports as false.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (null == parent) return this;
            return parent as DocumentNodesObservableCollection;
        }

        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            if (null == children) return false;
            return children.Cast<object>().Any();
        }
    }

    [Serializable]
    public class LayerInfoTreeModel : LayerInfoNode, ITreeModel
    {
        public XtLayerType LayerType { get; set; }
        public LayerGeometryType LayerGeometryType { get; set; }

        public LayerInfoTreeModel()
        { }


        public LayerInfoTreeModel(LayerT layert, PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        {
            // The layer name serves as both the node's name and its value.
            PropName = layert.Name;
            PropValue = layert.Name;

            // Flags are tested in priority order, so a layer that is both a raster catalog and a
            // raster layer counts as a raster catalog; a layer with none of the tested flags is
            // treated as a feature layer.
            if (layert.IsRasterCatalogLayer)
                LayerType = XtLayerType.IsRasterCatalogLayer;
            else if (layert.IsRasterLayer)
                LayerType = XtLayerType.IsRasterLayer;
            else if (layert.IsGroupLayer)
                LayerType = XtLayerType.IsGroupLayer;
            else if (layert.IsAnnotationLayer)
                LayerType = XtLayerType.IsAnnotationLayer;
            else
                LayerType = XtLayerType.IsFeatureLayer;

            // Group and raster layers keep the default geometry type; every other kind copies it
            // from the layer.
            if (LayerType != XtLayerType.IsGroupLayer && LayerType != XtLayerType.IsRasterLayer)
                LayerGeometryType = layert.LayerGeometryType;
        }

        public LayerInfoTreeModel(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged)
        { }

        #region ITreeModel Members

        /// <summary>
        /// Only child nodes of type LayerInfoTreeModel are returned, so plain property nodes under
        /// a layer never appear as tree branches; a parent that is not a node gives null.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (null == parent)
                return Children.OfType<LayerInfoTreeModel>();

            var documentInfoNode = parent as DocumentInfoNode;
            if (null != documentInfoNode)
                return documentInfoNode.Children.OfType<LayerInfoTreeModel>();

            return null;
        }

        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            if (null == children) return false;
            return children.Cast<object>().Any();
        }

        #endregion
    }

    [Serializable]
    [XmlRoot("DocumentInfoNode", IsNullable = false)]
    public class MapInfoTreeModel : MapInfoNode, ITreeModel
    {
        public MapInfoTreeModel()
        {
        }

        public MapInfoTreeModel(PropertyChangedEventHandler propertyChanged)
            : base(propertyChanged)
        { }

        public MapInfoTreeModel(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged)
        {
        }

        #region ITreeModel Members

        /// <summary>
        /// Resolves the same way as DocumentInfoTreeModel: its own children for null, a node's
        /// children, another model's root level, and otherwise null.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (null == parent)
                return Children;

            var node = parent as DocumentInfoNode;
            if (null == node)
            {
                ITreeModel treeModel = parent as ITreeModel;
                if (null == treeModel)
                    return null;
                return treeModel.GetChildren(null);
            }

            return (IEnumerable)node.Children;
        }

        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            if (null == children) return false;
            return children.Cast<object>().Any();
        }

        #endregion
    }
}
