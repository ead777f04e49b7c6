/*
 * Lays out a paginated report from an XML template and a set of identify results. The constructor
 * wraps each identify object as a ReportFeature and deserializes the template. Populate expands
 * the template's page body into positioned ReportItems, sorts them by bottom edge and deals them
 * onto Pages, starting a new page when an item would cross the page footer area or when a Service
 * split marker is reached. It then adds the report header to the first page, the page header and
 * footer to every page, and the report footer below the last content, adding a page if that footer
 * does not fit. Refresh clears feature caches and reruns Populate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.Tools.IdentifyPro;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    public class Report
    {
        /// <summary>
        /// Owned by the report and exposed as-is through Pages; each Populate clears and refills
        /// it.
        /// </summary>
        readonly List<Page> pages = new List<Page>();
        private readonly ReportTemplate reportTemplate;
        private double pageWidth;
        private double pageHeight;
        private double marginLeft;
        private double marginTop;
        private double marginRight;
        private double marginBottom;
        private UnitType unit;
        private readonly ReportFeature[] features;



        /// <summary>
        /// The identify objects are enumerated once, eagerly, through ToArray, so later changes to
        /// the source sequence are not seen; errors from reading the file or deserializing it
        /// propagate to the caller.
        /// </summary>
        public Report( string filePath, IEnumerable<XtFeatureIdentifyObject> identifyObjects )
        {
            features = identifyObjects.Select(obj => new ReportFeature( obj )).ToArray();
            string xml = File.ReadAllText( filePath );
            reportTemplate = XmlSerializationExtensions.FromXml<ReportTemplate>( xml );
        }

        /// <summary>
        /// Коллекция стилей
        /// </summary>
        public StyleSet Styles
        {
            get { return reportTemplate.Styles; }
        }

        /// <summary>
        /// Properties are applied to the template's style set in array order; because leaf items
        /// call ApplyStyles during Populate, changes only show in items built by a later Populate
        /// or Refresh.
        /// </summary>
        public void UpdateStyles( StyleProperty[] styleProperties )
        {
            for ( int i = 0; i < styleProperties.Length; i++ )
            {
                Styles.UpdateProperty( styleProperties[i] );
            }
        }

        /// <summary>
        /// Ширина страницы
        /// </summary>
        public double PageWidth
        {
            get { return pageWidth; }
            set { pageWidth = value; }
        }

        /// <summary>
        /// Высота страницы
        /// </summary>
        public double PageHeight
        {
            get { return pageHeight; }
            set { pageHeight = value; }
        }

        /// <summary>
        /// Отступ слева
        /// </summary>
        public double MarginLeft
        {
            get { return marginLeft; }
            set { marginLeft = value; }
        }

        /// <summary>
        /// Отступ сверху
        /// </summary>
        public double MarginTop
        {
            get { return marginTop; }
            set { marginTop = value; }
        }

        /// <summary>
        /// Отступ справа
        /// </summary>
        public double MarginRight
        {
            get { return marginRight; }
            set { marginRight = value; }
        }

        /// <summary>
        /// Отступ снизу
        /// </summary>
        public double MarginBottom
        {
            get { return marginBottom; }
            set { marginBottom = value; }
        }

        /// <summary>
        /// Единица измерения
        /// </summary>
        public UnitType Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// Страницы отчёта
        /// </summary>
        public List<Page> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// Объекты для генерации отчёта.
        /// </summary>
        public ReportFeature[] Features
        {
            get { return features; }
        }

        /// <summary>
        /// Перезагружает все объекты отчёта.
        /// </summary>
        public void Refresh()
        {
            // Cached data on every feature is dropped first so that the rebuild below reads
            // current values.
            for ( int i = 0; i < Features.Length; i++ )
            {
                Features[i].ClearCache();
            }

            Populate();
        }

        public void Populate()
        {
            ClearPage();

            List<ReportItem> pageItems;
            // Running bottom edge threaded by ref through the nested Populate calls; it is reset
            // to 0 before the header and footer bands are built.
            Double y = 0;
            // pageRectOffsetX holds a vertical value: the template-space Top of the first item
            // placed on the current page, subtracted so that item lands at the page's body start.
            double pageRectOffsetX = 0, pageRectOffsetY = 0;
            double lastBottom = 0;

            // Geometry is copied from the template on every Populate, so values set through the
            // public properties beforehand are replaced.
            pageWidth = reportTemplate.PageWidth;
            pageHeight = reportTemplate.PageHeight;
            marginLeft = reportTemplate.MarginLeft;
            marginTop = reportTemplate.MarginTop;
            marginRight = reportTemplate.MarginRight;
            marginBottom = reportTemplate.MarginBottom;
            unit = reportTemplate.Unit;

            double dataOffsetY = 0;

            var page = reportTemplate.Page;
            if ( page != null )
            {
                pageItems = Populate( page, reportTemplate.Left, reportTemplate.Top, ref y, this );
            }
            else
            {
                pageItems = new List<ReportItem>();
            }

            // Sorting by bottom lets the paging loop stop at the first item that no longer fits;
            // zero-height Service markers sort among the content at their split position.
            pageItems = pageItems.OrderBy( x => x.Rect.Bottom ).ToList();

            var header = reportTemplate.Header;
            if ( header != null )
            {
                // dataOffsetY reserves the report header's height, applied only on the first page.
                dataOffsetY += header.GetHeight();
            }

            double pageTop = reportTemplate.MarginTop;

            var pageHeader = reportTemplate.PageHeader;
            if ( pageHeader != null )
            {
                pageTop += pageHeader.GetHeight();
            }

            // pageBottom is measured up from the page's lower edge: bottom margin plus page footer
            // height.
            double pageBottom = reportTemplate.MarginBottom;

            var pageFooter = reportTemplate.PageFooter;
            if ( pageFooter != null )
            {
                pageBottom += pageFooter.GetHeight();
            }

            double footerHeight = 0;

            var footer = reportTemplate.Footer;
            if ( footer != null )
            {
                footerHeight = footer.GetHeight();
            }

            // A do-while so that at least one page exists even when the body produced no items.
            int pageIndex = 0;
            do
            {
                double pageRectY = pageTop;
                if ( pageIndex == 0 )
                {
                    pageRectY += dataOffsetY;
                }

                // Lowest y that body content may reach on any page: the top of the page footer
                // area.
                pageRectOffsetY = reportTemplate.PageHeight - pageBottom;

                Page currentPage = AddPage( pageIndex );

                int itemCount = pageItems.Count;

                int itemIndex = 0;
                for ( ; itemIndex < itemCount; itemIndex++ )
                {
                    ReportItem pageItem = pageItems[itemIndex];

                    // A Service marker is consumed (index advanced so RemoveRange drops it) and
                    // forces a page break without being added to the page.
                    if ( pageItem.State == ItemState.Service )
                    {
                        itemIndex++;

                        break;
                    }

                    // Example: if the first item on this page had template Top 1000 and pageRectY
                    // is 50, an item spanning 1200–1250 is shifted by -950 to 250–300.
                    Rect rect = pageItem.Rect.Offset( 0, -pageRectOffsetX + pageRectY );
                    // An item that would cross the footer limit stays in the list and opens the
                    // next page.
                    if ( rect.Bottom > pageRectOffsetY )
                    {
                        break;
                    }

                    pageItem.Rect = rect;
                    currentPage.Add( pageItem );

                    lastBottom = rect.Bottom;
                }

                // The next page shifts by the Top of the first item left over, so that item starts
                // at that page's body top.
                if ( (itemIndex) < itemCount )
                {
                    pageRectOffsetX = pageItems[itemIndex].Rect.Top;
                }

                // Drops the items placed on this page, plus any consumed marker.
                pageItems.RemoveRange( 0, itemIndex );

                pageIndex++;
            }
            while ( pageItems.Count > 0 );

            // The report footer is placed directly below the last content; if it would cross the
            // footer limit, an extra page is added and the footer starts at y 0 there.
            if ( footer != null && (lastBottom + footerHeight) > pageRectOffsetY )
            {
                AddPage( pageIndex );

                lastBottom = 0;
            }

            y = 0;

            // Same value as the body limit, so page footer bands start exactly where body content
            // must stop.
            double pageFooterTop = reportTemplate.PageHeight - pageBottom;

            int count = Pages.Count;
            for ( int index = 0; index < count; index++ )
            {
                Page pageItem = Pages[index];

                double pageRectY = reportTemplate.MarginTop;
                if ( index == 0 )
                {
                    if ( header != null )
                    {
                        // The report header is built with the Report as owner, whereas page header
                        // and footer bands below are built with their Page as owner.
                        List<ReportItem> list = Populate( header, reportTemplate.Left, pageRectY, ref y, this );
                        pageItem.AddRange( list );
                    }

                    pageRectY += dataOffsetY;
                }

                if ( pageHeader != null )
                {
                    List<ReportItem> list = Populate( pageHeader, reportTemplate.Left, pageRectY, ref y, pageItem );
                    pageItem.AddRange( list );
                }

                if ( pageFooter != null )
                {
                    List<ReportItem> list = Populate( pageFooter, reportTemplate.Left, pageFooterTop, ref y, pageItem );
                    pageItem.AddRange( list );
                }
            }

            // Added after the page bands, to the last page, which may be the extra page created
            // for it.
            if ( footer != null )
            {
                Page lastPage = Pages.Last();
                List<ReportItem> list = Populate( footer, reportTemplate.Left, lastBottom, ref y, this );
                lastPage.AddRange( list );
            }
        }

        /// <summary>
        /// Page numbers are 1-based and follow the order pages are added.
        /// </summary>
        private Page AddPage( int pageIndex )
        {
            Page page = new Page();
            page.Report = this;

            page.Number = pageIndex + 1;

            pages.Add( page );

            return page;
        }

        /// <summary>
        /// Recursively turns a template item into positioned ReportItems; hidden or null items
        /// yield an empty list. mY carries the running bottom edge between siblings.
        /// </summary>
        private List<ReportItem> Populate( ItemTemplate templateItem, double tX, double tY, ref double mY, object owner )
        {
            if ( templateItem == null || !templateItem.IsVisible )
            {
                return new List<ReportItem>();
            }

            double offsetX = templateItem.OffsetX;
            double offsetY = templateItem.OffsetY;

            // A section positions its children at its x and at tY (absolute) or at the running mY
            // (flowing), plus its own offsets; afterwards mY becomes the lowest bottom among its
            // items, or 0 when it produced none.
            if ( templateItem is Section )
            {
                Section section = (Section)templateItem;

                double initialY = (section.AbsolutePosition ? tY : mY) + offsetY;

                var reportItems = new List<ReportItem>();
                double x = tX + templateItem.Left + offsetX;
                double y = (section.AbsolutePosition ? tY : mY) + offsetY;

                if ( section is Details )
                {
                    double curY = section.AbsolutePosition ? tY : initialY;

                    List<ReportItem> list = Populate( ((Details)section), x, y, ref curY, owner );
                    reportItems.AddRange( list );
                }
                else
                {
                    foreach ( var itemTemplate in section.Items )
                    {
                        // Leaf children are placed at y itself; initialY is passed by ref so a
                        // flowing nested section starts below the siblings built before it.
                        var list = Populate( itemTemplate, x, y, ref initialY, owner );
                        reportItems.AddRange( list );
                    }
                }

                // Конец секции.
                mY = reportItems.Count > 0 ? reportItems.Max( r => r.Rect.Bottom ) : 0;

                return reportItems;
            }
            else
            {
                // Styles are applied to the template object itself before each ReportItem is
                // created from it.
                templateItem.ApplyStyles( reportTemplate.Styles );

                var reportItem = new ReportItem( templateItem, tX, tY, owner );
                mY = Math.Max( mY, reportItem.Rect.Bottom );

                var list = new List<ReportItem>()
                {
                    reportItem
                };

                return list;
            }
        }

        /// <summary>
        /// Repeats the details' item templates once per data object, each repetition starting at
        /// the lowest bottom so far. Example: two rows of height 20 starting at 100 land at 100–120
        /// and 120–140.
        /// </summary>
        private List<ReportItem> Populate( Details details, double dataX, double dataY, ref double curY, object owner )
        {
            var items = Populate( details.Type, owner );
            var reportItems = new List<ReportItem>();
            double dataRepeatY = dataY;

            foreach ( var item in items )
            {
                foreach ( var template in details.Items )
                {
                    var itemReportItems = Populate( template, dataX, dataRepeatY, ref curY, item );
                    reportItems.AddRange( itemReportItems );
                }

                // Falls back to 0 when nothing has been produced yet, so an empty first row
                // restarts at the top.
                dataRepeatY = reportItems.Count > 0 ? reportItems.Max( x => x.Rect.Bottom ) : 0;

                // With SplitType 1 a zero-height Service marker follows each row, which the paging
                // loop turns into a page break.
                if ( details.SplitType == 1 )
                {
                    ReportItem splitReportItem = new ReportItem
                    {
                        State = ItemState.Service,
                        Rect = new Rect
                        {
                            Top = dataRepeatY,
                            Bottom = dataRepeatY
                        },
                    };

                    reportItems.Add( splitReportItem );
                }
            }

            curY = reportItems.Count > 0 ? reportItems.Max( x => x.Rect.Bottom ) : 0;

            return reportItems;
        }

        /// <summary>
        /// Picks the data rows for a Details band from its owner; when the owner is not of the
        /// needed type, or for any other DetailsType, the list stays empty.
        /// </summary>
        private List<object> Populate( DetailsType type, object owner )
        {
            var items = new List<object>();

            switch ( type )
            {
                case DetailsType.Features:

                    items.AddRange( Features );

                    break;

                case DetailsType.Fields:

                    var parent = owner as ReportObject;
                    if ( parent == null )
                    {
                        break;
                    }

                    IEnumerable<ReportAttribute> attributes;

                    // Read from the tool at layout time, so changing it takes effect only on the
                    // next Populate or Refresh.
                    bool showJoinedFields = XtSingleton<FeatureReportTool>.Instance.ShowJoinedFields;

                    attributes = parent.Attributes.Where( attribute =>
                        attribute.IsVisible && (showJoinedFields || !attribute.IsJoined) );

                    items.AddRange( attributes );

                    break;

                case DetailsType.Geometry:

                    var feature = owner as ReportFeature;
                    if ( feature == null )
                    {
                        break;
                    }

                    var geometryInfo = feature.GeometryInfo;
                    items.AddRange( geometryInfo );

                    break;

                case DetailsType.Relate:
                    var ownerFeature = owner as ReportObject;
                    if ( ownerFeature == null )
                    {
                        break;
                    }

                    items.AddRange( ownerFeature.Relates );

                    break;
            }

            return items;
        }

        /// <summary>
        /// Only the page list is cleared; the features and their caches are kept.
        /// </summary>
        private void ClearPage()
        {
            Pages.Clear();
        }
    }
}
