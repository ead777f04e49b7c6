using System.Collections.Generic;

namespace SoldeVik.Algorithms.Core
{
    /// <summary>
    /// Represents a fast 2D spatial index for a set of rectangles or arbitrary points.
    /// </summary>
    /// <typeparam name="T">Objects which the quad tree can hold.</typeparam>
    public class QuadTree<T> where T : global::IxdaVan.IBoundsProvider
    {
        private QuadTreeNode<T> QTree;
        private XtRectangle mRect;

        public delegate void QTAction(QuadTreeNode<T> obj);

        /// <summary>
        /// Creates a quad tree.
        /// </summary>
        /// <param name="rectangle">The bounds of the tree.</param>
        /// <param name="tolerance">The minimum spatial partition.</param>
        public QuadTree(XtRectangle rectangle, double tolerance)
        {
            mRect = rectangle;
            QTree = new QuadTreeNode<T>(mRect, tolerance);
        }

        /// <summary>
        /// The root nodes rectangle.
        /// </summary>
        public XtRectangle Rectangle
        {
            get { return this.mRect; }
        }

        /// <summary>
        /// The total number of items in the entire tree.
        /// </summary>
        public int Count
        {
            get { return this.QTree.Count; }
        }

        /// <summary>
        /// Insert an item into the spatial tree.
        /// </summary>
        /// <param name="item">The item to insert.</param>
        public void Insert(T item)
        {
            this.QTree.Insert(item);
        }

        /// <summary>
        /// Searches the tree for all intersections with the given area.
        /// </summary>
        /// <param name="area">The rectangle to query the tree with.</param>
        /// <returns>List of search results.</returns>
        public List<T> Query(XtRectangle area)
        {
            return this.QTree.Query(area);
        }

        /// <summary>
        /// Invokes an action for every node in the tree.
        /// </summary>
        /// <param name="action">Delegate which receives a QuadTree node.</param>
        public void ForEach(QTAction action)
        {
            this.QTree.ForEach(action);
        }
    }

    public class QuadTreeNode<T> where T : global::IxdaVan.IBoundsProvider
    {
        private XtRectangle mBounds;
        private List<T> mContents = new List<T>();
        private List<QuadTreeNode<T>> mChildren = new List<QuadTreeNode<T>>(4);
        private double mTol;

        /// <summary>
        /// Creates a quad tree node.
        /// </summary>
        /// <param name="bounds">Bounds of this node (and it's child nodes).</param>
        /// <param name="tolerance">The minimum spatial partition.</param>
        public QuadTreeNode(XtRectangle bounds, double tolerance)
        {
            mBounds = bounds;
            mTol = tolerance;
        }

        /// <summary>
        /// Is the node and it's children empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.mBounds.IsEmpty || (this.mChildren.Count == 0 && this.mContents.Count == 0); }
        }

        /// <summary>
        /// The bounds of the node.
        /// </summary>
        public XtRectangle Bounds
        {
            get { return this.mBounds; }
        }

        /// <summary>
        /// The count of items contained in the node (including children).
        /// </summary>
        public int Count
        {
            get {
                int count = 0;
                foreach (QuadTreeNode<T> node in this.mChildren)
                    count += node.Count;
                count += this.Contents.Count;
                return count;
            }
        }

        /// <summary>
        /// All items in the node and it's children as a single list.
        /// </summary>
        public List<T> SubTreeContents
        {
            get
            {
                List<T> list = new List<T>();
                foreach (QuadTreeNode<T> node in this.mChildren)
                    list.AddRange(node.SubTreeContents);
                list.AddRange(this.Contents);
                return list;
            }
        }

        /// <summary>
        /// The items contained within the node.
        /// </summary>
        public List<T> Contents
        {
            get { return this.mContents; }
        }

