/*
 * Builds parts of an Excel workbook package with the Open XML SDK: a stylesheet, cells streamed
 * through an OpenXmlWriter, and the shared string table those cells point into. As WriteCell
 * writes each shared-string cell, it gives every distinct text an index in this instance's
 * dictionary, and WriteSharedStrings later emits the table from that dictionary. Every cell must
 * therefore be written through the same instance before WriteSharedStrings runs. All cell text
 * first passes through GetText, which rewrites characters XML cannot hold. WriteWorkbookStyles
 * extends the base stylesheet from GenerateStylesheet, while AddStylesPartToPackage builds a
 * separate, smaller stylesheet.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using OOXML = DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Hyperlink = DocumentFormat.OpenXml.Spreadsheet.Hyperlink;

namespace IxdaVan
{
    internal class SpreadsheetExporter
    {
        /// <summary>
        /// Next index to hand out; it always equals the number of entries in sharedStringLookup,
        /// because both change together.
        /// </summary>
        private int sharedStringCount = 0;
        /// <summary>
        /// Maps each distinct shared-string text to its position in the shared string table; cells
        /// store this position as their value.
        /// </summary>
        private readonly Dictionary<string, int> sharedStringLookup = new Dictionary<string, int>();

        /// <summary>
        /// Builds the base stylesheet whose index-0 entries (font, fill, border, formats) are the
        /// defaults every unstyled cell uses.
        /// </summary>
        private Stylesheet GenerateStylesheet()
        {
            Stylesheet styleSheet = new Stylesheet();
            Fonts fonts = new Fonts();
            Font font0 = new Font();
            FontName fontName1 = new FontName(){ Val = "Calibri" };
            FontSize fontSize1 = new FontSize(){ Val = 11D };

            font0.FontName = fontName1;
            font0.FontSize = fontSize1;

            fonts.Append(font0);
            fonts.Count = (UInt32Value)((uint)fonts.ChildElements.Count);

            Fills fills = new Fills();
            Fill fill = new Fill();
            PatternFill patternFill = new PatternFill(){ PatternType = PatternValues.None };
            fill.PatternFill = patternFill;
            // Fill 0 (none) and fill 1 (gray125) are the two fills Excel reserves, so any added
            // fill starts at index 2.
            fills.AppendChild(fill);

            fill = new Fill();
            patternFill = new PatternFill(){ PatternType = PatternValues.Gray125 };
            fill.PatternFill = patternFill;
            fills.AppendChild(fill);
            fills.Count = (UInt32Value)((uint)fills.ChildElements.Count);

            Borders borders = new Borders();
            Border border = new Border(){ LeftBorder = new LeftBorder(), RightBorder = new RightBorder(), TopBorder = new TopBorder(), BottomBorder = new BottomBorder(), DiagonalBorder = new DiagonalBorder() };

            borders.Append(border);
            borders.Count = (UInt32Value)((uint)borders.ChildElements.Count);

            CellStyleFormats cellStyleFormats = new CellStyleFormats();
            CellFormat cellFormat = new CellFormat(){ NumberFormatId = (UInt32Value)0U, FontId = (UInt32Value)0U, FillId = (UInt32Value)0U, BorderId = (UInt32Value)0U };

            cellStyleFormats.Append(cellFormat);
            cellStyleFormats.Count = (UInt32Value)((uint)cellStyleFormats.ChildElements.Count);

            CellFormats cellFormats = new CellFormats();
            CellFormat cellFormat1 = new CellFormat(){ NumberFormatId = (UInt32Value)0U, FontId = (UInt32Value)0U, FillId = (UInt32Value)0U, BorderId = (UInt32Value)0U, FormatId = (UInt32Value)0U };

            cellFormats.Append(cellFormat1);
            cellFormats.Count = (UInt32Value)((uint)cellFormats.ChildElements.Count);

            // Created empty on purpose, so that WriteWorkbookStyles can read
            // Stylesheet.NumberingFormats and append to it instead of getting null.
            NumberingFormats numberingFormats = new NumberingFormats();
            numberingFormats.Count = (UInt32Value)((uint)numberingFormats.ChildElements.Count);

            CellStyles cellStyles = new CellStyles();
            CellStyle cellStyle = new CellStyle(){ Name = "Normal", FormatId = (UInt32Value)0U, BuiltinId = (UInt32Value)0U };

            cellStyles.Append(cellStyle);
            cellStyles.Count = (UInt32Value)((uint)cellStyles.ChildElements.Count);

            DifferentialFormats differentialFormats = new DifferentialFormats();
            differentialFormats.Count = (UInt32Value)0U;

            TableStyles tableStyles = new TableStyles();
            tableStyles.Count = (UInt32Value)0U;
            tableStyles.DefaultTableStyle = "TableStyleMedium9";
            tableStyles.DefaultPivotStyle = "PivotStyleLight16";

            // Children are appended in the order the spreadsheet schema requires (numFmts, fonts,
            // fills, borders, cellStyleXfs, cellXfs, cellStyles, dxfs, tableStyles); Excel may
            // reject a file with another order.
            styleSheet.Append(numberingFormats);
            styleSheet.Append(fonts);
            styleSheet.Append(fills);
            styleSheet.Append(borders);
            styleSheet.Append(cellStyleFormats);
            styleSheet.Append(cellFormats);
            styleSheet.Append(cellStyles);
            styleSheet.Append(differentialFormats);
            styleSheet.Append(tableStyles);

            return styleSheet;
        }

        /// <summary>
        /// Adds a minimal styles part: font 1 is bold, and cell format 1 uses it as a header style,
        /// while format 0 stays normal. It needs document.WorkbookPart to exist already, and it
        /// saves the stylesheet before returning.
        /// </summary>
        private WorkbookStylesPart AddStylesPartToPackage(SpreadsheetDocument document)
        {
			WorkbookStylesPart stylesPart = document.WorkbookPart.AddNewPart<WorkbookStylesPart>();
			Stylesheet stylesheet = new Stylesheet();
			Font headerFont1 = new Font();
			Bold bold1 = new Bold();

			headerFont1.Append(bold1);

			Fonts fonts = new Fonts();

			fonts.Append(new Font());
			fonts.Append(headerFont1);

			Fills fills = new Fills();
			Fill fill = new Fill();

			fills.AppendChild(fill);

			Borders borders = new Borders();
			Border border = new Border();

			borders.Append(border);

			CellFormat normalFormat = new CellFormat()
				{
					FontId = 0,
					FillId = 0,
					BorderId = 0
				};

			CellFormat headerFormat = new CellFormat()
				{
					FontId = 1,
				};

			CellFormats cellFormats = new CellFormats();

			cellFormats.Append(normalFormat);
			cellFormats.Append(headerFormat);

			stylesheet.Append(fonts);
			stylesheet.Append(fills);
			stylesheet.Append(borders);
			stylesheet.Append(cellFormats);

			stylesPart.Stylesheet = stylesheet;
			stylesPart.Stylesheet.Save();

			return stylesPart;
		}

        /// <summary>
        /// Adds the styles part built from GenerateStylesheet plus extra entries. This leaves cell
        /// format 1 as the yyyy-MM-dd date format and cell format 2 as the bold header, which are
        /// the values callers pass as styleIndex to WriteCell.
        /// </summary>
        public virtual void WriteWorkbookStyles(WorkbookPart wbPart)
        {
            Stylesheet stylesheet = this.GenerateStylesheet();
            WorkbookStylesPart stylesPart = wbPart.AddNewPart<WorkbookStylesPart>();
            stylesPart.Stylesheet = stylesheet;

            Font headerFont1 = new Font();
            headerFont1.Bold = new Bold();
            headerFont1.FontName = new FontName(){ Val = "Calibri" };
            headerFont1.FontSize = new FontSize(){ Val = 11D };

            // After this append, font 0 is plain Calibri and font 1 is bold Calibri, which
            // headerFormat refers to with FontId 1.
            Fonts fonts1 = stylesPart.Stylesheet.Fonts;
            fonts1.Append(headerFont1);
            fonts1.Count = (UInt32Value)((uint)fonts1.ChildElements.Count);

            Fills fills1 = stylesPart.Stylesheet.Fills;
            Fill fill = new Fill();
            PatternFill patternFill = new PatternFill();
            patternFill.PatternType = PatternValues.Solid;
            ForegroundColor foregroundColor = new ForegroundColor();
            foregroundColor.Rgb = HexBinaryValue.FromString("00ace8a5");
            patternFill.ForegroundColor = foregroundColor;

            fill.PatternFill = patternFill;
            fills1.AppendChild<Fill>(fill);
            // This solid fill lands at index 2, after the two reserved fills.
            fills1.Count = (UInt32Value)((uint)fills1.ChildElements.Count);

            // Cell format with date format
            NumberingFormats numberingFormats2 = stylesPart.Stylesheet.NumberingFormats;
            // Number format ids below 164 are built-in, so custom ones must be higher; this one
            // takes 165.
            uint formatCounter = 165;
            NumberingFormat numberingFormat1 = new NumberingFormat();
            numberingFormat1.NumberFormatId = formatCounter++;
            numberingFormat1.FormatCode = "yyyy-MM-dd";

            numberingFormats2.Append(numberingFormat1);
            numberingFormats2.Count = (UInt32Value)((uint)numberingFormats2.ChildElements.Count);

            CellFormat cellFormat3 = new CellFormat();
            cellFormat3.NumberFormatId = numberingFormat1.NumberFormatId;
            cellFormat3.FontId = 0;
            cellFormat3.FillId = 0;
            cellFormat3.BorderId = 0;
            cellFormat3.FormatId = 0;
            cellFormat3.ApplyNumberFormat = true;
            cellFormat3.ApplyFont = true;

            CellFormat headerFormat = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 1,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyFont = true
            };

            CellFormats cellFormats = stylesPart.Stylesheet.CellFormats;

            cellFormats.Append(cellFormat3);
            cellFormats.Append(headerFormat);
            // Counts are recomputed after appending so the count attribute matches the children:
            // cellFormats now holds 3 entries.
            cellFormats.Count = (UInt32Value)((uint)cellFormats.ChildElements.Count);

            stylesPart.Stylesheet.Save();
        }

        /// <summary>
        /// Writes one c element for the current row. dataType is the cell type's XML token (for
        /// example "s", "inlineStr", "b", "d", "n" or "str"), parsed through EnumValue to choose
        /// the branch below.
        /// </summary>
        public void WriteCell(DocumentFormat.OpenXml.OpenXmlWriter w, string text, string dataType, int styleIndex = 0, List<OOXML.OpenXmlAttribute> attributes = null)
        {
            EnumValue<CellValues> cellType = new EnumValue<CellValues>()
                                        {
                                            InnerText = dataType
                                        };

            // Cleaned before any branch, so shared-string keys, inline text and values hold only
            // XML-legal characters.
            text = GetText(text);

            switch (cellType.Value)
            {
                case CellValues.SharedString:
                {
                    if (attributes == null)
                         attributes = new List<OOXML.OpenXmlAttribute>();

                    // When attributes is given, the caller's list itself gains this "t" attribute.
                    attributes.Add(new OOXML.OpenXmlAttribute("t", null, "s"));

                    // This branch and the inline-string branch write no style index, so those
                    // cells take cell format 0.
                    w.WriteStartElement((new Cell()), attributes);

                    // Text must not be null here, since Dictionary rejects null keys. Example:
                    // writing "A", "B", then "A" stores indexes 0, 1 and 0, and sharedStringCount
                    // ends at 2.
                    if (!this.sharedStringLookup.ContainsKey(text))
                    {
                        this.sharedStringLookup.Add(text, this.sharedStringCount);
                        this.sharedStringCount++;
                    }

                    int sharedStringIndex = this.sharedStringLookup[text];
                    w.WriteElement(new CellValue(sharedStringIndex.ToString()));
                    w.WriteEndElement();
                    break;
                }

                case CellValues.InlineString:
                {
                    if (attributes == null)
                        attributes = new List<OOXML.OpenXmlAttribute>();

                    attributes.Add(new OOXML.OpenXmlAttribute("t", null, "inlineStr"));

                    w.WriteStartElement((new Cell()), attributes);

                    w.WriteElement(new InlineString(new Text(text)));
                    w.WriteEndElement();
                    break;
                }

                // Date cells are written as numbers with the text unchanged, so the text must
                // already be a numeric date value, and the date display comes only from styleIndex
                // (format 1 after WriteWorkbookStyles).
                case CellValues.Date:
                {
                    if (attributes == null)
                    {
                        w.WriteStartElement(new Cell()
                        {
                            DataType = CellValues.Number,
                            StyleIndex = System.Convert.ToUInt32(styleIndex)
                        });
                    }
                    else
                    {
                        w.WriteStartElement(new Cell()
                        {
                            DataType = CellValues.Number,
                            StyleIndex = System.Convert.ToUInt32(styleIndex)
                        }, attributes);
                    }

                    w.WriteElement(new CellValue(text));
                    w.WriteEndElement();
                    break;
                }

                case CellValues.Boolean:
                {
                    if (attributes == null)
                        attributes = new List<OOXML.OpenXmlAttribute>();

                    attributes.Add(new OOXML.OpenXmlAttribute("t", null, "b"));

                    w.WriteStartElement(new Cell()
                    {
                        StyleIndex = System.Convert.ToUInt32(styleIndex)
                    }, attributes);

                    // Only the exact text "TRUE" becomes 1; "true", "1" or null all become 0.
                    w.WriteElement(new CellValue(text == "TRUE" ? "1" : "0"));
                    w.WriteEndElement();
                    break;
                }

                // Other types write the parsed type and the cleaned text as is, so numeric cells
                // need text that is already a valid number.
                default:
                {
                    if (attributes == null)
                    {
                        w.WriteStartElement(new Cell()
                        {
                            DataType = cellType,
                            StyleIndex = System.Convert.ToUInt32(styleIndex)
                        });
                    }
                    else
                    {
                        w.WriteStartElement(new Cell()
                        {
                            DataType = cellType,
                            StyleIndex = System.Convert.ToUInt32(styleIndex)
                        }, attributes);
                    }
                    w.WriteElement(new CellValue(text));
                    w.WriteEndElement();
                    break;
                }
            }
        }

        /// <summary>
        /// Call this only after every cell is written: indexes handed out later would point past
        /// the table.
        /// </summary>
        public void WriteSharedStrings(WorkbookPart wbPart)
        {
	        // When no shared-string cell was written, no shared string part is added at all.
	        if(this.sharedStringCount == 0)
		        return;

            SharedStringTablePart shareStringPart = wbPart.AddNewPart<SharedStringTablePart>();

            using (OpenXmlWriter writer = OpenXmlWriter.Create(shareStringPart))
            {
                writer.WriteStartElement(new SharedStringTable());

                // A cell's value is a position in this list, so the items must come out in the
                // order their indexes were assigned: 0, 1, 2 and so on.
                foreach(KeyValuePair<string, int> kvp in this.sharedStringLookup)
                {
                    writer.WriteStartElement(new SharedStringItem());
                    writer.WriteElement(new Text(kvp.Key));
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Copies the input, replacing each UTF-16 unit that XML forbids with "x", its hex code and
        /// "_". Example: a vertical tab (0x0B) becomes "xB_". Null comes back as null.
        /// </summary>
        private static string GetText(string input)
        {
            if (input == null)
                return null;

            var cleanString = new StringBuilder(input.Length);

            for (int index = 0; index < input.Length; index++)
            {
                char character = input[index];

                // The check runs on single UTF-16 units, so each half of a surrogate pair falls
                // outside the allowed ranges and is replaced on its own.
                if (IsValidXmlCharacter(character))
                    cleanString.Append(character);
                else
                    cleanString.Append("x").AppendFormat("{0:X}", (int)character).Append('_');
            }

            return cleanString.ToString();
        }

        private static bool IsValidXmlCharacter(int utf32CodePoint)
        {
            // Valid range according to XML specification (http://www.w3.org/TR/xml/#charsets)

            if (utf32CodePoint == 0x09)
                return true;
            
            // Line feed and carriage return are the only control characters allowed besides tab.
            if (utf32CodePoint == 0x0A)
                return true;

            if (utf32CodePoint == 0x0D)
                return true;

            // This range stops below 0xD800, leaving out the surrogate block 0xD800–0xDFFF.
            if (utf32CodePoint >= 0x20 && utf32CodePoint <= 0xD7FF)
                return true;

            // 0xFFFE and 0xFFFF are excluded.
            if (utf32CodePoint >= 0xE000 && utf32CodePoint <= 0xFFFD)
                return true;
            
            if (utf32CodePoint >= 0x10000 && utf32CodePoint <= 0x10FFFF)
                return true;

            return false;
        }
    }
}
