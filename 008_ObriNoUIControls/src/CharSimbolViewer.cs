/*
 * Scrollable grid that shows each character a font covers, one per fixed-size cell, and lets the
 * user select one with the mouse or the navigation keys. GlyphList turns the font's Unicode ranges
 * into a flat index, so hit testing, selection and painting all work on indexes, while the
 * scrollbar's Value counts rows of GlyphsInLine cells. Setting SymbolFont runs Initialize, which
 * rescales the font to GlyphSize, rebuilds the glyph list, clears the selection and resets
 * scrolling; GlyphSize must therefore be set first for it to affect the font. Selection changes
 * made by mouse or keyboard input raise SelectedCharChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ObriNo.UI.Controls.WinAPI;
using TEXTMETRIC = SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI.TEXTMETRIC;

namespace ObriNo.UI.Controls
{
    public class CharSimbolViewer : UserControl
    {
        private IContainer components;
        private VScrollBar _vScrollBar;
        private Size _glyphSize;
        private Font _symbolFont;
        private GlyphList _glyphList;
        private StringFormat _centeredStringFormat;
        private Pen _glyphBorderPen;
        /// <summary>
        /// -1 means no selection; any other value is an index into _glyphList, not a character
        /// code.
        /// </summary>
        private int _selectedGlyphIndex = -1;

#region Designer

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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            if (disposing && _centeredStringFormat != null)
            {
                _centeredStringFormat.Dispose();
                _centeredStringFormat = null;
            }

            if (disposing && _glyphBorderPen != null)
            {
                _glyphBorderPen.Dispose();
                _glyphBorderPen = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        public Size GlyphSize
        {
            get
            {
                return _glyphSize;
            }
            set
            {
                // If either side is below the minimum, both are reset to 10x15. The font is not
                // rescaled here; that happens on the next SymbolFont assignment.
                if (value.Width < 10 || value.Height < 15)
                    _glyphSize = new Size(10, 15);
                else
                    _glyphSize = value;
            }
        }

        public Font SymbolFont
        {
            get
            {
                return _symbolFont;
            }
            set
            {
                // The control owns its font. The previous font is disposed here, and Initialize
                // also disposes the font passed in after copying it at a computed size, so callers
                // must not keep using it.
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
                else
                    return _glyphList.GetGlyph(_selectedGlyphIndex);
            }
            set
            {
                if (value == null)
                {
                    _selectedGlyphIndex = -1;
                }
                else
                {
                    // GetIndex yields -1 when the character is above every range's High, which
                    // clears the selection. Unlike mouse and key input, this setter does not raise
                    // SelectedCharChanged.
                    _selectedGlyphIndex = _glyphList.GetIndex(value.Value);
                    ScrollToSelectedChar();
                }

                Invalidate();
            }
        }

        public Color GlyphBorderColor
        {
            get
            {
                return _glyphBorderPen.Color;
            }
            set
            {
                _glyphBorderPen.Color = value;

                Invalidate();
            }
        }

        protected int GlyphsInLine
        {
            get
            {
                // Counts the whole cells that fit left of the scrollbar, whose width is subtracted
                // even while it is hidden. Example: (250 - 17) / 35 = 6.
                return (Width - _vScrollBar.Width) / _glyphSize.Width;
            }
        }

        protected int LinesOnForm
        {
            get
            {
                // Counts a partly visible bottom row too: 150 / 40 + 1 = 4.
                return Height / _glyphSize.Height + 1;
            }
        }

        public event System.EventHandler SelectedCharChanged;

        public CharSimbolViewer()
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            _glyphBorderPen = new Pen(SystemColors.WindowFrame, 1.0f);

            _centeredStringFormat = new StringFormat();
            _centeredStringFormat.Alignment = StringAlignment.Center;
            _centeredStringFormat.LineAlignment = StringAlignment.Center;

            GlyphSize = new Size(35, 40);

            SymbolFont = new Font(FontFamily.GenericSansSerif, 16);
        }

        protected void OnSelectedCharChanged(EventArgs e)
        {
            if (SelectedCharChanged != null)
                SelectedCharChanged(this, e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Keyboard focus is passed to the child scrollbar, so key messages reach this control
            // through ProcessKeyPreview.
            _vScrollBar.Focus();
        }

        /// <summary>
        /// OnPaint fills the whole clip rectangle itself, so the default background erase is
        /// skipped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only single-click presses select; the second press of a double click does nothing.
            if (e.Clicks == 1)
            {
                int glyphsInLine = GlyphsInLine;
                int vScrollBarValue = _vScrollBar.Value;
                int glyphX, glyphY;

                glyphX = e.Location.X / _glyphSize.Width;
                glyphY = e.Location.Y / _glyphSize.Height;

                // Flat index = (first visible row + clicked row) * cells per row + column.
                // Example: 6 cells per row, scrolled down 3 rows, a click in row 1, column 2 gives
                // (3 + 1) * 6 + 2 = 26. Clicks right of the last column or past the last glyph
                // clear the selection.
                if (glyphX >= glyphsInLine)
                    _selectedGlyphIndex = -1;
                else
                    _selectedGlyphIndex = vScrollBarValue * glyphsInLine + glyphY * glyphsInLine + glyphX;

                if (_selectedGlyphIndex >= _glyphList.Count)
                    _selectedGlyphIndex = -1;

                // Raised on every single click, even when the selection did not change.
                OnSelectedCharChanged(EventArgs.Empty);

                Invalidate(true);
            }
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Messages with this code are treated as key presses: WParam gives the key, which is
            // combined with the current modifiers before OnKeyDown runs directly. A handled key is
            // consumed before the focused scrollbar gets it.
            if (m.Msg == 0x100)
            {
                KeyEventArgs e = new KeyEventArgs((Keys)(int)m.WParam | ModifierKeys);
                OnKeyDown(e);
                if (e.Handled)
                    return true;
            }
            return base.ProcessKeyPreview(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Navigation needs a current selection; without one, keys are ignored and not marked
            // handled.
            if (_selectedGlyphIndex == -1)
                return;

            int linesOnForm = LinesOnForm;
            int glyphsInLine = GlyphsInLine;

            switch (e.KeyData)
            {
                case Keys.Down:
                    _selectedGlyphIndex += glyphsInLine;
                    break;
                case Keys.Up:
                    _selectedGlyphIndex -= glyphsInLine;
                    break;
                case Keys.Left:
                    _selectedGlyphIndex--;
                    break;
                case Keys.Right:
                    _selectedGlyphIndex++;
                    break;
                case Keys.PageUp:
                    _selectedGlyphIndex -= linesOnForm * glyphsInLine;
                    break;
                case Keys.PageDown:
                    _selectedGlyphIndex += linesOnForm * glyphsInLine;
                    break;
                case Keys.Home:
                    _selectedGlyphIndex = 0;
                    break;
                case Keys.End:
                    _selectedGlyphIndex = _glyphList.Count - 1;
                    break;
                default:
                    // Other keys leave both the selection and Handled untouched, so they pass on
                    // normally.
                    return;
            }

            // Clamps to the first or last glyph; for example, PageDown near the end lands on the
            // last one.
            if (_selectedGlyphIndex >= _glyphList.Count)
                _selectedGlyphIndex = _glyphList.Count - 1;
            else if (_selectedGlyphIndex < 0)
                _selectedGlyphIndex = 0;

            int y = _selectedGlyphIndex / glyphsInLine;

            // Scrolls only as far as needed to show the new row. LargeChange equals LinesOnForm,
            // which includes the partly visible bottom row, so a selected row at Value +
            // LargeChange - 1 or below is scrolled to sit one row above the bottom. Example:
            // LargeChange 4, Value 0, selecting row 3 gives 0 + 4 <= 4, so Value = 3 - 4 + 2 = 1.
            // With LargeChange 1, the selected row becomes the top row.
            if (_vScrollBar.LargeChange == 1)
                _vScrollBar.Value = y;
            else if (_vScrollBar.Value + _vScrollBar.LargeChange <= y + 1)
                _vScrollBar.Value = y - _vScrollBar.LargeChange + 2;
            else if (_vScrollBar.Value > y)
                _vScrollBar.Value = y;

            // Marked as handled so that ProcessKeyPreview returns true for this key.
            e.Handled = true;

            OnSelectedCharChanged(EventArgs.Empty);

            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            // Skipped until the handle exists; Initialize already ran UpdateScroll once from the
            // constructor.
            if (!IsHandleCreated)
                return;

            UpdateScroll();

            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            int glyphsInLine = GlyphsInLine;
            int vScrollValue = _vScrollBar.Value;
            // Flat index of the first cell drawn, taken from the scrollbar row.
            int visibleLinesStart = vScrollValue * glyphsInLine;
            int maxLines = LinesOnForm;
            int visibleGlyphIndex = 0;

            // Получаем список символов для видимых строк
            IList<char> visibleGlyphList = _glyphList.GetGlyphs(visibleLinesStart, glyphsInLine * maxLines);

            // Закрашиваем клиентскую область элемента
            graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);

            // Вычисляем количество строк символов
            double maxLinesInCharGrid = Math.Ceiling((double)_glyphList.Count / (double)glyphsInLine);

            // Прорисовка символов
            int glyphY;

            // Rows stop at the grid's total row count or at the rows on screen, whichever is
            // fewer; LinesOnForm includes one partly visible row.
            for (glyphY = 0; glyphY < maxLinesInCharGrid && glyphY < maxLines; glyphY++)
            {
                for (int glyphX = 0; glyphX < glyphsInLine; glyphX++)
                {
                    // Once the slice from GetGlyphs is used up, the row ends here after the dark
                    // fill, and the outer loop stops as well.
                    if (visibleGlyphIndex >= visibleGlyphList.Count)
                    {
                        // Закрашивне незаполненных ячеек
                        graphics.FillRectangle(
                            SystemBrushes.ControlDark,
                            glyphX * _glyphSize.Width + 1,
                            glyphY * _glyphSize.Height + 1,
                            e.ClipRectangle.Width - glyphX * _glyphSize.Width,
                            _glyphSize.Height);

                        break;
                    }

                    Rectangle rect = new Rectangle(
                        glyphX * _glyphSize.Width, 
                        glyphY * _glyphSize.Height, 
                        _glyphSize.Width, 
                        _glyphSize.Height);

                    // Выделение ячейки цветом, если она является активной
                    if (_selectedGlyphIndex == visibleLinesStart + visibleGlyphIndex)
                        graphics.FillRectangle(SystemBrushes.Highlight, rect);

                    // Обводка ячейки
                    graphics.DrawRectangle(_glyphBorderPen, rect);

                    // Отрисовка символа 
                    Brush textBrush = (_selectedGlyphIndex == visibleLinesStart + visibleGlyphIndex) ?
                        SystemBrushes.HighlightText : SystemBrushes.ControlText;

                    string glyph = new string(visibleGlyphList[visibleGlyphIndex], 1);

                    graphics.DrawString(glyph, _symbolFont, textBrush, rect, _centeredStringFormat);

                    visibleGlyphIndex++;
                }

                if (visibleGlyphIndex >= visibleGlyphList.Count)
                    break;
            }

            // Закрашивне незаполненных ячеек (левее элемента прокрутки)
            if (glyphsInLine * _glyphSize.Width + 1 < e.ClipRectangle.Width)
            {
                graphics.FillRectangle(
                    SystemBrushes.ControlDark,
                    glyphsInLine * _glyphSize.Width + 1,
                    0,
                    e.ClipRectangle.Width - glyphsInLine * _glyphSize.Width - 1,
                    e.ClipRectangle.Height);
            }

            // Закрашивне незаполненных ячеек (ниже последней строки)
            if ((glyphY + 1) * _glyphSize.Height + 1 < e.ClipRectangle.Height)
            {
                graphics.FillRectangle(
                    SystemBrushes.ControlDark,
                    0,
                    (glyphY + 1) * _glyphSize.Height + 1,
                    e.ClipRectangle.Width,
                    e.ClipRectangle.Height - (glyphY + 1) * _glyphSize.Height - 1);
            }
        }

        private void Initialize()
        {
            Font orgFont = _symbolFont;
            // Replaces the assigned font with one of the same family and style at a size that fits
            // the cell; the assigned font is then disposed.
            _symbolFont = new Font(
              _symbolFont.FontFamily,
              CalculateFontSize(),
              _symbolFont.Style);

            orgFont.Dispose();

            // The glyph list comes from the font's Unicode ranges, so it is rebuilt on every font
            // change; selection and scroll position are reset because old indexes no longer apply.
            _glyphList = new GlyphList(FontHelper.GetFontUnicodeRanges(_symbolFont));
            _vScrollBar.Value = 0;
            _selectedGlyphIndex = -1;

            OnSelectedCharChanged(EventArgs.Empty);

            UpdateScroll();

            Invalidate();
        }

        private int CalculateFontSize()
        {
            FontStyle fontStyle = _symbolFont.Style;
            FontFamily fontFamily = _symbolFont.FontFamily;
            // The target is three quarters of the cell. Example for 35x40: limits of 26 and 30,
            // starting at min(13, 15) = 13. Each pass measures the current size through
            // Gdi32.GetTextMetrics and then steps up. The loop exits after measuring the first
            // size whose maximum character width or height reaches a limit, and that size is
            // returned.
            int maxWidth = (int)(3.0 * _glyphSize.Width / 4.0);
            int maxHeight = (int)(3.0 * _glyphSize.Height / 4.0);
            int fontSize = Math.Min(maxWidth / 2, maxHeight / 2);
            TEXTMETRIC tm;

            do
            {
                using (Font font = new Font(fontFamily, fontSize, fontStyle))
                    tm = Gdi32.GetTextMetrics(font);

                ++fontSize;
            }
            while (tm.tmMaxCharWidth < maxWidth && tm.tmHeight < maxHeight);

            return fontSize - 1;
        }

        private void ScrollToSelectedChar()
        {
            if (_selectedGlyphIndex == -1)
                return;

            // Scrolls up so the row is at the top when it is above the view, or down so it is the
            // last of LargeChange rows when it is past the view, capped at Maximum.
            int y = _selectedGlyphIndex / GlyphsInLine;

            if (y < _vScrollBar.Value)
            {
                _vScrollBar.Value = y;
            }
            else if (_vScrollBar.Value + _vScrollBar.LargeChange < y)
            {
                if (y - (_vScrollBar.LargeChange - 1) < _vScrollBar.Maximum)
                    _vScrollBar.Value = y - (_vScrollBar.LargeChange - 1);
                else
                    _vScrollBar.Value = _vScrollBar.Maximum;
            }
        }

        private void UpdateScroll()
        {
            // Total rows, rounded up; for example, 100 glyphs at 6 per row give 17.
            int linesInCharGrid = (int)Math.Ceiling((double)_glyphList.Count / (double)GlyphsInLine);
            int linesOnForm = LinesOnForm;

            _vScrollBar.LargeChange = linesOnForm;

            // Only a grid taller than the rows on screen shows the bar. Maximum becomes the row
            // count, and Value is pulled back to at most Maximum - LargeChange, never below 0; for
            // example, 17 rows with 4 on screen cap Value at 13.
            if (linesInCharGrid > linesOnForm)
            {
                _vScrollBar.Maximum = linesInCharGrid;

                if (_vScrollBar.Value > _vScrollBar.Maximum - _vScrollBar.LargeChange)
                {
                    if ((_vScrollBar.Maximum - _vScrollBar.LargeChange > 0))
                        _vScrollBar.Value = _vScrollBar.Maximum - _vScrollBar.LargeChange;
                    else
                        _vScrollBar.Value = 0;
                }

                _vScrollBar.Visible = true;
            }
            else
            {
                _vScrollBar.Maximum = 1;
                _vScrollBar.Visible = false;
            }
        }

        private void VScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // OnPaint reads the scrollbar's Value, so repainting is all a scroll needs.
            Invalidate();
        }
    }
}
