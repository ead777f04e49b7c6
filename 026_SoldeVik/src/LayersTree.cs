/*
 * Mirrors a map's layer hierarchy as a tree whose nodes are also indexed by integer id in one
 * dictionary, with id 0 reserved for the root. Each layer is attached under whichever group layer
 * lists it, and group branches that end up empty can be pruned afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;

namespace BriteTra. ExtractMap
{
    public class LayersTreeNode : TreeNode<ILayer>
    {
        public LayersTreeNode(ILayer layer, int id) : base(layer)
        {
            NodeId = id;
        }

        public int NodeId { get; set; }

        public bool IsGroup
        {
            get
            {
                // Composite layers count as groups, except annotation and mosaic layers.
                return Value is IGroupLayer
                       || (Value is ICompositeLayer
                           && !(Value is IAnnotationLayer)
                           && !(Value is IMosaicLayer));
            }
        }

        public bool IsNodeVisible
        {
            get
            {
                // A node is visible only when its own layer and every ancestor layer are visible,
                // checked recursively up to node 0.
                if (NodeId == 0) return true;//level 0 is always visible
                if (!Value.Visible) return false;//if layer is not visible
                else return ((LayersTreeNode)Parent).IsNodeVisible;
            }
        }

        public IEnumerable<int> ChildrenIDs
        {
            get
            {
                return Children.Cast<LayersTreeNode>().Select(x => x.NodeId);
            }
        }

        public LayersTreeNode FindChildById(int id)
        {
            return Children.Cast<LayersTreeNode>().FirstOrDefault(x => x.NodeId == id);
        }

        public LayersTreeNode AddChildNode(LayersTreeNode node)
        {
            node.Parent = this;
            Children.Add(node);
            return node;
        }
    }

    public class LayersTree
    {
        private int pid;
        private IDictionary<int, LayersTreeNode> root;

        public LayersTreeNode RootNode
        {
            get { return root[0]; }
        }

        public LayersTreeNode GetNode(int id)
        {
            root.TryGetValue(id, out var node);
            return node;
        }

        public int NodeCount
        {
            // The root node is in the dictionary but is not counted.
            get { return root.Count - 1; }
        }

        public IEnumerable<ILayer> AllLayers
        {
            get
            {
                return root.Values.Where(x => x.NodeId != 0).Select(x => x.Value);
            }
        }

        public int GenerateId()
        {
            // Post-increment returns the current id and then advances, so ids are handed out once
            // each in ascending order.
            return pid++;
        }

        public LayersTreeNode FindLayerNode(ILayer layer)
        {
            return root.Values.FirstOrDefault(a => a.Value == layer);
        }

        public LayersTreeNode FindParentNode(ILayer layer)
        {
            // Scans the direct sublayers of every group node by reference; the first group that
            // contains the layer wins.
            foreach (var node in root.Values)
                if (node.IsGroup)
                {
                    var groupLyr = (ICompositeLayer)node.Value;
                    for (int i = 0, count = groupLyr.Count; i < count; i++)
                        if (groupLyr.Layer[i] == layer) return node;
                }
            return null;
        }

        public LayersTreeNode AddLayer(ILayer layer)
        {
            // A layer whose group is not yet in the tree goes under the root, so groups should be
            // added before their members. A layer that is already present is not added again, and
            // null is returned.
            var node = FindParentNode(layer) ?? root[0];
            LayersTreeNode newItem = null;
            if (FindLayerNode(layer) == null)
            {
                node.AddChildNode(newItem = new LayersTreeNode(layer, GenerateId()));
                root.Add(newItem.NodeId, newItem);
            }

            return newItem;
        }

        public bool RemoveEmptyChildren(int nodeId)
        {
            var node = GetNode(nodeId);
            if (node == null) return false;
            // Non-group layers below the root are never reported empty, so only groups left with
            // no layers are pruned, along with their dictionary entries.
            if (nodeId != 0 && !node.IsGroup) return false;
            for (int i = 0; i < node.Children.Count; i++)
            {
                if (!RemoveEmptyChildren(((LayersTreeNode)node[i]).NodeId)) continue;
                root.Remove(((LayersTreeNode)node[i]).NodeId);
                node.RemoveChild(node[i]);
            }
            // The root reports true when left childless, but it is not itself removed here.
            return node.Children.Count == 0;
        }
    }
}
