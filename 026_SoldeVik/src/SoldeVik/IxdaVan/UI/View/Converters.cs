/*
 * Value converters, a drop adorner and a template selector for expression and field views. The
 * multi-value converters pick their inputs by type rather than by binding order, and they return
 * Binding.DoNothing when an input is missing, leaving the target unchanged. ExpressionDropAdorner
 * reads the drag state from DropInfo, the list's XtQueryControlVM and its expression tree. It
 * clamps a nesting level from the pointer position, writes it into the dragged DragData and draws
 * an indented insertion line. XtFieldValueEditorTemplateSelector chooses an editor template by
 * field type.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.FindFeatures;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

#endregion Using Directives

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class EnumerableToBoolConverter : IMultiValueConverter
    {
        #region Methods

        /// <summary>
        /// Returns true when all conditions are met.
        /// Condition 1 : One of the values is an Enumerable
        /// Condition 2 : The other values are the same as values inside the collection
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is null)
            {
                return Binding.DoNothing;
            }

            IEnumerable another = values.OfType<IEnumerable>().FirstOrDefault();

            // Only the chosen collection is excluded, and by reference, so any later enumerable
            // stays a sample and is compared as a single value.
            IEnumerable<object> samples = values.Where(a => a != another);

            // With no enumerable, or nothing to compare against it, the target is left unchanged
            // instead of receiving false.
            if (another is null || !samples.Any())
            {
                return Binding.DoNothing;
            }

            // Contains uses Equals, so {[1,2,3], 2, 3} gives true and {[1,2,3], 2, 4} gives false.
            // OfType drops null elements, so a null sample never matches.
            return samples.All(a => another.OfType<object>().Contains(a));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion Methods
    }
    /// <summary>
    /// True only for a non-null enumerable with at least one non-null element. OfType skips nulls,
    /// so a list holding only nulls gives false, as do null and non-enumerable values.
    /// </summary>
    public sealed class SingleEnumerableToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable ie && ie.OfType<object>().Any();
        }
    
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Turns a numeric scale into text through UnitConverter and parses it back; zero stands for no
    /// scale.
    /// </summary>
    public class ScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var scale = 0d;
            try
            {
                scale = System.Convert.ToDouble(value);
            }
            catch
            {
            }
    
            return scale == 0 ? Resources.LocalizedText1412 : UnitConverter.ScaleToString(scale);
        }
    
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var scale = value as string;
            if (string.IsNullOrEmpty(scale))
            {
                return 0;
            }
    
            // Parse failures are swallowed and yield zero, like empty input, so the source gets
            // no-scale rather than a binding error.
            try
            {
                return UnitConverter.StringToScale(scale);
            }
            catch
            {
            }
    
            return 0.0;
        }
    }
    /// <summary>
    /// Drop adorner that draws a gray horizontal line with a triangle at each end, indented to show
    /// the nesting level a dragged expression will get.
    /// </summary>
    public sealed class ExpressionDropAdorner : DropTargetAdorner
    {
        #region Fields
    
        private static readonly Pen _triangleBorderPen;
    
        private static readonly PathGeometry _triangleGeometry;
    
        #endregion Fields
    
        #region Construction
    
        /// <summary>
        /// The triangle points right: its tip is at (5,0) and its base runs from (0,-5) to (0,5).
        /// The segments are not stroked, so only the fill is drawn. Freezing the pen and geometry
        /// makes them read-only, so every adorner instance can share them.
        /// </summary>
        static ExpressionDropAdorner()
        {
            _triangleBorderPen = new Pen(Brushes.Gray, 2);
            _triangleGeometry = new PathGeometry
            {
                Figures =
                {
                    new PathFigure
                    {
                        StartPoint = new Point(5, 0),
                        Segments =
                        {
                            new LineSegment(new Point(0, -5), false),
                            new LineSegment(new Point(0, 5), false)
                        }
                    }
                }
            };
    
            _triangleBorderPen.Freeze();
            _triangleGeometry.Figures[0].Segments[0].Freeze();
            _triangleGeometry.Figures[0].Segments[1].Freeze();
            _triangleGeometry.Figures[0].Freeze();
            _triangleGeometry.Freeze();
        }
    
        #endregion Construction
    
        public ExpressionDropAdorner(UIElement adornedElement, DropInfo dropinfo)
        : base(adornedElement, dropinfo)
        {
        }
    
        #region Methods
    
        protected override void OnRender(DrawingContext drawingContext)
        {
            var listBox = DropInfo.VisualTarget as ItemsControl;
            if (listBox is not null)
            {
                var dropTarget = DropInfo.VisualTargetItem;
                var itemsControl = listBox;
                if (dropTarget is not null)
                {
                    itemsControl = ItemsControl.ItemsControlFromItemContainer(DropInfo.VisualTargetItem);
                }

                // Inserting at the end has no container at that index, so the index is clamped to
                // the last item. With 5 items and InsertIndex 5, the index becomes 4, and the line
                // is later moved to that item's bottom edge.
                var index = Math.Min(DropInfo.InsertIndex, itemsControl.Items.Count - 1);

                var isLastInGroup = false;
                var targetGroup = DropInfo.TargetGroup;
                // After the last item of a bottom-level group, InsertIndex points at the next
                // group's first item; stepping back puts the line under the group's last item.
                // Example: a group ends at 2, there are 6 items and InsertIndex is 3, so index
                // becomes 2.
                if (targetGroup is not null && targetGroup.IsBottomLevel && DropInfo.InsertPosition.HasFlag(RelativeInsertPosition.AfterTargetItem))
                {
                    isLastInGroup = targetGroup.Items.IndexOf(DropInfo.TargetItem) == targetGroup.ItemCount - 1;
                    if (isLastInGroup && DropInfo.InsertIndex != itemsControl.Items.Count)
                    {
                        index--;
                    }
                }

                // Without a generated container there is nothing to measure against, so nothing is
                // drawn.
                var dropTargetAdorner = itemsControl.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;

                if (dropTargetAdorner is null)
                {
                    return;
                }

                var listBoxItem = DropInfo.VisualTargetItem as ListBoxItem;
                var xtExpression = (listBoxItem is not null ? listBoxItem.DataContext : null) as XtExpression;

                if (xtExpression is null)
                {
                    return;
                }

                var expressionTree = (listBox.DataContext as XtQueryControlVM)?.ExpressionsTree;

                if (expressionTree is null)
                {
                    return;
                }

                // Level computation
                var insertthisindex = expressionTree.Expressions.IndexOf(xtExpression);
                // The flag is true when the insert index is at or before the target expression's
                // index in the tree. Item1 and Item2 of the result serve as the lowest and highest
                // allowed level.
                var levelbounds = expressionTree.GetLevelBoundsForInsertion(xtExpression, DropInfo.InsertIndex <= insertthisindex);

                // Gets first container of the listboxItem to compute a level depth
                var firstItemContainer =
                    TreeHelper.FindChild<ItemsControl>(listBoxItem, "expressionItems")
                    .ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;

                // The width of the first nested item container is used as one indent step; it is 0
                // when that container does not exist.
                double itemlength = firstItemContainer is not null ? firstItemContainer.ActualWidth : 0;

                // Level computation from the drop position
                Point xy = DropInfo.DropPosition;
                // The level is the number of whole indent steps left of the pointer, plus one,
                // then clamped. For example, X 45 with step 20 gives 3, and bounds (1,2) bring it
                // down to 2.
                int level = (int)(xy.X / itemlength) + 1;
                if (level < levelbounds.Item1)
                {
                    level = levelbounds.Item1;
                }

                if (level > levelbounds.Item2)
                {
                    level = levelbounds.Item2;
                }

                // Stores data for future insert of the dragged expressions
                XtExpression.DragData draganddropTempData = DropInfo.Data as XtExpression.DragData;
                // These values are rewritten on every render, so the drag data holds the position
                // of the most recently drawn adorner.
                draganddropTempData.ReferenceExpression = xtExpression;
                draganddropTempData.Above = DropInfo.InsertIndex <= insertthisindex;
                draganddropTempData.TargetLevel = level;

                // Gets adorner rectangles
                var adornerRectangle = new Rect(dropTargetAdorner.TranslatePoint(new Point(), AdornedElement), dropTargetAdorner.RenderSize);
                // At the end of the list, or after a group's last item, the line is drawn under
                // the container rather than along its top.
                if (DropInfo.InsertIndex == itemsControl.Items.Count || isLastInGroup)
                {
                    adornerRectangle.Y += dropTargetAdorner.RenderSize.Height;
                }
                // The line starts level indent steps in from the container's left and runs to its
                // right edge; level 2 with step 20 starts 40 pixels in.
                Point fromPoint = new Point(adornerRectangle.X + (level * itemlength), adornerRectangle.Y);

                Point toPoint = new Point(adornerRectangle.Right, adornerRectangle.Y);
                drawingContext.DrawLine(_triangleBorderPen, fromPoint, toPoint);
                // The start triangle keeps its rightward point and the end one is turned 180
                // degrees, so both point into the line.
                this.DrawTriangle(drawingContext, fromPoint, 0d);
                this.DrawTriangle(drawingContext, toPoint, 180d);
            }
        }
    
        /// <summary>
        /// In a DrawingContext the transform pushed last applies first, so the triangle is rotated
        /// about its origin and then moved to the point. The triangle is filled with the pen's
        /// brush, and both pushes are popped to restore the context.
        /// </summary>
        private void DrawTriangle(DrawingContext ctx, Point position, double angle)
        {
            ctx.PushTransform(new TranslateTransform(position.X, position.Y));
            ctx.PushTransform(new RotateTransform(angle));
            ctx.DrawGeometry(_triangleBorderPen.Brush, null, _triangleGeometry);
            ctx.Pop();
            ctx.Pop();
        }
        #endregion Methods
    }
    /// <summary>
    /// Picks the expression, level and position helper by type, so binding order does not matter,
    /// and asks the helper whether the expression is last at that level. A missing int gives 0,
    /// which, like any level below 1, leaves the target unchanged.
    /// </summary>
    public sealed class XtExpressionLastPositionToBooleanConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is null)
            {
                return Binding.DoNothing;
            }
    
            var xtExpression = values.OfType<XtExpression>().FirstOrDefault();
            if (xtExpression is null)
            {
                return Binding.DoNothing;
            }
    
            var level = values.OfType<int>().FirstOrDefault();
            if (level < 1)
            {
                return Binding.DoNothing;
            }
    
            var expressionsTree = values.OfType<IXtExpressionPositionHelper>().FirstOrDefault();
            if (expressionsTree is null)
            {
                return Binding.DoNothing;
            }
    
            return expressionsTree.IsPositionLast(xtExpression, level);
        }
    
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Uses the same input rules as the last-position converter but returns the helper's position
    /// value for the expression at that level.
    /// </summary>
    public sealed class XtExpressionToPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is null)
            {
                return Binding.DoNothing;
            }
    
            var xtExpression = values.OfType<XtExpression>().FirstOrDefault();
            if (xtExpression is null)
            {
                return Binding.DoNothing;
            }
    
            var level = values.OfType<int>().FirstOrDefault();
            if (level < 1)
            {
                return Binding.DoNothing;
            }
    
            var expressionsTree = values.OfType<IXtExpressionPositionHelper>().FirstOrDefault();
            if (expressionsTree is null)
            {
                return Binding.DoNothing;
            }
    
            return expressionsTree.GetExpressionPosition(xtExpression, level);
        }
    
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #region Helpers
    
    /// <summary>
    /// A non-generic named list lets XAML declare templates as child elements of the selector's
    /// Templates property.
    /// </summary>
    internal sealed class XtFieldValueEditorTemplatesCollection : System.Collections.Generic.List<XtFieldValueEditorTemplate>
    {
        public XtFieldValueEditorTemplatesCollection()
        {
        }
    }

    internal sealed class XtFieldValueEditorTemplateSelector : DataTemplateSelector
    {
        public XtFieldValueEditorTemplatesCollection Templates { get; set; }
    
        /// <summary>
        /// Returns the first template whose FieldType equals the view model's field type, so later
        /// duplicates are ignored. Other items, a missing collection or no match fall back to the
        /// base selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is XtFieldValuesControlVM vm) || Templates is null)
            {
                return base.SelectTemplate(item, container);
            }
    
            var template = Templates.FirstOrDefault(a => a.FieldType == vm.Field.Type);
            return template?.DataTemplate ?? base.SelectTemplate(item, container);
        }
    }
    internal sealed class XtFieldValueEditorTemplate
    {
        public XtFieldType FieldType { get; set; }
    
        public DataTemplate DataTemplate { get; set; }
    }
    
    #endregion Helpers
}
