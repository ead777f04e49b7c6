namespace SoldeVik.IxdaVan.UI.Common
{
    using System;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows;
    using System.Linq;
    
    /// <summary>
    /// Encapsulates the printing dialog interaction so that it can be consumed 
    /// as an instance.
    /// </summary>
    public class PrintDialogProvider
    {
        /// <summary>
        /// The print dialog.
        /// </summary>
        private readonly PrintDialog m_printDialog;

        /// <summary>
        /// The page ranges of selected pages.
        /// </summary>
        private int[] m_pageRange;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDialogProvider"/> class.
        /// </summary>
        public PrintDialogProvider()
        {
            m_printDialog = new PrintDialog();
        }

        /// <summary>
        /// Shows the printing dialog with the ability to select a range of pages.
        /// </summary>
        /// <param name="minPage">
        /// The min page.
        /// </param>
        /// <param name="maxPage">
        /// The max page.
        /// </param>
        /// <param name="currentPage">
        /// The current page.
        /// </param>
        /// <returns>
        /// True if the user confirms the printing request; False otherwise.
        /// </returns>
        public bool ShowDialog(int minPage, int maxPage, int currentPage)
        {
            m_printDialog.PageRangeSelection = PageRangeSelection.AllPages;
            
            m_printDialog.CurrentPageEnabled = maxPage > 1;
            m_printDialog.UserPageRangeEnabled = maxPage > 1;
            
            m_printDialog.SelectedPagesEnabled = false;

            m_printDialog.MinPage = (uint)minPage;
            m_printDialog.MaxPage = (uint)maxPage;
            m_printDialog.PageRange = new PageRange(minPage, maxPage);

            var result = m_printDialog.ShowDialog();

            //  processed only if user doesn't cancel
            if ((result.HasValue) && (result.Value))
            {
                //  populate page range property based on user selection
                m_pageRange = PrintingUtilities.GetPages(m_printDialog, currentPage);

                return true;
            }

            //  user canceled
            return false;
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="description">
        /// The description of the document.
        /// </param>
        /// <param name="pageSize">
        /// The page size of document.
        /// </param>
        /// <param name="renderer">
        /// The rendering method for the selected pages.
        /// </param>
        public void Print(string description, Size pageSize, Action<DrawingContext, int> renderer)
        {
            //  user canceled
            if (m_pageRange == null)
            {
                return;
            }

            IDocumentPaginatorSource source = PrintingUtilities.Paginate(
                m_pageRange.Select(pageNum =>
                {
                    var page = new DrawingVisual();
                    using (var dc = page.RenderOpen())
                    {
                        renderer(dc, pageNum);
                    }

                    return page;
                }), pageSize);
            //  ask printing subsystem to print the document
            m_printDialog.PrintDocument(source.DocumentPaginator, description);
        }
    }
}
