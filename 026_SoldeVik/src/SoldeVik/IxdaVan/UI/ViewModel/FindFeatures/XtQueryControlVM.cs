/*
 * Backs a query editor made of an ordered, level-nested list of expressions held by an
 * XtExpressionsTree and shown through a collection view. Each command casts its parameter to a
 * sequence, filters it to XtExpression items, hands the work to the tree and then resets
 * SelectedExpressions so the affected items stay selected. Expressions are disposed when they
 * leave the collection, when the editor is reset through Initialize and when this view model is
 * disposed. Drag and drop goes through the tree's own collection, so only expressions already in
 * this tree count as valid drag sources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;
using GongSolutions.Wpf.DragDrop;
using System.Collections;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common;
using Res = SoldeVik.IxdaVan.UI.Properties.Resources;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    /// <summary>
    ///   Provides group functionality for query expressions.
    /// </summary>
    public sealed class XtQueryControlVM : XtBaseVM, IDisposable, IDropTarget
    {
        /// <summary>
        /// Supplies the focus map for each new expression and is the fallback source of a toc item
        /// when DefaultTocItem is null.
        /// </summary>
        private readonly IXtDocument _document;
        /// <summary>
        /// Passed unchanged, together with _canSelectGroup, to the constructor of every expression
        /// this class creates.
        /// </summary>
        private readonly Func<IXtTocItem, bool> _filter;
        private readonly bool _canSelectGroup;
        /// <summary>
        /// Set once the first Dispose call has run, so repeated calls do nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        ///   Gets the selected expressions.
        /// </summary>
        public ObservableCollection<XtExpression> SelectedExpressions { get; } = new ObservableCollection<XtExpression>();

        public XtQueryControlVM(IXtDocument document, Func<IXtTocItem, bool> filter, bool canSelectGroup)
        {
            _document = document;
            _filter = filter;
            _canSelectGroup = canSelectGroup;

            ExpressionsTree = new XtExpressionsTree();
            // The default view is the one WPF shares for this collection, so other bindings to the
            // same collection see the same sorting, filtering and current item.
            Expressions = CollectionViewSource.GetDefaultView(ExpressionsTree.Expressions);

            // A parameter that is not a sequence becomes null through the "as" cast, and every Can
            // method treats null as "not allowed" or passes it on to the tree.
            GroupCommand = new RelayCommand(items => Group(items as IEnumerable), items => CanGroup(items as IEnumerable));
            UngroupCommand = new RelayCommand(items => Ungroup(items as IEnumerable), items => CanUngroup(items as IEnumerable));
            DeleteExpressionsCommand = new RelayCommand(items => DeleteExpressions(items as IEnumerable), items => CanDeleteExpressions(items as IEnumerable));
            MoveExpressionsUpCommand = new RelayCommand(items => MoveExpressionsUp(items as IEnumerable), items => CanMoveExpressionsUp(items as IEnumerable));
            MoveExpressionsDownCommand = new RelayCommand(items => MoveExpressionsDown(items as IEnumerable), items => CanMoveExpressionsDown(items as IEnumerable));
            CopyExpressionsCommand = new RelayCommand(items => CopyExpressions(items as IEnumerable), items => CanCopyExpressions(items as IEnumerable));
            PasteExpressionsBeforeCommand = new RelayCommand(items => PasteExpressionsBefore(items as IEnumerable), items => CanPasteExpressionsBefore(items as IEnumerable));
            PasteExpressionsAfterCommand = new RelayCommand(items => PasteExpressionsAfter(items as IEnumerable), items => CanPasteExpressionsAfter(items as IEnumerable));
            // The level parameter goes through Convert.ToInt32, so a null parameter becomes level
            // 0 and a string such as "2" becomes 2.
            AddExpressionCommand = new RelayCommand(level => AddExpression(Convert.ToInt32(level)), level => CanAddExpression(Convert.ToInt32(level)));
            NegateExpressionsCommand = new RelayCommand(items => NegateExpressions(items as IEnumerable), items => CanNegateExpressions(items as IEnumerable));

            //
            //  Observables
            //
            CollectionChangedEventManager.AddHandler(ExpressionsTree.Expressions, OnExpressionsCollectionChanged);
            // The collection handler is registered through the weak event manager, while this tree
            // event holds a strong reference and has to be removed in Dispose.
            ExpressionsTree.TreeChanged += OnExpressionsTreeChanged;
        }

        public XtExpressionsTree ExpressionsTree { get; }

        /// <summary>
        ///   Gets the expressions collection.
        /// </summary>
        public ICollectionView Expressions { get; }

        /// <summary>
        /// Offers the levels a new expression may take, from 1 up to the level of the last
        /// expression; for example, a last level of 3 gives 1, 2, 3, and an empty list gives only
        /// 1.
        /// </summary>
        public IEnumerable<int> NewLevels
        {
            get
            {
                XtExpression lastExpression = ExpressionsTree.Expressions.LastOrDefault();
                return lastExpression == null ? new[] { 1 } : Enumerable.Range(1, lastExpression.Level).ToArray();
            }
        }

        /// <summary>
        ///   Gets or sets the toc item that should be automatically
        ///   assigned to the new expressions.
        /// </summary>
        public IXtTocItem DefaultTocItem { get; set; }

        /// <summary>
        /// Resets the editor to a single level-1 expression that uses tocItem; the selection is
        /// cleared before the expressions are removed so that no removed item stays selected.
        /// </summary>
        public void Initialize(IXtTocItem tocItem)
        {
            DefaultTocItem = tocItem;

            SelectedExpressions.Clear();
            RemoveExpressions();
            ExpressionsTree.Clear();
            AddExpression(1);
        }

        /// <summary>
        /// Each expression is disposed before the Clear call, because Clear raises a Reset
        /// notification with no OldItems, so the collection handler has nothing to dispose in that
        /// case.
        /// </summary>
        private void RemoveExpressions()
        {
            foreach (XtExpression expression in ExpressionsTree.Expressions)
                expression.Dispose();

            ExpressionsTree.Expressions.Clear();
        }

        /// <summary>
        /// Disposes items that removals take out of the collection; for Reset, OldItems is null, so
        /// the empty fallback applies and nothing is disposed here.
        /// </summary>
        private void OnExpressionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    IEnumerable<XtExpression> expressions = e.OldItems?.OfType<XtExpression>() ?? Enumerable.Empty<XtExpression>();
                    foreach (XtExpression expression in expressions)
                        expression.Dispose();

                    break;
            }
        }

        private void OnExpressionsTreeChanged(object sender, EventArgs e)
        {
            // Raises a change with this fixed name rather than a property name, so listeners must
            // compare against this exact string.
            OnPropertyChanged("XtQueryControlVM_ExpressionsTree");
        }

        #region Group

        public ICommand GroupCommand { get; }

        /// <summary>
        ///   Gets the unspecified parameters message.
        /// </summary>
        public string UnspecifiedParametersMessage
        {
            get
            {
                //  Get the error messages for the expressions.
                IEnumerable<string> errorMessages = ExpressionsTree.Expressions.Select((exp, index) => new { Index = index, ErrorMessage = exp.UnspecifiedParametersMessage })
                                                                  .Select((exp, index) => new { Index = exp.Index, ErrorMessage = new { Index = index + 1, ErrorMessage = exp.ErrorMessage?.Trim() } })
                                                                  .Where(exp => !string.IsNullOrWhiteSpace(exp.ErrorMessage.ErrorMessage))
                                                                  .Select(errorMessage => string.Format(Res.XtFindFeatures_Query_ExpressionErrorTemplate, errorMessage.ErrorMessage.Index, errorMessage.ErrorMessage.ErrorMessage));
                return string.Join(Environment.NewLine, errorMessages).Trim();
            }
        }

        /// <summary>
        ///   Gets the error.
        /// </summary>
        public string Error
        {
            get
            {
                //  Get the error messages for the expressions.
                IEnumerable<string> errorMessages = ExpressionsTree.Expressions.Select((exp, index) => new { Index = index, ErrorMessage = exp.Error })
                                                                  .Select((exp, index) => new { Index = exp.Index, ErrorMessage = new { Index = index + 1, ErrorMessage = exp.ErrorMessage?.Trim() } })
                                                                  .Where(exp => !string.IsNullOrWhiteSpace(exp.ErrorMessage.ErrorMessage))
                                                                  .Select(errorMessage => string.Format(Res.XtFindFeatures_Query_ExpressionErrorTemplate, errorMessage.ErrorMessage.Index, errorMessage.ErrorMessage.ErrorMessage));
                return string.Join(Environment.NewLine, errorMessages).Trim();
            }
        }
        /// <summary>
        /// After the tree regroups the items, they are selected again so the user keeps the same
        /// selection; a null parameter does nothing.
        /// </summary>
        private void Group(IEnumerable items)
        {
            List<XtExpression> selectedItems = items == null ? null : items.OfType<XtExpression>().ToList();
            if (selectedItems == null)
                return;

            ExpressionsTree.GroupExpressions(selectedItems);
            SelectedExpressions.Clear();

            foreach (XtExpression expression in selectedItems)
                SelectedExpressions.Add(expression);
        }

        private bool CanGroup(IEnumerable items)
        {
            //
            //  Need at least 2 to group.
            //
            return items != null && items.OfType<XtExpression>().Skip(1).Any();
        }

        #endregion

        #region Ungroup

        public ICommand UngroupCommand { get; }

        /// <summary>
        /// A null or empty selection returns early; otherwise the tree ungroups the items and they
        /// are selected again.
        /// </summary>
        private void Ungroup(IEnumerable items)
        {
            List<XtExpression> selectedItems = items == null ? null : items.OfType<XtExpression>().ToList();
            if (selectedItems == null || !selectedItems.Any())
                return;

            ExpressionsTree.UngroupExpressions(selectedItems);
            SelectedExpressions.Clear();

            foreach (XtExpression expression in selectedItems)
                SelectedExpressions.Add(expression);
        }

        private bool CanUngroup(IEnumerable items)
        {
            //
            //  Require at least 1 item at level greater then 1 to ungroup.
            //
            return items != null && items.OfType<XtExpression>().Any(e => e.Level > 1);
        }

        #endregion

        #region DeleteExpression

        public ICommand DeleteExpressionsCommand { get; }

        /// <summary>
        /// Removes the selected expressions and then selects the one that followed the last
        /// selected item, or the last remaining one.
        /// </summary>
        private void DeleteExpressions(IEnumerable items)
        {
            List<XtExpression> selectedItems = items == null ? null : items.OfType<XtExpression>().ToList();
            if (selectedItems == null || !selectedItems.Any())
                return;

            ObservableCollection<XtExpression> oldExpressions = ExpressionsTree.Expressions;

            //
            //  Need to save the index of the first
            //  item to work out which to select.
            //
            int index = selectedItems.Select(oldExpressions.IndexOf).Max() + 1;
            // When the last item is among those deleted, the index equals Count (deleting D gives
            // 4 of 4), so no successor exists and null is used.
            XtExpression newItem = index >= oldExpressions.Count ? null : oldExpressions[index];

            //
            //  Remove the reqested items.
            //
            ExpressionsTree.DeleteExpressions(selectedItems);

            //
            //  If there are no expressions left, add a default one.
            //
            if (!ExpressionsTree.Expressions.Any())
            {
                // Deleting everything resets the editor, so the list is never left empty.
                Initialize(DefaultTocItem);
                return;
            }

            //
            //  Restore the selection.
            //
            SelectedExpressions.Clear();
            // With no successor, the selection falls back to the last element of the collection
            // reference captured before the deletion.
            SelectedExpressions.Add(newItem ?? oldExpressions.Last());
        }

        private bool CanDeleteExpressions(IEnumerable items)
        {
            return items != null && items.OfType<XtExpression>().Any();
        }

        #endregion

        #region MoveUpExpression

        public ICommand MoveExpressionsUpCommand { get; }

        private void MoveExpressionsUp(IEnumerable items)
        {
            // The filtered sequence is lazy, so it is enumerated once by the Any check and again
            // inside the tree.
            IEnumerable<XtExpression> selectedItems = items == null ? null : items.OfType<XtExpression>();
            if (selectedItems == null || !selectedItems.Any())
                return;

            ExpressionsTree.MoveExpressionsUp(selectedItems);
        }

        private bool CanMoveExpressionsUp(IEnumerable items)
        {
            //
            //  Can't move the first item up.
            //
            return ExpressionsTree.CanMoveExpressionsUp(items?.OfType<XtExpression>());
        }

        #endregion

        #region MoveDownExpression

        public ICommand MoveExpressionsDownCommand { get; }

        private void MoveExpressionsDown(IEnumerable items)
        {
            IEnumerable<XtExpression> selectedItems = items == null ? null : items.OfType<XtExpression>();
            if (selectedItems == null || !selectedItems.Any())
                return;

            ExpressionsTree.MoveExpressionsDown(selectedItems);
        }

        private bool CanMoveExpressionsDown(IEnumerable items)
        {
            //
            //  Can't move the last item down.
            //
            return ExpressionsTree.CanMoveExpressionsDown(items?.OfType<XtExpression>());
        }

        #endregion

        #region CopyExpression

        public ICommand CopyExpressionsCommand { get; }

        private void CopyExpressions(IEnumerable items)
        {
            // An empty or missing selection returns early, and the method ends there.
            IEnumerable<XtExpression> selectedItems = items?.OfType<XtExpression>();
            if (selectedItems == null || !selectedItems.Any())
                return;
        }

        private bool CanCopyExpressions(IEnumerable items)
        {
            return items != null && items.OfType<XtExpression>().Any();
        }

        #endregion

        #region PasteExpressionsBefore

        public ICommand PasteExpressionsBeforeCommand { get; }

        private void PasteExpressionsBefore(IEnumerable items)
        {

        }

        private bool CanPasteExpressionsBefore(IEnumerable items)
        {
            // The paste commands are always enabled.
            return true;
        }

        #endregion

        #region PasteExpressionsAfter

        public ICommand PasteExpressionsAfterCommand { get; }

        private void PasteExpressionsAfter(IEnumerable items)
        {

        }

        private bool CanPasteExpressionsAfter(IEnumerable items)
        {
            return true;
        }

        #endregion

        #region AddExpression

        public ICommand AddExpressionCommand { get; }

        private void AddExpression(int level)
        {
            // Both sides get DefaultTocItem when it is set; when it is null, GetAppropriateTocItem
            // is called once for each side.
            var expression = new XtExpression(_document.FocusMap, _filter, _canSelectGroup) {
                LeftTocItem = DefaultTocItem ?? XtFindFeaturesUtilities.GetAppropriateTocItem(_document),
                RightTocItem = DefaultTocItem ?? XtFindFeaturesUtilities.GetAppropriateTocItem(_document),
            };

            // The tree places the new expression at the end, inside the last group that fits the
            // requested level.
            ExpressionsTree.AddExpressionToLastGroup(expression, level);
        }

        private bool CanAddExpression(int level)
        {
            return true;
        }

        #endregion

        #region NegateExpression

        public ICommand NegateExpressionsCommand { get; }

        private void NegateExpressions(IEnumerable items)
        {

        }

        /// <summary>
        /// Negation is always enabled.
        /// </summary>
        private bool CanNegateExpressions(IEnumerable items)
        {
            return true;
        }

        #endregion

        public override string ToString()
        {
            // The text of the query comes from the tree.
            return ExpressionsTree.ToString();
        }

        /// <summary>
        /// With disposing set, this disposes every expression still in the tree and removes both
        /// handlers; the flag is set in either case, so any later call returns at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                foreach (XtExpression expression in ExpressionsTree.Expressions)
                    expression.Dispose();

                CollectionChangedEventManager.RemoveHandler(ExpressionsTree.Expressions, OnExpressionsCollectionChanged);
                ExpressionsTree.TreeChanged -= OnExpressionsTreeChanged;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #region IDropTarget Members

        /// <summary>
        /// Effects are set only when the data is DragData wrapping an expression from this tree and
        /// the pointer is not over that same expression; in every other case Effects is left
        /// unchanged and the drop is not offered.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            //
            //  See if the target is valid.
            //
            if (!(dropInfo.Data is XtExpression.DragData sourceItem) || !(sourceItem.Expression is XtExpression source))
                return;

            //
            //  Validate the source.
            //
            if (ExpressionsTree.Expressions.IndexOf(source) < 0)
                return;

            //
            //  Check the target.
            //
            XtExpression target = dropInfo.TargetItem as XtExpression;

            //
            //  It's valid if we are not over itself.
            //
            if (ReferenceEquals(source, target))
                return;

            //
            //  Valid
            //
            dropInfo.Effects = DragDropEffects.Move | DragDropEffects.Scroll;
            // The custom adorner draws the insertion marker in place of the library default.
            dropInfo.DropTargetAdorner = typeof(View.ExpressionDropAdorner);
        }

        public void Drop(IDropInfo dropInfo)
        {
            // The position comes from the drag data's ReferenceExpression, Above and TargetLevel
            // rather than from dropInfo, and the source is not checked against this tree again
            // here.
            if (!(dropInfo.Data is XtExpression.DragData dragData))
                return;

            //
            //  Insert the item at the drop location.
            //
            ExpressionsTree.InsertExpression(dragData.Expression, dragData.ReferenceExpression, dragData.Above, dragData.TargetLevel);
        }

        #endregion
    }
}
