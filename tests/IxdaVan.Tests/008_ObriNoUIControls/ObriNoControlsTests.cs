using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using ObriNo.UI.Controls.WinAPI;
using SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI;
using Xunit;

namespace IxdaVan.Tests.ObriNoUIControls
{
    [Collection("WinForms")]
    public class ObriNoControlsTests
    {
        class TypedBox : NumericTextBox
        {
            public bool Type(char key) { var e = new KeyPressEventArgs(key); OnKeyPress(e); return !e.Handled; }
        }

        class ClickedTemplate : LineTemplateControl
        {
            public void Drag(int fromX, int toX)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, fromX, 5, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, toX, 5, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, toX, 5, 0));
            }
        }

        class RightClickedList : SmartListBox
        {
            public void RightClick(int x, int y) { var m = Message.Create(Handle, NoesisMessage.WM_RBUTTONDOWN, IntPtr.Zero, (IntPtr)((y << 16) | x)); WndProc(ref m); }
        }

        [Fact]
        public void NumericTextBoxTakesAndRefusesKeysByItsLimits()
        {
            using (var box = new TypedBox { IntegerOnly = true, MinValue = 0, MaxValue = 360 })
            {
                box.Value = 36;
                box.Select(2, 0);
                Assert.True(box.Type('0'));
                Assert.False(box.Type('7'));
                Assert.False(box.Type(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]));
                Assert.False(box.Type('x'));
                Assert.True(box.Type('\b'));
                Assert.Throws<ArgumentOutOfRangeException>(() => box.Value = 400);
                box.IntegerOnly = false;
                box.Value = 12.5;
                box.IntegerOnly = true;
                Assert.Equal(12, box.Value);
            }
        }

        [Fact]
        public void NumericColumnEditsItsCellsThroughTheNumericEditor()
        {
            var cell = (SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewNumericCell)new DataGridViewNumericColumn().CellTemplate;
            Assert.Equal(typeof(double), cell.ValueType);
            Assert.Equal(7.0, cell.ParseFormattedValue("7", null, null, null));
            Assert.Throws<FormatException>(() => cell.ParseFormattedValue("abc", null, null, null));

            using (var editor = (NumericEditingControl)Activator.CreateInstance(cell.EditType))
            {
                editor.MaxValue = 100;
                editor.EditingControlFormattedValue = "42";
                Assert.Equal(42.0, editor.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Commit));
                Assert.True(editor.EditingControlValueChanged);
                Assert.Throws<ArgumentOutOfRangeException>(() => editor.EditingControlFormattedValue = 101);
            }
        }

        [Fact]
        public void ColorComboBoxTakesTheColourPickedInItsEditor()
        {
            using (var form = new Form())
            {
                var combo = new ColorComboBox();
                form.Controls.Add(combo);
                form.Show();
                var picked = new List<Color>();
                combo.ColorChanged += delegate { picked.Add(combo.Color); };
                var editor = (Control)typeof(ColorComboBox).GetField("_colorEditor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(combo);
                var mouseUp = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);

                mouseUp.Invoke(editor, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 4, 0) });
                Assert.Empty(picked);

                typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
                mouseUp.Invoke(editor, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 4, 0) });
                Assert.Equal(new[] { Color.AliceBlue }, picked);
                Assert.Equal(Color.AliceBlue, combo.Color);
            }
        }

        [Fact]
        public void AngleSelectorKeepsDialAndNumberTogether()
        {
            using (var selector = new ExtendedAngleSelector())
            {
                var number = selector.Controls.OfType<NumericTextBox>().Single();
                var changes = 0;
                selector.AngleChanged += delegate { changes++; };

                number.Value = 45;
                Assert.Equal(45, selector.Angle);
                selector.Angle = 90;
                Assert.Equal(90, number.Value);
                var dial = selector.Controls.OfType<AngleSelector>().Single();
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dial, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (Math.Min(dial.Width, dial.Height) - 1) / 2, 10000, 0) });
                Assert.Equal(270, number.Value);
                Assert.Equal(3, changes);
                Assert.Throws<ArgumentOutOfRangeException>(() => number.Value = 361);
            }
        }

        [Fact]
        public void GlyphListNumbersTheGlyphsOfAllRangesInTurn()
        {
            var glyphs = new GlyphList(new[] { new FontRange { Low = 0x20, High = 0x7E }, new FontRange { Low = 0xA0, High = 0xFF } });

            Assert.Equal(191, glyphs.Count);
            Assert.Equal('\u00A0', glyphs.GetGlyph(95));
            Assert.Equal(96, glyphs.GetIndex('\u00A1'));
            Assert.Equal(new[] { '~', '\u00A0', '\u00A1' }, glyphs.GetGlyphs(94, 3));
            Assert.Equal(new[] { '\u00FF' }, glyphs.GetGlyphs(190, 5));
            Assert.Equal(-1, glyphs.GetIndex('\u0100'));
            Assert.Throws<IndexOutOfRangeException>(() => glyphs.GetGlyph(191));
        }

        [Fact]
        public void LineTemplateClicksToggleCellsAndDragsTheLength()
        {
            using (var line = new ClickedTemplate { Width = 300 })
            {
                line.InitializeTemplate(new BitArray(new[] { true, false, false, false }));

                line.Drag(2 + 16 + 1, 2 + 32 + 1);
                Assert.Equal(new[] { true, true, true, false }, line.GetTemplate().Cast<bool>());

                line.Drag(2 + 64 + 1, 2 + 96 + 1);
                Assert.Equal(6u, line.LineLength);
            }
        }

        [Fact]
        public void SmartListBoxSelectsTheItemUnderARightClick()
        {
            using (var form = new Form())
            {
                var list = new RightClickedList { Dock = DockStyle.Fill };
                list.Items.AddRange(new object[] { "a", "b", "c" });
                form.Controls.Add(list);
                form.Show();

                list.RightClick(5, list.GetItemRectangle(2).Top + 2);
                Assert.Equal(2, list.SelectedIndex);
            }
        }
    }
}
