using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.UI.Common {
    public static class PrintingUtilities {
        /// Specific print dialogs will return some mix of page sequences (e.g. 'pages 2-5
        /// of this printer job') and lists of pages to print (e.g. a 'print pages 1,3,4'
        /// option). This method returns the list of literal pages that must be printed,
        /// to properly *print* the right set of pages. It is up to the caller to determine
        /// how those same pages should be *numbered* for physical printing, if the
        /// viewer's page numbering was different.
        /// 
        /// printDialog: The results of a PrintDialog
        /// currentPage: The number of the currently-visible page. If the print operation
        /// is only printing the current page or the selection, this page is returned.
        public static int[] GetPages(this PrintDialog printDialog, int currentPage) {
            var pageSelection = printDialog.PageRangeSelection;
            int[] pages;
            switch (pageSelection) {
                case PageRangeSelection.UserPages:
                    var range = printDialog.PageRange;
                    // The dialog's range is inclusive at both ends, so 2 to 5 gives [2,3,4,5]. A
                    // reversed range gives no pages.
                    pages = RangeUtilities.CreateClosedRange(range.PageFrom, range.PageTo).ToArray();
                    break;
                case PageRangeSelection.CurrentPage:
                case PageRangeSelection.SelectedPages:
                    pages = new[] { currentPage };
                    break;
                default:
                    // Covers AllPages and any other selection: every page from MinPage to MaxPage.
                    // If MinPage is greater than MaxPage, the result is empty.
                    pages = RangeUtilities.CreateClosedRange((int)printDialog.MinPage, (int)printDialog.MaxPage).ToArray();
                    break;
            }
            // Adjust the pages for copies and neighbor print
            var ticket = printDialog.PrintTicket;
            if (ticket == null)
                return pages;
            // A ticket with no copy count is treated as a single copy, so the page list is left
            // unchanged.
            int numberToCopy = ticket.CopyCount ?? 1;
            var collate = ticket.Collation;
            if (numberToCopy > 1) {
                if (collate == Collation.Uncollated) {
                    // N copies but neighboring pages are copies
                    pages = pages.SelectMany(i => Enumerable.Repeat(i, numberToCopy)).ToArray();
                } else {
                    // N copies of the whole page sequence
                    pages = Enumerable.Range(0, numberToCopy).SelectMany(_ => pages).ToArray();
                }
            }
            return pages;
        }

        /// <summary>
        /// Using a sequence of images, generate a single document that can then be
        /// printed using an XPS-capable API. This can take awhile to execute.
        /// </summary>
        /// <param name="renderedPages">A sequence of images representing single pages
        /// to wrap as PrintPages of a single document, in order.</param>
        /// <param name="pageSize">Sets the print resolution: how large to make each printed
        /// page (not the image placed on top of the page!). This doesn't modify the images
        /// themselves.</param>
        /// <returns>A print document that can be sent to a printer via the .NET XPS API.</returns>
        public static IDocumentPaginatorSource Paginate(IEnumerable<DrawingVisual> renderedPages, Size pageSize) {
            var document = new FixedDocument();
            // Every page uses the same size. Images larger than the page are not scaled.
            document.DocumentPaginator.PageSize = pageSize;
            var region = new Rect(pageSize);
            foreach (var rpage in renderedPages) {
                var page = new FixedPage {
                    Width = pageSize.Width,
                    Height = pageSize.Height,
                    Background = Brushes.White
                };
                page.Children.Add(new VisualHost(rpage));
                // Measure and Arrange run before the page is wrapped, so each page is laid out at
                // the full page size before the document is printed.
                page.Measure(pageSize);
                page.Arrange(region);
                page.UpdateLayout();
                var fpage = new PageContent();
                ((IAddChild)fpage).AddChild(page);
                document.Pages.Add(fpage);
            }
            return document;
        }

        /// <summary>
        /// Hosts an already-rendered visual as a one-child element so it can be added to a
        /// FixedPage's Children. The index is ignored because there is exactly one child.
        /// </summary>
        class VisualHost : FrameworkElement {
            readonly Visual _visual;

            public VisualHost(Visual v) {
                this._visual = v;
            }

            protected override int VisualChildrenCount {
                get { return 1; }
            }

            protected override Visual GetVisualChild(int index) {
                return _visual;
            }
        }
    }

    /// Provides methods related to working with ranges of integers.
    public static class RangeUtilities {
        /// Given parameters as found in for loops, e.g. 'for (int i = 0; i <= 20; i += 4)',
        /// return an IEnumerable<int> of the values produced by the loop, e.g. 0, 4, 8, ...
        /// Permits closed ranges, e.g. CreateClosedRange(0, 10) -> [0..10].
        /// from: The lower bound/start of the range; the result contains this value unless from > to
        /// to: The upper bound/end of the range; the result will contain this value only when this
        /// value equals from + (n*step) where n is a non-negative integer
        /// step: How much to increase after each iteration
        public static IEnumerable<int> CreateClosedRange(int from, int to, int step = 1) {
            // The step must be positive. A zero step never ends, and a negative step never ends
            // while from is at most to. When to is near int.MaxValue, i can overflow and wrap
            // around, so the loop does not stop.
            for (int i = from; i <= to; i += step) {
                yield return i;
            }
        }
    }

    public static class VisualTreeUtils {
        /// <summary>
        /// Depth-first search that returns the first descendant of type T, not counting the parent
        /// itself. A null parent gives null.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual {
            T child = null;
            var numVisualChildren = parent == null ? 0 : VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisualChildren; ++i)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                // The search recurses only into a child that is not itself a T, so the first match
                // found on a branch wins.
                child = v as T ?? GetVisualChild<T>(v);
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public static T FindParentByType<T>(this DependencyObject obj) where T : DependencyObject {
            // The starting object counts as a match, so a T passed in is returned as is. Reaching
            // the tree root without a match gives null.
            while (obj != null) {
                if (obj is T)
                    break;
                obj = VisualTreeHelper.GetParent(obj);
            }
            return obj as T;
        }
    }

}
