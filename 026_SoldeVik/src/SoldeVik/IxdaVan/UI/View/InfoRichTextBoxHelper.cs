/*
 * Attached Document property that turns a SystemInfoViewModel set on a RichTextBox into a
 * generated FlowDocument. On each change it reads font sizes, margin and padding from resources,
 * falling back to fixed defaults, then builds, for each of three info groups, a heading paragraph
 * in the accent brush followed by a two-column key/value table. The finished document replaces the
 * RichTextBox's Document, and any exception is logged and rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    public static class InfoRichTextBoxHelper
    {
        #region More attached properties

        /// <summary>
        /// Typed as object so anything can be bound, but OnDocumentChanged ignores targets other
        /// than RichTextBox and values other than SystemInfoViewModel.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.RegisterAttached("Document", typeof(object), typeof(InfoRichTextBoxHelper),
            new PropertyMetadata(null, OnDocumentChanged));

        [AttachedPropertyBrowsableForType(typeof(RichTextBox))]
        public static object GetDocument(DependencyObject obj)
        {
            return obj.GetValue(DocumentProperty);
        }

        public static void SetDocument(DependencyObject obj, object value)
        {
            obj.SetValue(DocumentProperty, value);
        }

        #endregion

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                RichTextBox richTextBox = d as RichTextBox;

                if (richTextBox == null) return;

                // Setting the property back to null or to another type returns early, leaving the
                // previously built document in place.
                if (e.NewValue == null || !(e.NewValue is SystemInfoViewModel)) return;

                SystemInfoViewModel infoModel = e.NewValue as SystemInfoViewModel;

                // Despite the variable name, this brush colors the group heading text (Foreground
                // below), not a background.
                Brush groupBackgroundColor = ColorSchemeResources.GetBrush(AboutWindow.ColorScheme, ColorSchemeBrush.AccentColorBrush);

                var section = new FlowDocument();

                // Each lookup must yield a boxed double; a missing key (null) or a value of
                // another type, such as an Int32, falls back to the literal default.
                object resource = richTextBox.TryFindResource("InfoPageTitleFontSize");

                double infoPageTitleFontSize = resource is double ? (double)resource : 24.0;

                resource = richTextBox.TryFindResource("InfoPageContentFontSize");

                double infoPageContentFontSize = resource is double ? (double)resource : 15.0;

                resource = richTextBox.TryFindResource("InfoTextMargin");

                // This one value is used for both the top and bottom margin of every block in the
                // final loop.
                double infoTextMarginBottom = resource is double ? (double)resource : 20.0;

                resource = richTextBox.TryFindResource("InfoTextPadding");

                double infoTextPadding = resource is double ? (double)resource : 5.0;

                // The order of this array fixes the order of headings and tables in the document.
                var sectionInfo = new[]
                {
                    Tuple.Create(infoModel.SystemInfoGroupName, infoModel.SystemInfo),
                    Tuple.Create(infoModel.ArcGISInfoGroupName, infoModel.ArcGISInfo),
                    Tuple.Create(infoModel.IxdaVanInfoGroupName, infoModel.IxdaVanInfo), 
                };

                for (int groupIndex = 0; groupIndex < sectionInfo.Length; groupIndex++)
                {
                    var currentSectionInfo = sectionInfo[groupIndex];

                    var infoPara = new Paragraph()
                    {
                        FontSize = infoPageTitleFontSize,

                        Padding = new Thickness(left: 5, top: infoTextPadding,
                            right: 5, bottom: infoTextPadding),

                        Foreground = groupBackgroundColor,
                    };

                    infoPara.Inlines.Add(new Run() { Text = currentSectionInfo.Item1 });

                    Table table = new Table();

                    // Star widths of 2 and 3 give the key column 40% and the value column 60% of
                    // the table width.
                    table.Columns.Add(new TableColumn { Width = new GridLength(2, GridUnitType.Star) });

                    table.Columns.Add(new TableColumn { Width = new GridLength(3, GridUnitType.Star) });

                    table.RowGroups.Add(new TableRowGroup());                       

                    int currentTableIndex = 0;

                    // An empty collection leaves the group with a heading and a table holding one
                    // empty row group.
                    foreach (var tableContent in currentSectionInfo.Item2)
                    {
                        table.RowGroups[0].Rows.Add(new TableRow());

                        // The counter equals the number of rows added so far minus one after
                        // incrementing, so it always picks the row appended just above.
                        TableRow newKeyValueRow = table.RowGroups[0].Rows[currentTableIndex++];

                        TableCellCollection newKeyValueRowCellCollection = newKeyValueRow.Cells;

                        TableCell tableCell2 = new TableCell(new Paragraph(new Run(tableContent.Key))
                        {
                            FontSize = infoPageContentFontSize,

                            Padding = new Thickness(left: 5, top: infoTextPadding, right: 5, bottom: infoTextPadding),
                        });

                        // Keys are right-aligned so they sit against the value column.
                        tableCell2.TextAlignment = TextAlignment.Right;

                        newKeyValueRowCellCollection.Add(tableCell2);

                        newKeyValueRow.Cells.Add(new TableCell(new Paragraph(new Run(tableContent.Value))
                        {
                            FontSize = infoPageContentFontSize,

                            Padding = new Thickness(left: 5, top: infoTextPadding, right: 5, bottom: infoTextPadding),
                        }));
                    }

                    section.Blocks.Add(infoPara);

                    section.Blocks.Add(table);
                }

                // This runs after all groups are built so that every heading and table gets the
                // margin; with the 20.0 default, each block gets 20 above and 20 below.
                foreach (var currentBlock in section.Blocks)
                {
                    currentBlock.Margin = new Thickness(left: 0, top: infoTextMarginBottom, right: 0, bottom: infoTextMarginBottom);
                }

                richTextBox.Document = section;
            }
            catch (Exception exc)
            {
                // The bare throw rethrows the original exception with its stack trace after
                // logging.
                Logger.Error(exc, @"Customization for Display of SoldeVik 3.0 Pro System Information displayed in Settings");

                throw;
            }
        }
    }
}