        /// <summary>
        /// Queries the node and it's children for intersections with the given rectangle.
        /// </summary>
        /// <param name="queryArea">Area to search with.</param>
        public List<T> Query(XtRectangle queryArea)
        {
            List<T> elements = new List<T>();
            // loop through contents //
            foreach (T t in Contents)
                if(XtRectangle.Intersect(queryArea, t.Bounds))
                    elements.Add(t);

            // loop through child nodes //
            foreach (QuadTreeNode<T> child in this.mChildren)
            {
                if (child.IsEmpty) continue;
                if (this.Contains(child.Bounds, queryArea))
                {
                    // if child rect contains query rect, add the result of this child query and stop searching //
                    elements.AddRange(child.Query(queryArea));
                    break;
                }
                else if (this.Contains(queryArea, child.Bounds))
                {
                    // if query rect contains child rectangle, add all the contents of the child (and it's children) //
                    elements.AddRange(child.SubTreeContents);
                }
                else if (XtRectangle.Intersect(child.Bounds, queryArea))
                {
                    // if query rect intersects the child rect, add result of this child query into items list //
                    elements.AddRange(child.Query(queryArea));
                }
            }
            return elements; // all searches intersect query area //
        }

        /// <summary>
        /// Inserts an item into the node.
        /// </summary>
        /// <param name="item">Item to insert.</param>
        public void Insert(T item)
        {
            // if the item doesn't fit inside the node //
            if (!this.Contains(this.mBounds, item.Bounds))
                throw new System.Exception(global::IxdaVan.StringLookup.Decrypt("", 63352));

            // if the node doesn't have any children //
            if (this.mChildren.Count == 0)
                this.CreateChildren();

            // search the children for a fit to insert item //
            foreach (QuadTreeNode<T> child in this.mChildren)
                if (this.Contains(child.Bounds, item.Bounds))
                {
                    child.Insert(item);
                    return;
                }

            // add to contents list //
            this.Contents.Add(item);
        }

        /// <summary>
        /// Invokes an action for all children.
        /// </summary>
        /// <param name="action">Delegate which receives a QuadTree Node.</param>
        public void ForEach(QuadTree<T>.QTAction action)
        {
            action(this); // invoke action for this node //
            foreach (QuadTreeNode<T> child in this.mChildren)
                child.ForEach(action); // invoke action for subtrees //
        }

        /// <summary>
        /// Creates child nodes.
        /// </summary>
        private void CreateChildren()
        {
            if (this.mBounds.Height * this.mBounds.Width <= System.Math.Min(1000.0 * this.mTol, 1e-6))
                return;

            double halfWidth = this.mBounds.Width / 2;
            double halfHeight = this.mBounds.Height / 2;

            this.mChildren.Add(new QuadTreeNode<T>(new XtRectangle(this.mBounds.XMin, this.mBounds.YMin, this.mBounds.XMin + halfWidth, this.mBounds.YMin + halfHeight), this.mTol));
            this.mChildren.Add(new QuadTreeNode<T>(new XtRectangle(this.mBounds.XMin, this.mBounds.YMin + halfHeight, this.mBounds.XMin + halfWidth, this.mBounds.YMax), this.mTol));
            this.mChildren.Add(new QuadTreeNode<T>(new XtRectangle(this.mBounds.XMin + halfWidth, this.mBounds.YMin, this.mBounds.XMax, this.mBounds.YMin + halfHeight), this.mTol));
            this.mChildren.Add(new QuadTreeNode<T>(new XtRectangle(this.mBounds.XMin + halfWidth, this.mBounds.YMin + halfHeight, this.mBounds.XMax, this.mBounds.YMax), this.mTol));
        }

        private bool Contains(XtRectangle lhs, XtRectangle rhs)
        {
            // left hand side contains right hand side, allowing for the tolerance //
            return (lhs.XMin <= rhs.XMin || System.Math.Abs(lhs.XMin - rhs.XMin) <= this.mTol)
                   && (lhs.XMax >= rhs.XMax || System.Math.Abs(lhs.XMax - rhs.XMax) <= this.mTol)
                   && (lhs.YMin <= rhs.YMin || System.Math.Abs(lhs.YMin - rhs.YMin) <= this.mTol)
                   && (lhs.YMax >= rhs.YMax || System.Math.Abs(lhs.YMax - rhs.YMax) <= this.mTol);
        }
    }
}
