/*
 * Holds a WPF window whose input handlers check the text a box would contain after a keystroke and
 * cancel input that breaks a pattern, a WPF value converter that maps a bool to one of two
 * configurable strings, and a WinForms command dialog that builds up read-only rich text. Each
 * append on the dialog selects the run it added and returns a RichTextSelection. Styling through
 * that handle works on the box's live selection, so a handle must be styled before the next append
 * moves the selection elsewhere.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteTra.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for MxdInfoForm.xaml
    /// </summary>
    public partial class MxdInfoForm : Window
    {
        public MxdInfoForm()
        {
            InitializeComponent();
            // The property is set in this handler and not in the constructor, because
            // SourceInitialized is raised only once the native window source exists.
            SourceInitialized += OnSourceInitialized;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            SetValue(IxdaVan.WindowStyleBehaviors.ShowMinimizeBoxProperty, false);
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+"); //regex that matches disallowed text
            var textBox = sender as TextBox;
            // The typed text is inserted at the caret so the check sees the whole value the box
            // would hold, not just the new characters.
            string fullText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            // Setting Handled cancels the input. For example, "12" plus a typed "a" gives "12a",
            // which matches the disallowed-character pattern and is rejected.
            e.Handled = regex.IsMatch(fullText);
        }

        private void NumberValidationTextBox2(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            string fullText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            // The pattern allows any run of leading zeros, then at most five digits. "0001234" and
            // the empty string pass. "123456" fails, because six digits remain after zero leading
            // zeros.
            string regexMatch = @"^(0*(?:[0-9]){0,5})$";
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regexMatch);
            // The result is negated because this pattern describes allowed text, while the
            // previous handler's pattern describes disallowed text.
            e.Handled = !regex.IsMatch(fullText);
        }
    }

    public class BooleanToStringConverter : System.Windows.Data.IValueConverter
    {
        private string trueStringValue;
        public string TrueStringValue
        {
            get { return trueStringValue; }
            set { trueStringValue = value; }
        }

        private string falseStringValue;

        public string FalseStringValue
        {
            get { return falseStringValue; }
            set { falseStringValue = value; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, because the cast throws for null or any other type.
            // A strings property that was never set is returned as null.
            if (!(bool)value)
                return FalseStringValue;

            return TrueStringValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException("Cannot convert back");
        }
    }

    internal class PasteLayerPropertiesForm : SoldeVik.Common.UI.CommandDialogBase
    {
        public const string FormKey = "PasteLayerPropertiesForm";
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RichTextBox _propertyLabelsTextBox;
        private System.Windows.Forms.Label _messageLabel;

        public PasteLayerPropertiesForm()
        {
            this.InitializeComponent();
        }

        public override int HelpId => 16655;

        protected override string StatisticsName => "Paste-Layer-Properties";

        /// <summary>
        /// Exposes the OK button, inherited from the base dialog, so callers can enable it or
        /// disable it.
        /// </summary>
        public bool OkButtonEnabled
        {
            get { return _okButton.Enabled; }
            set { _okButton.Enabled = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Each append leaves its run selected, so the selection is collapsed to the start when
            // the form loads. Without this, the form would open with the last appended run
            // highlighted.
            _propertyLabelsTextBox.SelectionStart = 0;
            _propertyLabelsTextBox.SelectionLength = 0;
        }

        /// <summary>
        /// Add text without a newline
        /// </summary>
        public RichTextSelection AppendTextRange(string text)
        {
            // The start is captured before appending so the returned selection covers exactly the
            // new text. For example, with 10 characters present, appending "abc" selects from 10
            // for a length of 3.
            int start = _propertyLabelsTextBox.TextLength;
            _propertyLabelsTextBox.AppendText(text);
            return new RichTextSelection(_propertyLabelsTextBox, start, text.Length);
        }

        /// <summary>
        /// Add text followed by a newline
        /// </summary>
        public RichTextSelection AppendLineRange(string text)
        {
            int start = _propertyLabelsTextBox.TextLength;
            _propertyLabelsTextBox.AppendText(text);
            _propertyLabelsTextBox.AppendText(Environment.NewLine);
            // The length excludes the newline, so styling applies to the text but not to the line
            // break.
            return new RichTextSelection(_propertyLabelsTextBox, start, text.Length);
        }
        /// <summary>
        /// Append an empty line
        /// </summary>
        public void AppendNewLine()
        {
            _propertyLabelsTextBox.AppendText(Environment.NewLine);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasteLayerPropertiesForm));
            this._propertyLabelsTextBox = new System.Windows.Forms.RichTextBox();
            this._messageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            // 
            // _cancelButton
            // 
            this._cancelButton.CausesValidation = false;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            // 
            // _propertyLabelsTextBox
            // 
            resources.ApplyResources(this._propertyLabelsTextBox, "_propertyLabelsTextBox");
            this._propertyLabelsTextBox.Name = "_propertyLabelsTextBox";
            this._propertyLabelsTextBox.ReadOnly = true;
            // 
            // _messageLabel
            // 
            resources.ApplyResources(this._messageLabel, "_messageLabel");
            this._messageLabel.Name = "_messageLabel";
            // 
            // PasteLayerPropertiesForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._propertyLabelsTextBox);
            this.Controls.Add(this._messageLabel);
            this.Name = "PasteLayerPropertiesForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this._messageLabel, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._propertyLabelsTextBox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The constructor selects the range once. Every property then reads or writes the box's
        /// current selection, so it affects this handle's range only until something else changes
        /// the selection.
        /// </summary>
        public class RichTextSelection
        {
            private System.Windows.Forms.RichTextBox _textBox;
            internal RichTextSelection(System.Windows.Forms.RichTextBox textBox, int start, int length)
            {
                this._textBox = textBox;
                this._textBox.Select(start, length);
            }
            public System.Windows.Forms.HorizontalAlignment Alignment
            {
                get { return this._textBox.SelectionAlignment; }
                set { this._textBox.SelectionAlignment = value; }
            }

            public System.Drawing.Color BackColor
            {
                get { return this._textBox.SelectionBackColor; }
                set { this._textBox.SelectionBackColor = value; }
            }

            public bool Bullet
            {
                get { return this._textBox.SelectionBullet; }
                set { this._textBox.SelectionBullet = value; }
            }

            public System.Drawing.Color Color
            {
                get { return this._textBox.SelectionColor; }
                set { this._textBox.SelectionColor = value; }
            }

            public System.Drawing.Font Font
            {
                get { return this._textBox.SelectionFont; }
                set { this._textBox.SelectionFont = value; }
            }

            public int HangingIndent
            {
                get { return this._textBox.SelectionHangingIndent; }
                set { this._textBox.SelectionHangingIndent = value; }
            }

            public int Indent
            {
                get { return this._textBox.SelectionIndent; }
                set { this._textBox.SelectionIndent = value; }
            }
        }
    }
}
