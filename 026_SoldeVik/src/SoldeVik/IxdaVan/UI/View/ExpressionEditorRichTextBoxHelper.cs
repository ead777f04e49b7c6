/*
 * Static attached properties that act on a RichTextBox or TextBox when their value is set, either
 * by a binding or by code. The two insertion properties put a string over the current selection or
 * at the caret and then focus the control. The invalid-position property moves a RichTextBox caret
 * to an offset from the document start. The document property rebuilds a RichTextBox's
 * FlowDocument from a FunctionVM as a bold signature paragraph followed by a description
 * paragraph. Each works only inside its change callback, and WPF runs a callback only when the
 * value actually changes, so setting an equal value again does nothing.
 */
using System;
using System.Windows;
using System.Text.RegularExpressions;
using Enum = System.Enum;
using System.Windows.Controls;


using System.Windows.Documents;

using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using SoldeVik.IxdaVan.Core;

using ComboBox = System.Windows.Controls.ComboBox;
using FlowDocument = System.Windows.Documents.FlowDocument;
using Action = System.Action;


namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// RichTextBox helper that wraps a lot of RTB oddities.
    /// </summary>
    public static class ExpressionEditorRichTextBoxHelper
    {
        /// <summary>
        /// The regex to find indexes to replace in a format string.
        /// </summary>
        private static readonly Regex IndexRegex = new Regex(@"\{(?<index>[^}]+)\}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Marker used in regex construction.
        /// </summary>
        private const string IndexGroupName = "index";

        /// <summary>
        /// DependencyProperty for Text, captures Text being set from outside.
        /// </summary>
        public static readonly DependencyProperty InsertedTextProperty =
            DependencyProperty.RegisterAttached("InsertedText"
            , typeof(string)
            , typeof(ExpressionEditorRichTextBoxHelper)
            , new FrameworkPropertyMetadata(InsertedTextPropertyChanged)
            {
                BindsTwoWayByDefault = false
            });

        /// <summary>
        /// Gets the inserted text.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof (RichTextBox))]
        public static string GetInsertedText(DependencyObject obj)
        {
            return (string) obj.GetValue(InsertedTextProperty);
        }

        /// <summary>
        /// Sets the inserted text.
        /// </summary>
        public static void SetInsertedText(DependencyObject obj, string value)
        {
            obj.SetValue(InsertedTextProperty, value);
        }

        /// <summary>
        /// Inserts the text in the given location.
        /// </summary>
        private static void InsertedTextPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The hard cast throws InvalidCastException if the property is attached to anything
            // other than a RichTextBox.
            var rtb = (RichTextBox)d;
            string insertedText = GetInsertedText(rtb);
            // A null or empty value leaves the box untouched but still becomes the stored value,
            // so setting the previous string again afterwards counts as a change and inserts it
            // again.
            if (string.IsNullOrEmpty(insertedText))
            {
                return;
            }

            // Replacing the selection's whole text within itself yields just the inserted string,
            // so a non-empty selection is overwritten; with no selection the string goes into the
            // run at the caret.
            if (!string.IsNullOrEmpty(rtb.Selection.Text))
            {
                //text selected 
                rtb.Selection.Text = rtb.Selection.Text.Replace(rtb.Selection.Text,
                                                                insertedText);
            }
            else
            {
                //insert text 
                rtb.CaretPosition.InsertTextInRun(insertedText);
            }

            rtb.Focus();
        }

        /// <summary>
        /// DependencyProperty for Text, captures Text being set from outside.
        /// </summary>
        public static readonly DependencyProperty TextBoxInsertionProperty =
            DependencyProperty.RegisterAttached("TextBoxInsertion"
                                                , typeof(string)
                                                , typeof(ExpressionEditorRichTextBoxHelper)
                                                , new PropertyMetadata(string.Empty,
                                                                       (d, e) =>
                                                                       {
                                                                           // This TextBox counterpart edits the Text string
                                                                           // directly instead of working through TextPointers,
                                                                           // and it also throws on a cast if attached to
                                                                           // another control type.
                                                                           var tb = (TextBox)d;
                                                                           var insertedText = GetTextBoxInsertion(tb);

                                                                           // A null or empty insertion leaves the text,
                                                                           // selection and focus unchanged.
                                                                           if (!string.IsNullOrEmpty(insertedText))
                                                                           {
                                                                               int initialCaretIndex;
                                                                               var selectionLength = tb.SelectionLength;
                                                                               // Example: Text "a+bc", SelectionStart 2,
                                                                               // SelectionLength 1 gives Remove to "a+c", Insert of
                                                                               // "xy" to "a+xyc", and then the selection covers
                                                                               // indexes 2 to 3.
                                                                               if (selectionLength > 0)
                                                                               {
                                                                                   // The start is saved before Text is reassigned,
                                                                                   // because the later caret position is calculated
                                                                                   // from it and not from the control's live state.
                                                                                   initialCaretIndex = tb.SelectionStart;
                                                                                   tb.Text = tb.Text.Remove(
                                                                                       initialCaretIndex, selectionLength);
                                                                                   tb.Text = tb.Text.Insert(
                                                                                       initialCaretIndex, insertedText);
                                                                                   tb.Select(initialCaretIndex,
                                                                                             insertedText.Length);
                                                                               }
                                                                               else
                                                                               {
                                                                                   // The caret index is captured before the Text
                                                                                   // assignment, because the final caret position is
                                                                                   // derived from this saved value.
                                                                                   initialCaretIndex = tb.CaretIndex;
                                                                                   tb.Text = tb.Text.Insert(
                                                                                       tb.CaretIndex, insertedText);
                                                                               }

                                                                               // The caret is placed just after the inserted
                                                                               // string; in the example above this is 2 + 2 = 4.
                                                                               tb.CaretIndex = initialCaretIndex +
                                                                                               insertedText.Length;
                                                                               tb.Focus();
                                                                           }
                                                                       }));

        public static string GetTextBoxInsertion(DependencyObject obj)
        {
            return (string) obj.GetValue(TextBoxInsertionProperty);
        }

        public static void SetTextBoxInsertion(DependencyObject obj, string value)
        {
            obj.SetValue(TextBoxInsertionProperty, value);
        }

        /// <summary>
        /// DependencyProperty for InvalidTextPosition which allows for programmatic 
        /// focus on  invalid string within expression and offset caret to hilite 
        /// text that caused incorrect expression.
        /// </summary>
        public static readonly DependencyProperty InvalidTextPositionProperty =
            DependencyProperty.RegisterAttached("InvalidTextPosition"
                                                , typeof(int)
                                                , typeof(ExpressionEditorRichTextBoxHelper)
                                                , new FrameworkPropertyMetadata(InvalidTextPositionPropertyChanged)
                                                {
                                                    BindsTwoWayByDefault = false
                                                });
        /// <summary>
        /// Gets the invalid text position.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(RichTextBox))]
        public static int GetInvalidTextPosition(DependencyObject obj)
        {
            return (int)obj.GetValue(InvalidTextPositionProperty);
        }

        /// <summary>
        /// Sets the invalid text position.
        /// </summary>
        public static void SetInvalidTextPosition(DependencyObject obj, int value)
        {
            obj.SetValue(InvalidTextPositionProperty, value);
        }

        /// <summary>
        /// Set formcontrol focus based on InvalidTextPosition and place the caret 
        /// at the invalid text within the control.
        /// </summary>
        private static void InvalidTextPositionPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // This callback also uses a hard cast, so it needs a RichTextBox.
            RichTextBox textBox = (RichTextBox)d;
            int propgetValue = GetInvalidTextPosition(textBox);
            int iOffset = propgetValue;
            // Negative values leave the caret and focus alone, so a caller can use one to mean
            // there is no position.
            if (iOffset >= 0)
            {
                TextPointer ptr = textBox.CaretPosition.DocumentStart;
                // The offset counts TextPointer symbols, which include element boundaries such as
                // paragraph and run tags as well as characters, so it is not a plain character
                // index into the text.
                ptr = ptr.GetPositionAtOffset(iOffset, LogicalDirection.Forward);
                textBox.CaretPosition = ptr;
                textBox.Focus();
            };
        }

        /// <summary>
        /// DependencyProperty for updating Document which allows for formatted text.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.RegisterAttached("Document"
                                                , typeof(object)
                                                , typeof(ExpressionEditorRichTextBoxHelper)
                                                , new FrameworkPropertyMetadata(DocumentPropertyChanged)
                                                {
                                                    BindsTwoWayByDefault = false
                                                });

        /// <summary>
        /// Gets the document.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(RichTextBox))]
        public static string GetDocument(DependencyObject obj)
        {
            return (string) obj.GetValue(DocumentProperty);
        }

        /// <summary>
        /// Sets the document.
        /// </summary>
        public static void SetDocument(DependencyObject obj, object value)
        {
            obj.SetValue(DocumentProperty, value);
        }

        /// <summary>
        /// Set RTB document based on FunctionVM.
        /// </summary>
        private static void DocumentPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Unlike the other callbacks, this one uses "as", so it quietly ignores targets that
            // are not a RichTextBox.
            var rtb = d as RichTextBox;
            if (rtb == null)
            {
                return;
            }

            FlowDocument document = rtb.Document;
            if (document == null)
            {
                // A document is created when none is present, so the blocks below always have a
                // collection to work with.
                rtb.Document = document = new FlowDocument();
            }

            BlockCollection blocks = document.Blocks;
            // The old content is cleared before the model is checked, so setting null or a
            // non-FunctionVM value leaves the box empty.
            blocks.Clear();

            var model = e.NewValue as SoldeVik.IxdaVan.UI.ViewModel.ExpressionEditor.FunctionVM;
            if (model == null)
            {
                return;
            }

            // Add header.
            Paragraph paragraphHeader = new Paragraph()
                                        {
                                            FontWeight = FontWeights.Bold
                                        };
            var functionType = model.FunctionType;
            var name = model.Name;
            // One name found through the lookup gets a fixed layout: three italic argument names
            // with looked-up separators between them and after them. This layout reads
            // ArgumentNames[0] to [2] directly, so it needs at least three names.
            if (name == global::IxdaVan.StringLookup.Decrypt("", 59540))
            {
                AppendText(paragraphHeader, model.ArgumentNames[0], FontStyles.Italic);
                AppendText(paragraphHeader, global::IxdaVan.StringLookup.Decrypt("", 58598));
                AppendText(paragraphHeader, model.ArgumentNames[1], FontStyles.Italic);
                AppendText(paragraphHeader, global::IxdaVan.StringLookup.Decrypt("", 62588));
                AppendText(paragraphHeader, model.ArgumentNames[2], FontStyles.Italic);
                AppendText(paragraphHeader, global::IxdaVan.StringLookup.Decrypt("", 61523));
            }
            else
            {
                // For every other name, the signature depends on FunctionType. With names x, y, z
                // and function f, Minimal gives "f(x, y, z)". Postfix gives "x f". Any other type
                // gives "x f(y, z)", because the first argument is written before the name and
                // left out of the parentheses.
                if (functionType != FunctionType.Minimal)
                {
                    AppendText(paragraphHeader, model.ArgumentNames[0], FontStyles.Italic);
                    AppendText(paragraphHeader, " ");
                }

                AppendText(paragraphHeader, name);

                if (functionType != FunctionType.Postfix)
                {
                    AppendText(paragraphHeader, "(");
                    var start = functionType == FunctionType.Minimal ? 0 : 1;
                    // The loop is bounded by ArgumentCount but reads from ArgumentNames, so the
                    // list must hold at least that many names.
                    for (var i = start; i < model.ArgumentCount; i++)
                    {
                        // A comma goes before every argument except the first one shown, which is
                        // index 0 for Minimal and index 1 for the others.
                        if (i > start)
                        {
                            AppendText(paragraphHeader, ", ");
                        }
                        AppendText(paragraphHeader, model.ArgumentNames[i], FontStyles.Italic);
                    }
                    AppendText(paragraphHeader, ")");
                }
            }
            blocks.Add(paragraphHeader);

            Paragraph paragraphDescription = new Paragraph();

            // Replace index holders with formatted strings.
            var current = 0;
            // The description is split on brace placeholders. Example: "Returns {0} plus {1}."
            // with names a and b appends "Returns ", italic a, " plus ", italic b, and then the
            // tail ".".
            var match = IndexRegex.Match(model.DescriptionFormat);
            while (match.Success)
            {
                var str = model.DescriptionFormat.Substring(current, match.Index - current);

                // The placeholder text must parse as an integer, otherwise int.Parse throws
                // FormatException. It must also be a valid index into ArgumentNames.
                var index = int.Parse(match.Groups[IndexGroupName].Value);
                var arg = model.ArgumentNames[index];

                // In the example, the first match is at index 8 with length 3, so current becomes
                // 11 and the next slice starts just after "{0}".
                current = match.Index + match.Length;

                AppendText(paragraphDescription, str);
                AppendText(paragraphDescription, arg, FontStyles.Italic);

                match = match.NextMatch();
            }

            // Any text after the last placeholder is appended plainly; in the example this is ".".
            if (current < model.DescriptionFormat.Length)
            {
                AppendText(paragraphDescription, model.DescriptionFormat.Substring(current));
            }

            blocks.Add(paragraphDescription);
        }

        /// <summary>
        /// Each call adds a separate Run. Plain runs take on the paragraph's font settings, which
        /// is why header text other than argument names shows in bold.
        /// </summary>
        private static void AppendText(Paragraph paragraph, string text)
        {
            paragraph.Inlines.Add(new Run(text));
        }

        /// <summary>
        /// This overload is used for argument names and sets the style only on its own run, so
        /// italics never spread into the text that follows.
        /// </summary>
        private static void AppendText(Paragraph paragraph, string text, FontStyle fontStyle)
        {
            paragraph.Inlines.Add(new Run(text)
                                  {
                                      FontStyle = fontStyle
                                  });
        }
    }
}
