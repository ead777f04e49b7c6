/*
 * A WrapPanel that lays children out in lines and stretches the last child to the panel's right
 * edge. It can also take its ItemHeight from a TextBox child. OnVisualChildrenChanged records the
 * TextBox, and toggling SetItemHeightByTextBox copies that TextBox's rendered height plus vertical
 * margins into ItemHeight. ArrangeOverride groups children into lines using UVSize to treat width
 * and height as length and breadth along the orientation. It then hands each line to ArrangeLine
 * for placement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.View
{
    public class AutoCompleteBoxesWrapPanel : WrapPanel
    {

        /// <summary>
        /// Holds the most recently added visual child if it is a TextBox; any other addition or a
        /// removal leaves it null.
        /// </summary>
        private TextBox _textBoxPart;
        public static readonly DependencyProperty SetItemHeightByTextBoxProperty =
                                DependencyProperty.Register("SetItemHeightByTextBox", typeof(bool), typeof(AutoCompleteBoxesWrapPanel),
                                new PropertyMetadata(false, OnSetItemHeightByTextBoxChanged));
        public bool SetItemHeightByTextBox
        {
            get { return (bool)GetValue(SetItemHeightByTextBoxProperty); }
            set { SetValue(SetItemHeightByTextBoxProperty, value); }
        }

        /// <summary>
        /// On true with a known TextBox, ItemHeight follows its height; otherwise ItemHeight is
        /// reset to NaN so children use their own desired height.
        /// </summary>
        private static void OnSetItemHeightByTextBoxChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            AutoCompleteBoxesWrapPanel panel = obj as AutoCompleteBoxesWrapPanel;
            if (panel == null || (args.NewValue == args.OldValue))
                return;


            var textbox = panel._textBoxPart;
            if ((bool)args.NewValue && textbox != null)
            {
                // Deferred to Render priority so ActualHeight is already measured, e.g. 22 + 2 + 2
                // gives an ItemHeight of 26.
                textbox.Dispatcher.BeginInvoke(new Action(() => { panel.ItemHeight = textbox.ActualHeight + textbox.Margin.Top + textbox.Margin.Bottom; }), DispatcherPriority.Render);
            }
            else
            {
                panel.ItemHeight = Double.NaN;
            }
        }

        /// <summary>
        /// Walks children in order, adding each to the current line until its length would exceed
        /// the available length. The full line is then arranged and a new one starts with that
        /// child. For example, horizontally with width 300 and children 120, 120 and 100: the first
        /// two fill 240, the third would reach 340, so children 0 and 1 form a line and child 2
        /// begins the next.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            int firstInLine = 0;
            double itemWidth = ItemWidth;
            double itemHeight = ItemHeight;
            double accumulatedV = 0;
            // itemU is the fixed slot length along the line, and it is only used when useItemU
            // reports that the matching ItemWidth or ItemHeight is not NaN.
            double itemU = Orientation == Orientation.Horizontal ? itemWidth : itemHeight;

            UVSize uvLineSize = new UVSize(Orientation);
            UVSize uvFinalSize = new UVSize(Orientation, finalSize.Width, finalSize.Height);

            bool itemWidthSet = !double.IsNaN(itemWidth);
            bool itemHeightSet = !double.IsNaN(itemHeight);
            bool useItemU = Orientation == Orientation.Horizontal ? itemWidthSet : itemHeightSet;
            UIElementCollection children = InternalChildren;
            int count = children.Count;

            for (int i = 0; i < count; i++)
            {
                UIElement child = children[i];
                if (child != null)
                {//build line
                    UVSize uvSize = new UVSize(Orientation, itemWidthSet ? itemWidth : child.DesiredSize.Width, itemHeightSet ? itemHeight : child.DesiredSize.Height);
                    // Breaking happens before adding the child, so the finished line spans
                    // firstInLine up to but not including i.
                    if (uvLineSize.LineLength + uvSize.LineLength > uvFinalSize.LineLength)
                    {   //arrange line
                        ArrangeLine(accumulatedV, uvLineSize.LineBreadth, firstInLine, i, useItemU, itemU, finalSize);
                        accumulatedV += uvLineSize.LineBreadth;
                        uvLineSize = uvSize;
                        //new line
                        //consider item exceeds the fixed width 
                        if (uvSize.LineLength > uvFinalSize.LineLength)
                        {   //self line
                            // A child longer than the whole line gets a line of its own. The
                            // pre-increment advances i past it, so firstInLine then points at the
                            // following child.
                            ArrangeLine(accumulatedV, uvSize.LineBreadth, i, ++i, useItemU, itemU, finalSize);
                            accumulatedV += uvSize.LineBreadth;
                            uvLineSize = new UVSize(Orientation);
                        }
                        firstInLine = i;
                    }
                    else
                    {
                        uvLineSize.LineLength += uvSize.LineLength;
                        uvLineSize.LineBreadth = Math.Max(uvSize.LineBreadth, uvLineSize.LineBreadth);
                    }
                }//end of if
            } //end of for

            //arrange the last in line
            if (firstInLine < children.Count)
            {
                // Places whatever remains after the loop as the final line, including a single
                // child.
                ArrangeLine(accumulatedV, uvLineSize.LineBreadth, firstInLine, children.Count, useItemU, itemU, finalSize);
            }

            return finalSize;
        }

        /// <summary>
        /// Position the children elements in a row element based panel algorithm
        /// </summary>
        /// <param name="v">row relative Y</param>
        /// <param name="lineV">row height</param>
        /// <param name="start">start loop index</param>
        /// <param name="end">end loop index (excluded)</param>
        /// <param name="useItemU">if child width or height should be set by WrapPanel current Orientation</param>
        /// <param name="itemU">if any, width or height set for children</param>
        /// <param name="finalSize">arrange final size</param>
        private void ArrangeLine(double v, double lineV, int start, int end, bool useItemU, double itemU, Size finalSize)
        {
            bool isHorizontal = (this.Orientation == Orientation.Horizontal);
            UIElementCollection children = InternalChildren;
            double u = 0;

            for (int i = start; i < end; ++i)
            {
                UIElement child = children[i];
                if (child != null)
                {
                    UVSize uvChildSize = new UVSize(this.Orientation,
                        child.DesiredSize.Width,
                        child.DesiredSize.Height);
                    // Without a fixed item length each child takes its own desired length, and u
                    // advances by that amount to position the next child.
                    double layoutSlotU = useItemU ? itemU : uvChildSize.LineLength;

                    Rect newChildRect = new Rect(isHorizontal ? u : v, isHorizontal ? v : u,
                        isHorizontal ? layoutSlotU : lineV, isHorizontal ? lineV : layoutSlotU);


                    // The last child of the whole panel gets a rectangle reaching the right edge,
                    // e.g. X 120 in a 300-wide panel gives width 180.
                    if (child.Equals(children[children.Count - 1]))
                    {
                        newChildRect.Width = finalSize.Width - newChildRect.X;
                    }

                    child.Arrange(newChildRect);
                    u += layoutSlotU;

                }
            }
        }

        /// <summary>
        /// Stores sizes as line length (U) and line breadth (V). Horizontally, width maps to
        /// LineLength and height to LineBreadth; vertically the mapping swaps, so line logic is
        /// written once for both orientations.
        /// </summary>
        private struct UVSize
        {
            internal double LineLength;
            internal double LineBreadth;
            private Orientation orientation;

            internal UVSize(Orientation orientation, double width, double height)
            {
                LineLength = LineBreadth = 0d;
                this.orientation = orientation;
                this.Length = width;
                this.Breadth = height;
            }

            internal UVSize(Orientation orientation)
            {
                LineLength = LineBreadth = 0d;
                this.orientation = orientation;
            }

            internal double Breadth
            {
                get { return (orientation == Orientation.Horizontal ? LineBreadth : LineLength); }
                set
                {
                    if (orientation == Orientation.Horizontal)
                    {
                        LineBreadth = value;
                    }
                    else
                    {
                        LineLength = value;
                    }
                }
            }

            internal double Length
            {
                get { return (orientation == Orientation.Horizontal ? LineLength : LineBreadth); }
                set
                {
                    if (orientation == Orientation.Horizontal)
                    {
                        LineLength = value;
                    }
                    else
                    {
                        LineBreadth = value;
                    }
                }
            }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // Only the latest added visual is checked, so the stored TextBox is replaced on every
            // child change.
            _textBoxPart = visualAdded as TextBox;
        }
    }//end of class
}
