/*
 * Builds a generic tree in which each node holds a value, a parent link and an ordered child list;
 * children are created through AddChild so their parent is set, and Traverse walks the subtree
 * depth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriteTra.ExtractMap
{
    public class TreeNode<T>
    {
        private TreeNode<T> _parent;
        private T _value;

        private readonly List<TreeNode<T>> _children = new List<TreeNode<T>>();

        public TreeNode() { }

        public TreeNode(T value)
        {
            this.Value = value;
        }

        [XmlIgnore]
        public TreeNode<T> this[int i]
        {
            get { return _children[i]; }
        }

        [XmlIgnore]
        public TreeNode<T> Parent
        {
            get { return _parent; }
            protected set { this._parent = value; }
        }

        [XmlIgnore]
        public T Value
        {
            get { return _value; }
            set { this._value = value; }
        }

        [XmlIgnore]
        public List<TreeNode<T>> Children
        {
            get { return _children; }
        }

        public virtual TreeNode<T> AddChild(T value)
        {
            // The protected Parent setter can be used in this initializer because the initializer
            // runs inside TreeNode<T>.
            var node = new TreeNode<T>(value) { Parent = this };
            _children.Add(node);
            return node;
        }

        public virtual TreeNode<T>[] AddChildren(params T[] values)
        {
            // Children are appended in the order of values, and the returned array lines up index
            // for index with values.
            return values.Select(AddChild).ToArray();
        }

        public virtual bool RemoveChild(TreeNode<T> node)
        {
            // Returns false when the node is not a direct child; the removed node's Parent is left
            // unchanged.
            return _children.Remove(node);
        }

        public void Traverse(Action<T> action)
        {
            // Pre-order: this node's value comes first, then each child's subtree in list order.
            action(Value);
            foreach (var child in _children)
                child.Traverse(action);
        }
    }
}
