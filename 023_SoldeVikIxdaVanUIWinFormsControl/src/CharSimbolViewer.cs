/*
 * A scrollable grid of cells showing every character the current symbol font covers, one glyph per
 * cell, with one selectable cell. GlyphList, built from the font's Unicode ranges, maps cell
 * indexes to characters. Layout is derived from the control's size: GlyphsInLine gives the
 * columns, LinesOnForm the rows, and the vertical scroll bar's Value gives the first visible row.
 * Mouse clicks and navigation keys move _selectedGlyphIndex and raise SelectedCharChanged. Setting
 * a font sizes it to fit the cells, rebuilds the list and resets scrolling and selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI;
using ObriNo.UI.Controls;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    [DefaultEvent("SelectedCharChanged")]
    public class CharSimbolViewer : UserControl
    {
        #region Fields

        const int WM_KEYDOWN = 0x0100;

        Size _glyphSize;
        Font _symbolFont;
        GlyphList _glyphList;
        /// <summary>
        /// Index into _glyphList of the selected cell, or -1 when nothing is selected.
        /// </summary>
        int _selectedGlyphIndex = -1;

        StringFormat _centeredStringFormat;
        Pen _glyphBorderPen;

        #endregion

        #region Properties

        public Size GlyphSize
        {
            get { return _glyphSize; }
            set
            {
                // If either side is too small, both sides are replaced with 10x15; for example (8,
                // 40) becomes (10, 15), not (10, 40).
                if (value.Width < 10 || value.Height < 15)
                {
                    _glyphSize = new Size(10, 15);
                }
                else
                {
                    _glyphSize = value;
                }
            }
        }

        public Font SymbolFont
        {
            get { return _symbolFont; }
            set
            {
                // The previous font is disposed here. Initialize then swaps the assigned font for
                // a resized copy and disposes the assigned one, so the control owns any font given
                // to it.
                if (_symbolFont != null)
                    _symbolFont.Dispose();
                _symbolFont = value;
                Initialize();
            }
        }

        public char? SelectedChar
        {
            get
            {
                if (_selectedGlyphIndex == -1)
                    return null;
                // Selection maps back to a character through the glyph list.
                return _glyphList.GetGlyph(_selectedGlyphIndex);
            }
            set
            {
                // Clearing the selection only resets the index; no scroll, repaint or event
                // follows.
                if (value == null)
                {
                    _selectedGlyphIndex = -1;
                    return;
                }

                // Selecting a character scrolls its row into view and repaints, but
                // SelectedCharChanged is not raised from here.
                _selectedGlyphIndex = _glyphList.GetIndex(value.Value);
                ScrollToSelectedChar();
                Invalidate();
            }
        }

        public event EventHandler SelectedCharChanged;

        public Color GlyphBorderColor
        {
            get { return _glyphBorderPen.Color; }
            set
            {
                _glyphBorderPen.Color = value;
                Invalidate();
            }
        }

        #endregion

        #region Propeties for internal usage

        protected int GlyphsInLine
        {
            get
            {
                // The scroll bar's width is subtracted whether or not it is visible. With the
                // designer size, (250 - 17) / 35 = 6 columns.
                return (Width - _vScrollBar.Width ) / _glyphSize.Width;
            }
        }

        protected int LinesOnForm
        {
            get
            {
                // With the designer height of 150 and 40-pixel cells, this is 150 / 40 + 1 = 4
                // rows.
                return Height / _glyphSize.Height + 1; // include partly visible line
            }
        }

        #endregion

        #region Constructor

        public CharSimbolViewer()
        {
            InitializeComponent();

            // All painting happens in OnPaint on a double buffer, and the control repaints
            // whenever it is resized.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            _glyphBorderPen = new Pen(SystemColors.WindowFrame, 1f);

            _centeredStringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

            // GlyphSize must be set before SymbolFont, because assigning the font runs Initialize,
            // which sizes the font from the cell size.
            GlyphSize = new Size(35, 40);
            SymbolFont = new Font(FontFamily.GenericSansSerif, 16);
        }

        #endregion

        protected void OnSelectedCharChanged(EventArgs e)
        {
            var handlers = SelectedCharChanged;
            if (handlers != null)
                handlers(this, e);
        }

        #region Process events

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is handed to the scroll bar. Its key messages then pass through this control's
            // ProcessKeyPreview, which routes navigation keys into OnKeyDown.
            _vScrollBar.Focus();
        }

        /// <summary>
        /// OnPaint fills the whole clip area itself, so skipping the background avoids drawing it
        /// twice.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do not paint background
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only single clicks change the selection.
            if (e.Clicks != 1)
                return;

            // Despite its name, this holds the column count.
            var linesOnForm = GlyphsInLine;
            var startLine = _vScrollBar.Value;

            var x = e.Location.X / _glyphSize.Width;
            var y = e.Location.Y / _glyphSize.Height;

            // Example with 6 columns, scroll value 2 and 35x40 cells: a click at (80, 50) gives
            // column 2 and row 1, so index 12 + 6 + 2 = 20. A click in the strip right of the last
            // column clears the selection.
            _selectedGlyphIndex = x < linesOnForm ? startLine * linesOnForm + y * linesOnForm + x : -1;

            OnSelectedCharChanged(EventArgs.Empty);

            Invalidate(true);
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            #region Workaround for windows dialog behaviour

            if (m.Msg == WM_KEYDOWN)
            {
                // The key code from WParam is combined with the current modifier keys, matching
                // the form KeyData has in OnKeyDown.
                var e = new KeyEventArgs((Keys)((int)m.WParam | (int)ModifierKeys));
                OnKeyDown(e);
                // Handled navigation keys are consumed here, so the dialog does not use arrows or
                // Home/End for its own focus moves.
                if (e.Handled)
                    return true;
            }

            #endregion

            return base.ProcessKeyPreview(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Keys do nothing until a cell has been selected by clicking or through SelectedChar.
            if (_selectedGlyphIndex == -1)
                return;

            var linesOnForm = LinesOnForm;
            var glyphsInLine = GlyphsInLine;

            #region Process key

            switch (e.KeyData)
            {
                case Keys.PageUp:
                    // A page is LinesOnForm rows, and that count includes the partly visible last
                    // row.
                    _selectedGlyphIndex -= linesOnForm * glyphsInLine;
                    break;
                case Keys.PageDown:
                    _selectedGlyphIndex += linesOnForm * glyphsInLine;
                    break;
                case Keys.End:
                    _selectedGlyphIndex = _glyphList.Count - 1;
                    break;
                case Keys.Home:
                    _selectedGlyphIndex = 0;
                    break;
                case Keys.Left:
                    _selectedGlyphIndex--;
                    break;
                case Keys.Up:
                    _selectedGlyphIndex -= glyphsInLine;
                    break;
                case Keys.Right:
                    _selectedGlyphIndex++;
                    break;
                case Keys.Down:
                    _selectedGlyphIndex += glyphsInLine;
                    break;
                default:
                    // Other keys leave the selection, scrolling and Handled untouched.
                    return;
            }

            // Moves past either end are clamped to the first or last glyph rather than wrapping.
            if (_selectedGlyphIndex >= _glyphList.Count)
            {
                _selectedGlyphIndex = _glyphList.Count - 1;
            }
            else if (_selectedGlyphIndex < 0)
            {
                _selectedGlyphIndex = 0;
            }

            #endregion

            #region Scroll to key

            var line = _selectedGlyphIndex / glyphsInLine;

            // A LargeChange of 1 means only one row fits, so the scroll bar simply follows the
            // selected row.
            if (_vScrollBar.LargeChange == 1)
            {
                _vScrollBar.Value = line;
            }
            else if (_vScrollBar.Value + _vScrollBar.LargeChange <= line + 1)
            {
                // When the selection reaches the partly visible last row or beyond, scrolling puts
                // it on the last fully visible row. With LargeChange 4, Value 0 and row 3, the
                // value becomes 3 - 4 + 2 = 1.
                _vScrollBar.Value = line - _vScrollBar.LargeChange + 2;
            }
            else if (_vScrollBar.Value > line)
            {
                // Moving above the first visible row scrolls up so that row comes first.
                _vScrollBar.Value = line;
            }

            #endregion

            e.Handled = true;
            OnSelectedCharChanged(EventArgs.Empty);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            // Before a handle exists, the scroll bar and glyph list are not ready for the scroll
            // update.
            if (!IsHandleCreated)
                return;

            UpdateScroll();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;

            var glyphsInLine = GlyphsInLine;
            // Index of the glyph in the top-left cell, taken from the first visible row.
            var fromCell = _vScrollBar.Value * glyphsInLine;
            var linesInWindow = LinesOnForm;
            int index = 0;

            // Requests enough glyphs from fromCell onward to fill every visible cell, including
            // the partial row.
            var glyphs = _glyphList.GetGlyphs(fromCell, linesInWindow * glyphsInLine);
            g.FillRectangle(SystemBrushes.Window, e.ClipRectangle);
            var totalLines = Math.Ceiling((double) _glyphList.Count/glyphsInLine);
            int line = 0;
            for (; line < totalLines && line < linesInWindow; line++) 
            {
                for (int column = 0; column < glyphsInLine; column++)
                {
                    // Once the glyphs run out, the rest of this row is filled with the dark color
                    // and drawing stops.
                    if (index >= glyphs.Count)
                    {
                        g.FillRectangle(SystemBrushes.ControlDark, column*_glyphSize.Width + 1,
                            line*_glyphSize.Height + 1,
                            e.ClipRectangle.Width - (column*_glyphSize.Width), _glyphSize.Height);
                        break;
                    }

                    var rect = new Rectangle(column * _glyphSize.Width, line * _glyphSize.Height,  _glyphSize.Width,  _glyphSize.Height);
                    // The selected cell gets a highlight fill and highlight text; every drawn cell
                    // gets a border.
                    if (_selectedGlyphIndex == fromCell + index)
                    {
                        g.FillRectangle(SystemBrushes.Highlight, rect);
                    }
                    g.DrawRectangle(_glyphBorderPen, rect);

                    var brush = _selectedGlyphIndex == fromCell + index
                        ? SystemBrushes.HighlightText
                        : SystemBrushes.ControlText;
                    var str = new string(glyphs[index], 1);
                    g.DrawString(str, _symbolFont, brush, rect, _centeredStringFormat);
                    index++;
                }
                if (index >= glyphs.Count)
                    break;
            }

            // The strip to the right of the last column is filled dark.
            if (glyphsInLine*_glyphSize.Width + 1 < e.ClipRectangle.Width)
                g.FillRectangle(SystemBrushes.ControlDark, glyphsInLine*_glyphSize.Width + 1, 0,
                    (e.ClipRectangle.Width - glyphsInLine*_glyphSize.Width - 1), e.ClipRectangle.Height);

            // The area below the last drawn row is filled dark unless it lies outside the clip
            // rectangle.
            if ((line +1)*_glyphSize.Height + 1 >= e.ClipRectangle.Height)
                return;
            g.FillRectangle(SystemBrushes.ControlDark, 0, (line + 1) * _glyphSize.Height + 1,
                    e.ClipRectangle.Width, (e.ClipRectangle.Height - (line + 1) * _glyphSize.Height - 1));

        }

        #endregion

        #region Internal functions

        void Initialize()
        {
            var oldFont = _symbolFont;
            // The font is rebuilt at the size computed for the current GlyphSize, keeping its
            // family and style.
            _symbolFont = new Font(_symbolFont.FontFamily, CalculateFontSize(), _symbolFont.Style);
            oldFont.Dispose();

            // The glyph list is built from the Unicode ranges reported for the resized font.
            _glyphList = new GlyphList(FontHelper.GetFontUnicodeRanges(_symbolFont));
            // Scroll position and selection are reset because cell indexes now refer to a
            // different list; listeners are told the selection changed.
            _vScrollBar.Value = 0;
            _selectedGlyphIndex = -1;
            OnSelectedCharChanged(EventArgs.Empty);
            UpdateScroll();
            Invalidate();
        }

        int CalculateFontSize()
        {
            var style = _symbolFont.Style;
            var fontFamily = _symbolFont.FontFamily;
            // The glyph may use at most three quarters of the cell. For 35x40 cells that is 26
            // wide and 30 high, and the search starts at min(13, 15) = 13.
            int maxCharWidth = 3 * _glyphSize.Width / 4;
            int maxCharHight = 3 * _glyphSize.Height / 4;
            int start = Math.Min(maxCharWidth / 2, maxCharHight / 2);
            TEXTMETRIC metrix;
            do
            {
                using (var font = new Font(fontFamily, start, style))
                {
                    metrix = Gdi32.GetTextMetrics(font);
                }
                start++;
            }
            while (metrix.tmMaxCharWidth < maxCharWidth && metrix.tmHeight < maxCharHight);

            // start has already advanced past the measured size, so this returns the first size
            // whose metrics reached a limit.
            return start - 1;
        }

        void ScrollToSelectedChar()
        {
            if (_selectedGlyphIndex == -1)
                return;
            var startRow = _selectedGlyphIndex/GlyphsInLine;
            // A row above the view becomes the first visible row.
            if (startRow < _vScrollBar.Value)
            {
                _vScrollBar.Value = startRow;
            }
            else if (_vScrollBar.Value + _vScrollBar.LargeChange >= startRow)
            {
                // A row within LargeChange rows of the top counts as visible, so no scrolling
                // happens.
                return;
            }
            else if (startRow - (_vScrollBar.LargeChange - 1) < _vScrollBar.Maximum)
            {
                // Otherwise the row is placed at the bottom of the view, capped at Maximum.
                _vScrollBar.Value = startRow - (_vScrollBar.LargeChange - 1);
            }
            else
            {
                _vScrollBar.Value = _vScrollBar.Maximum;

            }
           
        }

        void UpdateScroll()
        {
            // Rows needed for all glyphs, rounded up. For example, 100 glyphs at 6 per row need 17
            // rows.
            var totalLines = (int)Math.Ceiling((double)_glyphList.Count / GlyphsInLine);
            var linesOnForm = LinesOnForm;
            // LargeChange equals the visible row count, so one thumb length covers one screen.
            _vScrollBar.LargeChange = linesOnForm;
            if (totalLines > linesOnForm)
            {
                _vScrollBar.Maximum = totalLines ;

                // After the view grows, the value is pulled back so the view does not start past
                // the last page; it is never set below zero.
                if (_vScrollBar.Value > _vScrollBar.Maximum - _vScrollBar.LargeChange)
                {
                    if (_vScrollBar.Maximum - _vScrollBar.LargeChange > 0)
                        _vScrollBar.Value = _vScrollBar.Maximum - _vScrollBar.LargeChange;
                    else
                        _vScrollBar.Value = 0;
                }
                _vScrollBar.Visible = true;
            }
            else
            {
                // When everything fits, the scroll bar is hidden, and with Maximum 1 the first row
                // is always shown.
                _vScrollBar.Maximum = 1;
                _vScrollBar.Visible = false;
            }
        }

        #endregion

        #region Event handlers

        void VScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Painting reads the scroll value directly, so a repaint is all that scrolling needs.
            Invalidate();
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The string format and border pen were created in the constructor and are
                // released here with the designer components.
                if (_centeredStringFormat != null)
                {
                    _centeredStringFormat.Dispose();
                    _centeredStringFormat = null;
                }

                if (_glyphBorderPen != null)
                {
                    _glyphBorderPen.Dispose();
                    _glyphBorderPen = null;
                }

                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        private IContainer components;

        private VScrollBar _vScrollBar;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._vScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // _vScrollBar
            // 
            this._vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this._vScrollBar.LargeChange = 1;
            this._vScrollBar.Location = new System.Drawing.Point(233, 0);
            this._vScrollBar.Maximum = 25;
            this._vScrollBar.Name = "_vScrollBar";
            this._vScrollBar.Size = new System.Drawing.Size(17, 150);
            this._vScrollBar.TabIndex = 0;
            this._vScrollBar.Visible = false;
            this._vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.VScrollBar_Scroll);
            // 
            // CharSimbolViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._vScrollBar);
            this.Name = "CharSimbolViewer";
            this.Size = new System.Drawing.Size(250, 150);
            this.ResumeLayout(false);
        }

    }
}
