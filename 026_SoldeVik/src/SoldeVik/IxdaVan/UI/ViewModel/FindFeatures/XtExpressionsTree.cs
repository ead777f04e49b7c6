/*
 * Keeps a list of search expressions in two linked forms: a flat display order in Expressions and
 * a tree of group nodes under m_Root. Every public edit (add, group, ungroup, delete, move,
 * insert) changes the tree nodes and the flat order so they stay in step, then calls UpdateTree.
 * UpdateTree resets levels, removes or flattens trivial groups, rebuilds the per-level position
 * markers served through IXtExpressionPositionHelper, sets each expression's
 * OperationSwitcherLevel and raises TreeChanged. m_DictionaryHelper maps each expression to its
 * node, so lookups never search the tree. GetSqlExpression walks the same tree to build nested
 * And/Or SQL composites from each expression's operation.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.FindExistingLocations;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public sealed class XtExpressionsTree : IXtExpressionPositionHelper
    {
        #region Fields

        /// <summary>
        /// Not readonly because Clear replaces it, and UpdateTree promotes a lone child group to be
        /// the new root.
        /// </summary>
        XtGroupNode m_Root = new XtGroupNode();
        /// <summary>
        /// One dictionary per tree depth, with index 0 holding level 1. TransformExpressionsTree
        /// rebuilds them all from scratch on every UpdateTree, and GetExpressionPosition reads
        /// them.
        /// </summary>
        readonly List<Dictionary<XtExpression, XtExpressionPositionType>> m_LevelDictionaries = new List<Dictionary<XtExpression, XtExpressionPositionType>>();
        /// <summary>
        /// Filled by AddExpressionNode. Grouping and moving detach and reattach the same node
        /// instances, so an entry stays valid while its node changes parents.
        /// </summary>
        readonly Dictionary<XtExpression, XtExpressionNode> m_DictionaryHelper = new Dictionary<XtExpression, XtExpressionNode>();
        /// <summary>
        /// The flat order shown to the user. Grouping, ungrouping and moving reorder it so each
        /// group's expressions stay contiguous and follow the tree's leaf order.
        /// </summary>
        readonly ObservableCollection<XtExpression> m_Expressions = new ObservableCollection<XtExpression>();
        EventHandler m_TreeChanged;

        #endregion // Fields

        #region Events

        /// <summary>
        /// The accessors retry a compare-exchange until the delegate they read is still the stored
        /// one, so concurrent subscribe and unsubscribe calls cannot overwrite each other's change.
        /// </summary>
        public event EventHandler TreeChanged
        {
            add
            {
                EventHandler eventHandler = m_TreeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    // The swap happens only if m_TreeChanged still equals eventHandler2; otherwise
                    // the loop retries with the value another thread stored.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref m_TreeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = m_TreeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    // Same retry scheme as add, using Delegate.Remove.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref m_TreeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        #endregion // Events

        #region Properties

        public ObservableCollection<XtExpression> Expressions
        {
            get { return m_Expressions; }
        }

        #endregion

        #region Expression Tree Operations

        /// <summary>
        /// Creates a node for the expression, registers it in the lookup map and appends it as the
        /// last child of currentNode. A null argument makes it do nothing.
        /// </summary>
        void AddExpressionNode(XtExpression expression, XtGroupNode currentNode)
        {
            if (expression == null || currentNode == null)
                return;

            var node = new XtExpressionNode(expression);
            m_DictionaryHelper[expression] = node;
            currentNode.AddNode(node);
        }

        /// <summary>
        /// Returns null both for a null expression and for one that was never added through
        /// AddExpressionNode.
        /// </summary>
        XtExpressionNode FindExpressionNode(XtExpression expression)
        {
            if (expression == null)
                return null;

            XtExpressionNode node;
            return m_DictionaryHelper.TryGetValue(expression, out node) ? node : null;
        }

        /// <summary>
        /// Descends from the root through the last child at each step, once per level above 1. For
        /// example, level 3 follows the root's last node and then that group's last node. If any of
        /// those last nodes is not a group, the method returns without changing the tree or the
        /// collection.
        /// </summary>
        public void AddExpressionToLastGroup(XtExpression expression, int level)
        {
            var group = m_Root;

            var groupLevel = 1;
            while (groupLevel < level)
            {
                group = group.Nodes.LastOrDefault() as XtGroupNode;
                if (group == null)
                {
                    return;
                }

                ++groupLevel;
            }

            AddExpressionNode(expression, group);
            // The new node is the last leaf on the rightmost path of the tree, so appending it to
            // the end of the flat list keeps both orders matching.
            Expressions.Add(expression);
            UpdateTree();
        }

        #region Expression Grouping

        /// <summary>
        /// Wraps the given expressions into a new group that takes the tree slot of the anchor. The
        /// anchor is the shallowest expression, and on a tie the earliest in display order, because
        /// OrderBy is stable on the list already sorted here.
        /// </summary>
        public void GroupExpressions(IEnumerable<XtExpression> expressions)
        {
            if (expressions != null)
            {
                expressions = expressions.OrderBy(e => Expressions.IndexOf(e)).ToList();
            }

            if (expressions == null || !expressions.Any())
            {
                return;
            }

            var newGroup = new XtGroupNode();
            var firstExpression = expressions.OrderBy(e => e.Level).FirstOrDefault();
            var firstExpressionNode = FindExpressionNode(firstExpression);
            // Position just after the anchor in the flat list. Each other selected expression is
            // moved there in display order, so the group becomes contiguous right behind its
            // anchor.
            var firstExpressionIndex = Expressions.IndexOf(firstExpression) + 1;

            foreach (var expression in expressions.Where(e => e != firstExpression))
            {
                var expressionNode = FindExpressionNode(expression);
                var index = Expressions.IndexOf(expression);

                if (index >= firstExpressionIndex)
                {
                    // Trace for an expression after the anchor: [A,B,C] with anchor A
                    // (firstExpressionIndex 1) and C at 2 gives Move(2,1), producing [A,C,B], and
                    // the next one goes to 2.
                    Expressions.Move(index, firstExpressionIndex);
                    firstExpressionIndex += 1;
                }
                else
                {
                    // For an expression before the anchor: [B,A,C] with anchor A
                    // (firstExpressionIndex 2) and B at 0 gives Move(0,1), producing [A,B,C]. The
                    // anchor shifts left, so the insertion point stays at 2.
                    Expressions.Move(index, firstExpressionIndex - 1);
                }
                // Each node is detached from whatever group held it and appended to the new group
                // in display order. Groups left empty or with one child are cleaned up later by
                // UpdateTree.
                expressionNode.GetParentGroup().RemoveNode(expressionNode);
                newGroup.AddNode(expressionNode);
            }
            var parentGroup = firstExpressionNode.GetParentGroup();
            // The anchor must still be in its parent here for IndexOfNode to find the slot. It is
            // swapped out for the group first and only then inserted as the group's first child.
            var parentGroupIndex = parentGroup.IndexOfNode(firstExpressionNode);
            parentGroup.ReplaceNode(parentGroupIndex, newGroup);
            newGroup.InsertNode(firstExpressionNode, 0);
            UpdateTree();
        }

        /// <summary>
        /// Lifts each expression out of its group into the enclosing group, just after the group it
        /// left. Processing in reverse display order means each later insert at index + 1 lands
        /// before the earlier ones, which preserves the selection's relative order.
        /// </summary>
        public void UngroupExpressions(IEnumerable<XtExpression> expressions)
        {
            if (expressions != null)
            {
                expressions = expressions.OrderByDescending(e => Expressions.IndexOf(e)).ToList();
            }

            if (expressions == null || !expressions.Any())
            {
                return;
            }

            foreach (var expression in expressions)
            {
                var expressionNode = FindExpressionNode(expression);
                var parentGroup = expressionNode.GetParentGroup();
                var grandparentGroup = parentGroup.GetParentGroup();
                // An expression directly under the root has no enclosing group to move into and is
                // left where it is.
                if (grandparentGroup == null)
                {
                    continue;
                }

                var index = grandparentGroup.IndexOfNode(parentGroup);
                if (index < 0)
                {
                    throw new InvalidOperationException("Expression node group parent wasn't found in the current tree.");
                }

                parentGroup.RemoveNode(expressionNode);
                grandparentGroup.InsertNode(expressionNode, index + 1);
                // The flat list is reordered so the lifted expression follows the group's
                // remaining expressions. When the group is now empty, the expression already sits
                // where the group was, just before any siblings lifted earlier, and the list is
                // left unchanged.
                var lastExpression = parentGroup.Expressions.LastOrDefault();
                if (lastExpression != null)
                {
                    Expressions.Remove(expression);
                    var position = Expressions.IndexOf(lastExpression);
                    Expressions.Insert(position + 1, expression);
                }
            }
            UpdateTree();
        }

        #endregion // Expression Grouping

        /// <summary>
        /// Replaces the tree with an empty root and lets UpdateTree recompute the markers and raise
        /// TreeChanged.
        /// </summary>
        public void Clear()
        {
            m_Root = new XtGroupNode();
            UpdateTree();
        }

        #region Expression Deleting

        /// <summary>
        /// Removes the expressions from the flat list first, then strips their nodes from every
        /// group in the tree. Groups left empty are dropped by FixGroupsLevels during UpdateTree.
        /// </summary>
        public void DeleteExpressions(IEnumerable<XtExpression> expressions)
        {
            var expressionsList = expressions.ToList();
            expressions = expressionsList;
            if (expressions == null || !expressions.Any())
            {
                return;
            }

            foreach (var expression in expressions)
            {
                Expressions.Remove(expression);
            }

            DeleteExpressionNodesFromGroup(m_Root, expressions);
            UpdateTree();
        }

        /// <summary>
        /// Tries to remove each expression's node from this group, then recurses into the child
        /// groups that remain. OfType is evaluated lazily after the removals, so it sees only
        /// surviving nodes.
        /// </summary>
        void DeleteExpressionNodesFromGroup(XtGroupNode groupNode, IEnumerable<XtExpression> expressions)
        {
            foreach (var expression in expressions)
            {
                var expressionNode = FindExpressionNode(expression);
                groupNode.RemoveNode(expressionNode);
            }
            var groupNodes = groupNode.Nodes.OfType<XtGroupNode>();
            foreach (var node in groupNodes)
            {
                DeleteExpressionNodesFromGroup(node, expressions);
            }
        }

        #endregion

        #region Expression Moving Up and Down

        /// <summary>
        /// Checks only the earliest selected expression in display order. Any expression deeper
        /// than level 1 can always move up by leaving its group; at level 1 it needs a sibling
        /// before it.
        /// </summary>
        public bool CanMoveExpressionsUp(IEnumerable<XtExpression> expressions)
        {
            if (expressions != null)
            {
                expressions = expressions.OrderBy(e => Expressions.IndexOf(e)).ToList();
            }

            if (expressions == null || !expressions.Any())
            {
                return false;
            }

            var firstExpression = expressions.First();
            if (firstExpression.Level > 1)
            {
                return true;
            }

            var expressionNode = FindExpressionNode(firstExpression);
            return expressionNode.GetParentGroup().IndexOfNode(expressionNode) > 0;
        }

        /// <summary>
        /// If the selection is exactly the contents of one group, that group moves as a unit.
        /// Otherwise each node moves on its own, topmost first, so earlier moves do not collide
        /// with later ones.
        /// </summary>
        public void MoveExpressionsUp(IEnumerable<XtExpression> expressions)
        {
            if (expressions != null)
            {
                expressions = expressions.OrderBy(e => Expressions.IndexOf(e)).ToList();
            }

            if (expressions == null || !expressions.Any())
            {
                return;
            }

            var groupNode = GetCommonGroup(expressions);
            if (groupNode == null)
            {
                foreach (var expression in expressions)
                {
                    var expressionNode = FindExpressionNode(expression);
                    MoveNodeUp(expressionNode);
                }
            }
            else
            {
                MoveNodeUp(groupNode);
            }
            UpdateTree();
        }

        /// <summary>
        /// Three cases. A first child leaves its group for the slot just before that group in the
        /// grandparent; a first child of the root does nothing; any other node asks its parent
        /// group to shift it.
        /// </summary>
        void MoveNodeUp(XtNode node)
        {
            var parentGroup = node.GetParentGroup();
            var index = parentGroup.IndexOfNode(node);
            if (index < 0)
            {
                return;
            }

            if (index == 0)
            {
                // Placing the node just before the group it led keeps its position in the flat
                // list unchanged, so no list update is needed in this branch.
                var parentParentGroup = parentGroup.GetParentGroup();
                if (parentParentGroup == null)
                {
                    return;
                }

                var parentGroupIndex = parentParentGroup.IndexOfNode(parentGroup);
                parentGroup.RemoveNode(node);
                parentParentGroup.InsertNode(node, parentGroupIndex);
                return;
            }

            // A true result from MoveUp ends the step with the flat list left as it is. On false,
            // the node's expressions are shifted one place earlier below.
            if (parentGroup.MoveUp(node))
            {
                return;
            }

            IEnumerable<XtExpression> nodeExpressions = Enumerable.Empty<XtExpression>();
            var expressionNode = node as XtExpressionNode;
            if (expressionNode != null)
            {
                nodeExpressions = new[] { expressionNode.Expression };
            }
            else
            {
                var groupNode = node as XtGroupNode;
                if (groupNode != null)
                {
                    nodeExpressions = groupNode.Expressions;
                }
            }

            // Moving front to back shifts a contiguous block by one. For a block at 3 and 4,
            // Move(3,2) then Move(4,3) leaves the former item at 2 at index 4.
            foreach (var expression in nodeExpressions)
            {
                var index2 = Expressions.IndexOf(expression);
                Expressions.Move(index2, index2 - 1);
            }
        }

        /// <summary>
        /// The mirror of CanMoveExpressionsUp. The descending sort makes First the last selected
        /// expression in display order.
        /// </summary>
        public bool CanMoveExpressionsDown(IEnumerable<XtExpression> expressions)
        {
            if (expressions != null)
            {
                expressions = expressions.OrderByDescending(e => Expressions.IndexOf(e)).ToList();
            }

            if (expressions == null || !expressions.Any())
            {
                return false;
            }

            var firstExpression = expressions.First();
            if (firstExpression.Level > 1)
            {
                return true;
            }

            var expressionNode = FindExpressionNode(firstExpression);
            var parentGroup = expressionNode.GetParentGroup();
            return parentGroup.IndexOfNode(expressionNode) < parentGroup.NodesCount - 1;
        }

        /// <summary>
        /// The mirror of MoveExpressionsUp, moving the bottommost node first.
        /// </summary>
        public void MoveExpressionsDown(IEnumerable<XtExpression> expressions)
        {
            if (expressions != null)
            {
                expressions = expressions.OrderByDescending(e => Expressions.IndexOf(e)).ToList();
            }

            if (expressions == null || !expressions.Any())
            {
                return;
            }

            var groupNode = GetCommonGroup(expressions);
            if (groupNode == null)
            {
                foreach (var expression in expressions)
                {
                    var expressionNode = FindExpressionNode(expression);
                    MoveNodeDown(expressionNode);
                }
            }
            else
            {
                MoveNodeDown(groupNode);
            }
            UpdateTree();
        }

        /// <summary>
        /// The mirror of MoveNodeUp. A last child leaves its group for the slot just after that
        /// group (parentGroupIndex + 1), which again keeps its flat position.
        /// </summary>
        void MoveNodeDown(XtNode node)
        {
            var parentGroup = node.GetParentGroup();
            var nodeIndex = parentGroup.IndexOfNode(node);
            if (nodeIndex < 0)
            {
                return;
            }

            var nodesCount = parentGroup.NodesCount - 1;
            if (nodeIndex == nodesCount)
            {
                var parentParentGroup = parentGroup.GetParentGroup();
                if (parentParentGroup == null)
                {
                    return;
                }

                var parentGroupIndex = parentParentGroup.IndexOfNode(parentGroup);
                parentGroup.RemoveNode(node);
                parentParentGroup.InsertNode(node, parentGroupIndex + 1);
                return;
            }

            if (parentGroup.MoveDown(node))
            {
                return;
            }

            IEnumerable<XtExpression> nodeExpressions = Enumerable.Empty<XtExpression>();
            var expressionNode = node as XtExpressionNode;
            if (expressionNode != null)
            {
                nodeExpressions = new[] { expressionNode.Expression };
            }
            else
            {
                var groupNode = node as XtGroupNode;
                if (groupNode != null)
                {
                    nodeExpressions = groupNode.Expressions;
                }
            }

            // Reversed so the block moves back to front. For a block at 3 and 4, Move(4,5) then
            // Move(3,4).
            foreach (var expression in nodeExpressions.Reverse())
            {
                var index = Expressions.IndexOf(expression);
                Expressions.Move(index, index + 1);
            }
        }

        #endregion // Expression Moving Up and Down

        #region Expression Inserting

        /// <summary>
        /// Moves an expression that is already in the tree so it sits above or below
        /// referenceExpression at the requested level. The tree is changed first, then the flat
        /// list.
        /// </summary>
        public void InsertExpression(XtExpression expression, XtExpression referenceExpression, bool above, int level)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            if (referenceExpression == null)
            {
                throw new ArgumentNullException("referenceExpression");
            }

            if (level < 1)
            {
                throw new ArgumentException("Level must be greater than zero.", "level");
            }

            var expressionNode = FindExpressionNode(expression);
            // The node is detached before the reference's index is read, so that index reflects
            // the parent without the moved node.
            expressionNode.GetParentGroup().RemoveNode(expressionNode);

            var expressionNode2 = FindExpressionNode(referenceExpression);
            var parentGroup = expressionNode2.GetParentGroup();
            var index = parentGroup.IndexOfNode(expressionNode2);
            var group = referenceExpression.Level;

            // Same level: the expression becomes a sibling directly before or after the reference.
            if (level == group)
            {
                parentGroup.InsertNode(expressionNode, above ? index : index + 1);
            }
            else if (level < group)
            {
                index = 0;
                var num = parentGroup;
                // Shallower target: climb from the reference's group to the group holding nodes of
                // the target level, keeping the index of the branch just left. For example,
                // reference level 3 and target 1 climb twice and end in the root, with index set
                // to the level-2 branch containing the reference.
                for (var i = group; i != level; --i)
                {
                    var parentGroup2 = num.GetParentGroup();
                    index = parentGroup2.IndexOfNode(num);
                    num = parentGroup2;
                }

                num.InsertNode(expressionNode, above ? index : index + 1);
            }
            else
            {
                // Deeper target: the flat-list neighbour on the insertion side decides the group.
                // Above uses the previous expression, below uses the next one, so inserting above
                // the first or below the last expression has no neighbour.
                var index2 = Expressions.IndexOf(referenceExpression);
                XtExpression lastExpression;
                if (above)
                {
                    lastExpression = Expressions[index2 - 1];
                }
                else
                {
                    lastExpression = Expressions[index2 + 1];
                }

                var xtGroupNode = FindExpressionNode(lastExpression).GetParentGroup();
                var num2 = lastExpression.Level;

                var xtGroupNode2 = xtGroupNode;
                // The climb counts down from the neighbour's level to the target level, so the
                // neighbour must sit at least that deep.
                for (var j = num2; j != level; --j)
                {
                    xtGroupNode2 = xtGroupNode2.GetParentGroup();
                }

                // Above makes the expression the last child of the group ending just before the
                // reference. Below makes it the first child of the group starting just after.
                if (above)
                {
                    xtGroupNode2.AddNode(expressionNode);
                }
                else
                {
                    xtGroupNode2.InsertNode(expressionNode, 0);
                }
            }

            var oldIndex = Expressions.IndexOf(expression);
            if (oldIndex < 0)
            {
                return;
            }

            var newIndex = Expressions.IndexOf(referenceExpression);
            if (newIndex < 0)
            {
                return;
            }

            // ObservableCollection.Move removes at oldIndex and then inserts, so a reference after
            // the old slot shifts down by one. For example, [X,A,R] with old 0 and new 2 gives
            // Move(0,1), producing [A,X,R].
            if (above)
            {
                Expressions.Move(oldIndex, oldIndex < newIndex ? newIndex - 1 : newIndex);
            }
            else
            {
                // For below, [X,R,A] with old 0 and new 1 gives Move(0,1), producing [R,X,A]. When
                // old is after the reference, the target is new + 1.
                Expressions.Move(oldIndex, oldIndex > newIndex ? newIndex + 1 : newIndex);
            }
            UpdateTree();
        }

        /// <summary>
        /// Returns the (minimum, maximum) levels allowed for inserting next to the expression.
        /// Inserting above the first expression allows 1 through its level; inserting above any
        /// other is treated as inserting below the previous expression.
        /// </summary>
        public Tuple<int, int> GetLevelBoundsForInsertion(XtExpression expression, bool above)
        {
            if (above)
            {
                var index = Expressions.IndexOf(expression);
                if (index == 0)
                {
                    return Tuple.Create(1, expression.Level);
                }

                return GetLevelBoundsForInsertion(Expressions[index - 1]);
            }

            return GetLevelBoundsForInsertion(expression);
        }

        /// <summary>
        /// Bounds for inserting just below the expression. When the expression is not the last
        /// child, the range is its own level, up to the first level of a following group.
        /// </summary>
        Tuple<int, int> GetLevelBoundsForInsertion(XtExpression expression)
        {
            var xtExpressionNode = FindExpressionNode(expression);
            var xtGroupNode = xtExpressionNode.GetParentGroup();
            var num = xtGroupNode.IndexOfNode(xtExpressionNode);
            XtNode xtNode;
            // For a last child, the new item may also leave enclosing groups. The minimum drops by
            // one for each group that is itself last in its parent, and one more where a following
            // sibling exists.
            if (num >= xtGroupNode.NodesCount - 1)
            {
                var num2 = expression.Level;
                for (var xtGroupNode2 = xtGroupNode; xtGroupNode2 != null; xtGroupNode2 = xtGroupNode2.GetParentGroup())
                {
                    var parentGroup = xtGroupNode2.GetParentGroup();
                    if (parentGroup == null)
                    {
                        break;
                    }

                    if (parentGroup.IndexOfNode(xtGroupNode2) < parentGroup.NodesCount - 1)
                    {
                        // Trace: a level-3 expression last in its group, whose group is last in a
                        // level-2 group that is followed by another root node. The first pass
                        // drops num2 to 2, and the second pass returns (1, 3).
                        return Tuple.Create(num2 - 1, expression.Level);
                    }
                    --num2;
                }
                return Tuple.Create(num2, expression.Level);
            }
            else
            {
                xtNode = xtGroupNode.GetNodeAt(num + 1);
                if (!(xtNode is XtExpressionNode))
                {
                    var xtGroupNode3 = xtNode as XtGroupNode;
                    if (xtGroupNode3 == null)
                    {
                        return Tuple.Create(expression.Level, expression.Level);
                    }
                    // The next sibling is a group, so the new item may go down to that group's
                    // first expression level and join it.
                    return Tuple.Create(expression.Level, xtGroupNode3.Expressions.FirstOrDefault().Level);
                }
            }
            return Tuple.Create(expression.Level, expression.Level);
        }

        #endregion // Expression Inserting

        #region Group Retrieving

        /// <summary>
        /// Finds the group whose contents are exactly the selection. It takes the parent groups of
        /// the shallowest selected expressions, finds their closest common ancestor, and returns it
        /// only if that group's full expression set equals the selection. Selecting two of a
        /// group's three expressions therefore gives null.
        /// </summary>
        XtGroupNode GetCommonGroup(IEnumerable<XtExpression> expressions)
        {
            if (expressions == null || !expressions.Any())
            {
                return null;
            }

            var minLevel = expressions.Min(e => e.Level);
            var source = expressions.Where(e => e.Level == minLevel).Select(FindExpressionNode).ToList();
            var group = source.Select(n => n.GetParentGroup());
            var group2 = GetCommonGroup(group);
            if (new HashSet<XtExpression>(group2.Expressions).SetEquals(expressions))
            {
                return group2;
            }

            return null;
        }

        /// <summary>
        /// All input groups are parents of same-level nodes, so they sit at one depth. Climbing
        /// them together one level per call, with duplicates merged, meets at the first shared
        /// ancestor.
        /// </summary>
        XtGroupNode GetCommonGroup(IEnumerable<XtGroupNode> groups)
        {
            if (groups == null || !groups.Any())
            {
                return null;
            }

            groups = groups.Distinct();
            if (groups == null || !groups.Any())
            {
                return null;
            }

            if (groups.Skip(1).Any())
            {
                return GetCommonGroup(groups.Select(n => n.GetParentGroup()));
            }

            return groups.First();
        }

        #endregion // Group Retrieving

        #region Expressions Tree Transforming

        /// <summary>
        /// Clears the position dictionaries and refills them from the root, whose children are
        /// level 1.
        /// </summary>
        void TransformExpressionsTree()
        {
            m_LevelDictionaries.Clear();
            TransformExpressionsTree(1, m_Root);
        }

        /// <summary>
        /// Expression children get NotInGroupStart, Middle or End by their index in this group; a
        /// sole child counts as Start because index 0 is tested first. Every expression inside a
        /// child group is marked in this level's dictionary by where it falls in that group's span,
        /// then the child is walked one level deeper.
        /// </summary>
        void TransformExpressionsTree(int level, XtGroupNode groupNode)
        {
            if (m_LevelDictionaries.Count < level)
            {
                m_LevelDictionaries.Add(new Dictionary<XtExpression, XtExpressionPositionType>());
            }

            var dictionary = m_LevelDictionaries[level - 1];
            foreach (var node in groupNode.Nodes)
            {
                var expressionNode = node as XtExpressionNode;
                if (expressionNode != null)
                {
                    var expression = expressionNode.Expression;
                    var index2 = groupNode.IndexOfNode(expressionNode);
                    if (index2 == 0)
                    {
                        // Dictionary.Add throws on a duplicate key, so each expression may occur
                        // only once in the tree.
                        dictionary.Add(expression, XtExpressionPositionType.NotInGroupStart);
                    }
                    else if (index2 > 0 && index2 < groupNode.NodesCount - 1)
                    {
                        dictionary.Add(expression, XtExpressionPositionType.NotInGroupMiddle);
                    }
                    else if (index2 == groupNode.NodesCount - 1)
                    {
                        dictionary.Add(expression, XtExpressionPositionType.NotInGroupEnd);
                    }
                    continue;
                }

                var child = node as XtGroupNode;
                if (child == null)
                {
                    continue;
                }

                var expressions = child.Expressions.ToList();
                var index = groupNode.IndexOfNode(child);
                if (index == 0)
                {
                    // Groups reaching here are non-empty, because FixGroupsLevels runs first in
                    // UpdateTree and removes child groups with no nodes.
                    TransformFirstIndexNode(expressions, dictionary);
                }
                else if (index > 0 && index < groupNode.NodesCount - 1)
                {
                    TransformMiddleIndexNode(expressions, dictionary);
                }
                else if (index == groupNode.NodesCount - 1)
                {
                    TransformLastIndexNode(expressions, dictionary);
                }

                TransformExpressionsTree(level + 1, child);
            }
        }

        /// <summary>
        /// Marks the centre expression of a group that opens its parent: the exact middle for an
        /// odd count, and the one just before the centre for an even count. Count 5 gives Skip,
        /// Skip, StartExact, Take, Take; count 4 gives Skip, Start, Take, Take.
        /// </summary>
        void TransformFirstIndexNode(List<XtExpression> expressions, Dictionary<XtExpression, XtExpressionPositionType> currentNodeDictionary)
        {
            var count = expressions.Count;
            if (count % 2 == 1)
            {
                TransformExpressions(expressions, currentNodeDictionary, count / 2, XtExpressionPositionType.InGroupSkip, XtExpressionPositionType.InGroupStartExact, XtExpressionPositionType.InGroupTake);
            }
            else
            {
                TransformExpressions(expressions, currentNodeDictionary, count / 2 - 1, XtExpressionPositionType.InGroupSkip, XtExpressionPositionType.InGroupStart, XtExpressionPositionType.InGroupTake);
            }
        }

        /// <summary>
        /// Same split for a group between siblings, with Take on both sides of the centre.
        /// </summary>
        void TransformMiddleIndexNode(List<XtExpression> expressions, Dictionary<XtExpression, XtExpressionPositionType> currentNodeDictionary)
        {
            var count = expressions.Count;
            if (count % 2 == 1)
            {
                TransformExpressions(expressions, currentNodeDictionary, count / 2, XtExpressionPositionType.InGroupTake, XtExpressionPositionType.InGroupMiddleExact, XtExpressionPositionType.InGroupTake);
            }
            else
            {
                TransformExpressions(expressions, currentNodeDictionary, count / 2 - 1, XtExpressionPositionType.InGroupTake, XtExpressionPositionType.InGroupMiddle, XtExpressionPositionType.InGroupTake);
            }
        }

        /// <summary>
        /// Same split for a group closing its parent, with Take before the centre and Skip after
        /// it.
        /// </summary>
        void TransformLastIndexNode(List<XtExpression> expressions, Dictionary<XtExpression, XtExpressionPositionType> currentNodeDictionary)
        {
            var count = expressions.Count;
            if (count % 2 == 1)
            {
                TransformExpressions(expressions, currentNodeDictionary, count / 2, XtExpressionPositionType.InGroupTake, XtExpressionPositionType.InGroupEndExact, XtExpressionPositionType.InGroupSkip);
            }
            else
            {
                TransformExpressions(expressions, currentNodeDictionary, count / 2 - 1, XtExpressionPositionType.InGroupTake, XtExpressionPositionType.InGroupEnd, XtExpressionPositionType.InGroupSkip);
            }
        }

        /// <summary>
        /// Writes beforeMiddle for indices below middleIndex, middle at middleIndex, and
        /// afterMiddle for the rest.
        /// </summary>
        void TransformExpressions(List<XtExpression> expressions, Dictionary<XtExpression, XtExpressionPositionType> currentNodeDictionary, int middleIndex, XtExpressionPositionType beforeMiddlePositionType, XtExpressionPositionType middlePositionType, XtExpressionPositionType afterMiddlePositionType)
        {
            for (var i = 0; i < middleIndex; ++i)
            {
                currentNodeDictionary.Add(expressions[i], beforeMiddlePositionType);
            }

            currentNodeDictionary.Add(expressions[middleIndex], middlePositionType);
            for (var j = middleIndex + 1; expressions.Count > j; ++j)
            {
                currentNodeDictionary.Add(expressions[j], afterMiddlePositionType);
            }
        }

        /// <summary>
        /// Sets each expression's Level to its depth, depth first. It drops child groups left with
        /// no nodes and replaces a one-node child group with that node.
        /// </summary>
        static void FixGroupsLevels(XtGroupNode groupNode, int currentLevel)
        {
            if (groupNode == null)
                return;

            for (var i = 0; i < groupNode.NodesCount; i++)
            {
                var node = groupNode.GetNodeAt(i);

                var expressionNode = node as XtExpressionNode;
                if (expressionNode != null)
                    expressionNode.Expression.Level = currentLevel;

                var child = node as XtGroupNode;

                if (child != null)
                {
                    FixGroupsLevels(child, currentLevel + 1);
                    var nodesCount = child.NodesCount;
                    if (nodesCount == 0)
                    {
                        // The post-decrement revisits slot i, which now holds the node that
                        // followed the removed group.
                        groupNode.RemoveNodeAt(i--);
                    }
                    else if (nodesCount == 1)
                    {
                        // The recursion set these expressions one level deeper, so decrementing
                        // puts them at currentLevel. For example, a lone E inside a group under
                        // the root is set to 2 and then back to 1.
                        groupNode.ReplaceNode(i, child.Nodes.First());
                        foreach (var expr in child.Expressions)
                        {
                            var level = expr.Level;
                            expr.Level = level - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets OperationSwitcherLevel for each expression in display order. An expression that is
        /// not the first child of its group keeps its own level. One that leads its group subtracts
        /// the number of nested groups it opens, climbing while each group is the first child of a
        /// non-root parent.
        /// </summary>
        void RebuildCollection()
        {
            foreach (var expression in Expressions)
            {
                var node = FindExpressionNode(expression);
                var parentGroup = node.GetParentGroup();
                var firstNode = parentGroup.Nodes.FirstOrDefault() as XtExpressionNode;
                var lookupExpression = firstNode?.Expression;
                if (expression != lookupExpression)
                {
                    expression.OperationSwitcherLevel = expression.Level;
                    continue;
                }

                var parentGroupStep = 1;
                while (parentGroup != null)
                {
                    var nextNodeGroup = parentGroup.GetParentGroup();
                    // Trace: E at level 3 leads group g, g is first in group A, and A sits in the
                    // root. The climb counts 2 and stops at the root, giving 1. If g were not
                    // first in A, the result would be 2.
                    if (nextNodeGroup == m_Root || nextNodeGroup == null || nextNodeGroup.IndexOfNode(parentGroup) != 0)
                    {
                        break;
                    }

                    ++parentGroupStep;
                    parentGroup = nextNodeGroup;
                }

                expression.OperationSwitcherLevel = expression.Level - parentGroupStep;
            }

            var root = Expressions.FirstOrDefault();
            if (root != null)
            {
                // The first expression in display order always ends with 0, overriding whatever
                // the loop computed.
                root.OperationSwitcherLevel = 0;
            }
        }

        /// <summary>
        /// Levels are fixed first because RebuildCollection reads Level. The root itself is never
        /// flattened by FixGroupsLevels, so a root with one group child is handled here.
        /// </summary>
        void UpdateTree()
        {
            FixGroupsLevels(m_Root, 1);
            if (m_Root.NodesCount == 1)
            {
                var singleGroup = m_Root.Nodes.FirstOrDefault() as XtGroupNode;
                if (singleGroup != null)
                {
                    // Clearing Parent makes the promoted group report no parent, so upward climbs
                    // stop at it as the root. All its expressions move up one level.
                    singleGroup.Parent = null;
                    m_Root = singleGroup;
                    foreach (var expression in singleGroup.Expressions)
                    {
                        expression.Level--;
                    }
                }
            }

            TransformExpressionsTree();
            RebuildCollection();
            OnTreeChanged();
        }

        void OnTreeChanged()
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot leave a null delegate being invoked.
            var treeChanged = m_TreeChanged;
            if (treeChanged == null)
            {
                return;
            }
            treeChanged(this, System.EventArgs.Empty);
        }

        public XtSqlExpression GetSqlExpression(IXtTocItem tocItemToSearchIn, bool useSelection)
        {
            return GetSqlExpression(tocItemToSearchIn, useSelection, m_Root);
        }

        /// <summary>
        /// Collects one (SQL, operation) pair per child. An expression gives its own SQL and
        /// operation; a group gives its recursive SQL paired with its first expression's operation,
        /// and empty groups are skipped.
        /// </summary>
        static XtSqlExpression GetSqlExpression(IXtTocItem tocItemToSearchIn, bool useSelection, XtGroupNode node)
        {
            var list = new List<Tuple<XtSqlExpression, Core.Enums.XtExpressionOperationType>>(node.NodesCount);
            foreach (var child in node.Nodes)
            {
                var item = child as XtExpressionNode;
                if (item == null)
                {
                    var child2 = child as XtGroupNode;
                    if (child2 != null)
                    {
                        var firstOrDefault = child2.Expressions.FirstOrDefault();
                        if (firstOrDefault != null)
                        {
                            list.Add(Tuple.Create(GetSqlExpression(tocItemToSearchIn, useSelection, child2), firstOrDefault.Operation));
                        }
                    }
                }
                else
                {
                    var expression = item.Expression;
                    if (expression != null)
                    {
                        list.Add(Tuple.Create(expression.ToSqlExpression(), expression.Operation));
                    }
                }
            }
            if (list.Count > 1)
            {
                // The first item takes the second item's operation, so it is combined in the same
                // run as the item after it.
                list[0] = Tuple.Create(list[0].Item1, list[1].Item2);
            }
            var xtSqlCompositeExpression = XtFindFeaturesTool.ConstructSqlCompositeExpression(tocItemToSearchIn, useSelection, Core.Enums.XtSqlLogicalOperators.Or);
            for (var j = 0; j < list.Count; j++)
            {
                var operationType = list[j].Item2;
                // Consecutive items with equal operations form a run. And runs become one nested
                // And composite; any other run is added item by item to the outer Or composite.
                // Operations [x, And, Or, And, And] give Or(And(0,1), 2, And(3,4)).
                var list2 = list.Skip(j).TakeWhile(a => a.Item2 == operationType).ToList();
                if (operationType == Core.Enums.XtExpressionOperationType.And)
                {
                    var xtSqlCompositeExpression2 = XtFindFeaturesTool.ConstructSqlCompositeExpression(tocItemToSearchIn, useSelection, Core.Enums.XtSqlLogicalOperators.And);
                    foreach (var tuple in list2)
                    {
                        xtSqlCompositeExpression2.Add(tuple.Item1);
                    }

                    xtSqlCompositeExpression.Add(xtSqlCompositeExpression2);
                }
                else
                {
                    foreach (var valueTuple in list2)
                    {
                        xtSqlCompositeExpression.Add(valueTuple.Item1);
                    }
                }
                // Skips past the rest of the run; the loop's own increment moves to the next run's
                // start.
                j += list2.Count - 1;
            }
            return xtSqlCompositeExpression;
        }

        #endregion // Expressions Tree Transforming

        #region ToString

        public override string ToString()
        {
            return m_Root?.ToString() ?? string.Empty;
        }

        #endregion //ToString

        #endregion // Expression Tree Operations

        #region IXtExpressionPositionHelper Members

        /// <summary>
        /// Levels are 1-based. The result is None when level exceeds the depths computed by the
        /// last UpdateTree, or when the expression has no marker at that level.
        /// </summary>
        public XtExpressionPositionType GetExpressionPosition(XtExpression expression, int level)
        {
            if (m_LevelDictionaries.Count < level)
            {
                return XtExpressionPositionType.None;
            }

            XtExpressionPositionType result;
            return !m_LevelDictionaries[level - 1].TryGetValue(expression, out result) ? XtExpressionPositionType.None : result;
        }

        /// <summary>
        /// Only the three position kinds listed can be last. For those, the method walks the
        /// rightmost path down to the given level and checks whether the final node there is the
        /// expression or a group that contains it.
        /// </summary>
        public bool IsPositionLast(XtExpression expression, int level)
        {
            var expressionPosition = GetExpressionPosition(expression, level);
            switch (expressionPosition)
            {
                case XtExpressionPositionType.NotInGroupEnd:
                case XtExpressionPositionType.NotInGroupStart:
                case XtExpressionPositionType.InGroupEndExact:
                    {
                        var parentGroup = m_Root;
                        var index = 1;
                        while (index < level)
                        {
                            if (parentGroup != null)
                            {
                                parentGroup = parentGroup.Nodes.LastOrDefault() as XtGroupNode;
                                ++index;
                                continue;
                            }
                            break;
                        }

                        var lastNode = parentGroup != null ? parentGroup.Nodes.LastOrDefault() : null;
                        if (lastNode == null)
                            return false;

                        var lastNodeExpression = lastNode as XtExpressionNode;
                        if (lastNodeExpression != null)
                        {
                            return lastNodeExpression.Expression == expression;
                        }

                        var lastNodeGroup = lastNode as XtGroupNode;
                        return lastNodeGroup != null && lastNodeGroup.Expressions.Contains(expression);
                    }
            }

            return false;
        }

        #endregion
    }
}
