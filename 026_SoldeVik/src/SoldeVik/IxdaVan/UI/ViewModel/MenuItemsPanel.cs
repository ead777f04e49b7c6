using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// WPF panel that arranges its children in columns filling the available width.
    /// With animation support.
    /// </summary>
    /// <remarks>
    /// Makes use of the <see cref="Panel"/> base class.
    /// </remarks>
    public sealed class MenuItemsPanel : Panel
    {
        #region StretchToRows
        /// <summary>
        /// Gets or sets a <see cref="T:System.Boolean"/> value that determines whether
        /// each new row starts below the tallest item of the previous row.
        /// </summary>
        /// <value>
        /// <c>true</c> to align the rows;
        /// <c>false</c> to stack each column independently.
        /// </value>
        public bool StretchToRows
        {
            get { return (bool)GetValue(StretchToRowsProperty); }
            set { SetValue(StretchToRowsProperty, value); }
        }

        /// <summary>
        /// Identifies the StretchToRows dependency property.
        /// </summary>
        public static readonly DependencyProperty StretchToRowsProperty = DependencyProperty.Register(
            "StretchToRows",
            typeof(bool),
            typeof(MenuItemsPanel),
            new PropertyMetadata(false));
        #endregion

        #region UIElement animation storage
        /// <summary>
        /// Gets the dictionary that maps UI elements to their positions in the panel.
        /// </summary>
        /// <remarks>
        /// Is used to animate movement within the panel's children.
        /// </remarks>
        private readonly Dictionary<UIElement, Point> _uiElementPositions = new Dictionary<UIElement, Point>();
        #endregion

        #region Layout overrides
        /// <summary>
        /// Determines the amount of space this panel needs and provides that information
        /// to Measure().
        /// </summary>
        protected
            override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement uiElement in Children)
            {
                // measure the space required by each UI element (button)
                uiElement.Measure(availableSize);
                if (!_uiElementPositions.ContainsKey(uiElement))
                    _uiElementPositions.Add(uiElement, new Point(-1, -1));
            }

            // order the elements by size, largest first
            UIElement[] uiElements = Children.OfType<UIElement>()
                                             .OrderByDescending(uiElement => uiElement.DesiredSize.Height)
                                             .ThenByDescending(uiElement => uiElement.DesiredSize.Width)
                                             .ToArray();
            var columnCount = CalculateColumnsNumber(uiElements, availableSize);
            var columnHeights = new double[columnCount];
            var curColumn = 0;
            foreach (var el in uiElements)
            {
                columnHeights[curColumn % columnCount] += el.DesiredSize.Height;
                curColumn++;
            }
            return new Size(availableSize.Width, columnHeights.Max());
        }

        /// <summary>
        /// Arranges the content of Panel.
        /// </summary>
        /// <remarks>
        /// Uses the measurements of the children from the call to MeasureOverride()
        /// to control the amount of space allocated to each child visual.
        /// </remarks>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // calculate everything using the larger values (height etc.) 
            UIElement[] uiElements = Children
                .OfType<UIElement>()
                .OrderByDescending(uiElement => uiElement.DesiredSize.Height)
                .ThenByDescending(uiElement => uiElement.DesiredSize.Width)
                .ToArray();

            // determine the number of columns for the given width
            var columnCount = CalculateColumnsNumber(uiElements, finalSize);

            // determine the width of each column (maximum element width in the column)
            var columnWidths = new double[columnCount];
            int index = 0;
            foreach (var el in uiElements)
            {
                columnWidths[index % columnCount] = Math.Max(el.DesiredSize.Width, columnWidths[index % columnCount]);
                index++;
            }

            // the current height of each column
            var rowHeights = new double[columnCount];

            // determine the horizontal offset of each column
            var columnOffsets = new double[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                for (int j = 0; j < i; j++)
                    columnOffsets[i % columnCount] += columnWidths[j];
            }

            // put the elements into the view arranged in rows
            index = 0;
            foreach (var element in uiElements)
            {
                var translate = element.RenderTransform as TranslateTransform;
                if (translate == null)
                {
                    // set the origin of the element to top left
                    element.RenderTransformOrigin = new Point(0, 0);
                    translate = new TranslateTransform();
                    element.RenderTransform = translate;
                }

                // calculate column and row position; could apply to arbitrary column numbers
                double row = columnOffsets[index % columnCount];
                double col = rowHeights[index % columnCount];

                // arrange the UI element in the matrix
                element.Arrange(new Rect(new Point(0, 0), element.DesiredSize));

                // get the old position so it could animate from there
                Point oldPos;
                if (_uiElementPositions.TryGetValue(element, out oldPos))
                {
                    // compared to the new pos calculated for this layout pass
                    if (oldPos.X != row && oldPos.Y != col)
                    {
                        // show the element (animated)
                        var showDoubleAnimation = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(500))
                        {
                            EasingFunction = new ExponentialEase()
                            {
                                EasingMode = EasingMode.EaseIn,
                                Exponent = 2
                            }
                        };
                        element.BeginAnimation(OpacityProperty, showDoubleAnimation,
                                               HandoffBehavior.Compose);
                    }
                    _uiElementPositions[element] = new Point(row, col);
                }

                // animate the element to its new position
                translate.BeginAnimation(TranslateTransform.XProperty,
                                         new DoubleAnimation(row,
                                                             TimeSpan.FromMilliseconds(300)),
                                         HandoffBehavior.Compose);
                translate.BeginAnimation(TranslateTransform.YProperty,
                                         new DoubleAnimation(col,
                                                             TimeSpan.FromMilliseconds(300)),
                                         HandoffBehavior.Compose);

                // align the columns when a new row starts
                if (StretchToRows)
                {
                    if (index > 0 && index % columnCount == 0)
                    {
                        // start the new row below the tallest column
                        var stretchElement = rowHeights.Max();
                        for (var i = 0; i < rowHeights.Length; i++)
                            rowHeights[i] = stretchElement;
                    }
                }

                // add to the row height
                rowHeights[index % columnCount] += element.DesiredSize.Height;

                // position
                index++;
            }

            return finalSize;
        }

        /// <summary>
        /// Calculate the number of columns for a given panel width.
        /// </summary>
        /// <remarks>
        /// The column count grows until the summed column widths exceed the width.
        /// </remarks>
        private int CalculateColumnsNumber(UIElement[] elements, Size size)
        {
            int offset = 1; // at least one column
            for (int i = offset; i <= elements.Length; i++)
            {
                var columnWidths = new double[i];
                int j = 0;
                while (j < elements.Length)
                {
                    columnWidths[j % i] = Math.Max(columnWidths[j % i], elements[j].DesiredSize.Width);
                    j++;
                }
                if (columnWidths.Sum() > size.Width)
                    return i > 1 ? i - 1 : 1;
                if (i == elements.Length)
                    return i;
            }
            return 1;
        }
        #endregion 
    }
}
