/*
 * Wraps a WPF TextBox as an ITextSource and re-raises its text and selection events, splitting
 * text changes into ones made through the Text setter and ones that came from the user. The setter
 * queues each new value in pendingTexts before assigning it. OnTextChanged then matches the box's
 * current text against that queue to decide which events to raise. A snapshot of the previous text
 * and selection is kept so the user-interaction event can report what was there before. Dispose
 * detaches the handlers that the constructor attached.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.UI.View;
using System.Windows.Controls;
using System.Windows;

namespace IxdaVan
{
    internal sealed class TextBoxSource : IDisposable, ITextSource
    {
        /// <summary>
        /// Texts assigned through the Text setter whose TextChanged has not yet been handled,
        /// oldest first; OnTextChanged consumes them to tell programmatic changes from user edits.
        /// </summary>
        private System.Collections.Generic.List<string> pendingTexts;
        /// <summary>
        /// These three fields hold the state before the latest handled change and are passed to
        /// TextChangedByUserInteraction handlers as the old values.
        /// </summary>
        private string oldText;
        private int oldSelectionStart;
        private int oldSelectionLength;
        private System.Windows.Controls.TextBox textBox;
        public event System.EventHandler<System.ComponentModel.CancelEventArgs> PreviewTextChanged;
        public event System.EventHandler TextChanged;
        public event System.EventHandler SelectionChanged;
        public event System.EventHandler<SoldeVik.IxdaVan.UI.View.TextChangedByUserInteractionEventArgs> TextChangedByUserInteraction;
        public event System.EventHandler<System.ComponentModel.CancelEventArgs> PreviewTextChangedByUserInteraction;
        /// <summary>
        /// Throws ArgumentNullException for a null box; otherwise subscribes to both box events and
        /// takes the current text as the first baseline.
        /// </summary>
        public TextBoxSource(System.Windows.Controls.TextBox textBox)
        {
            this.pendingTexts = new System.Collections.Generic.List<string>();
            if (textBox == null)
            {
                throw new System.ArgumentNullException(StringLookup.Decrypt("㔙", 61720));
            }
            this.textBox = textBox;
            textBox.SelectionChanged += new System.Windows.RoutedEventHandler(this.OnSelectionChanged);
            textBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OnTextChanged);
            this.oldText = textBox.Text;
        }
        string SoldeVik.IxdaVan.UI.View.ITextSource.Text {
            get {
                return this.textBox.Text;
            }
            set {
                // Nothing is queued when the value equals the current text, so the queue only
                // holds real changes.
                if (this.textBox.Text != value)
                {
                    this.pendingTexts.Add(value);
                    this.textBox.Text = value;
                }
            }
        }
        int SoldeVik.IxdaVan.UI.View.ITextSource.SelectionStart {
            get {
                return this.textBox.SelectionStart;
            }
            set {
                this.textBox.SelectionStart = value;
                // Recording the assigned value makes a programmatic selection the baseline
                // reported as the old selection after the next user edit.
                this.oldSelectionStart = value;
            }
        }
        int SoldeVik.IxdaVan.UI.View.ITextSource.SelectionLength {
            get {
                return this.textBox.SelectionLength;
            }
            set {
                this.textBox.SelectionLength = value;
                this.oldSelectionLength = value;
            }
        }
        private void OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            bool byUserInteraction = true;
            // Example: setting "a" then "b" queues ["a","b"]; the change to "a" finds index 0 and
            // leaves ["b"], the change to "b" empties the queue. Typed text "c" finds -1, counts
            // as user input and leaves the queue untouched.
            int num = this.pendingTexts.LastIndexOf(this.textBox.Text);
            if (this.pendingTexts.Count > 0 && num >= 0)
            {
                byUserInteraction = false;
                // Removes the matched entry and every older one, since earlier assignments were
                // superseded by it.
                this.pendingTexts.RemoveRange(0, num + 1);
            }
            System.ComponentModel.CancelEventArgs cancelEventArgs = new System.ComponentModel.CancelEventArgs();
            this.RaisePreviewTextChanged(cancelEventArgs);
            bool cancel = cancelEventArgs.Cancel;
            // A cancelled preview skips both events and the snapshot refresh at the end, so the
            // next user change reports the older state as its old values.
            if (cancel)
            {
                return;
            }
            this.RaiseTextChanged(e);
            // Only changes not matched to a queued text go through the second preview and the
            // user-interaction event.
            if (byUserInteraction)
            {
                System.ComponentModel.CancelEventArgs cancelEventArgs2 = new System.ComponentModel.CancelEventArgs();
                this.RaisePreviewTextChangedByUserInteraction(cancelEventArgs2);
                bool cancel2 = cancelEventArgs2.Cancel;
                if (cancel2)
                {
                    return;
                }
                this.RaiseTextChangedByUserInteraction(new SoldeVik.IxdaVan.UI.View.TextChangedByUserInteractionEventArgs
                {
                    OldText = this.oldText,
                    OldSelectionStart = this.oldSelectionStart,
                    OldSelectionLength = this.oldSelectionLength
                });
            }
            // The snapshot is refreshed after every change that was not cancelled, whether
            // programmatic or typed.
            this.oldText = this.textBox.Text;
            this.oldSelectionStart = this.textBox.SelectionStart;
            this.oldSelectionLength = this.textBox.SelectionLength;
        }
        private void OnSelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            this.RaiseSelectionChanged(e);
        }
        public void Dispose()
        {
            // Removing with new delegate instances works because delegates compare equal by target
            // and method; afterwards this object no longer reacts to the box.
            this.textBox.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(this.OnTextChanged);
            this.textBox.SelectionChanged -= new System.Windows.RoutedEventHandler(this.OnSelectionChanged);
        }
        protected void RaisePreviewTextChanged(System.ComponentModel.CancelEventArgs a)
        {
            // Copying the handler into a local before the null check keeps the call valid if the
            // last subscriber detaches in between.
            System.EventHandler<System.ComponentModel.CancelEventArgs> eventHandler = this.PreviewTextChanged;
            if (eventHandler != null)
            {
                eventHandler(this, a);
            }
        }
        protected void RaiseTextChanged(System.EventArgs a)
        {
            System.EventHandler eventHandler = this.TextChanged;
            if (eventHandler != null)
            {
                eventHandler(this, a);
            }
        }
        protected void RaiseSelectionChanged(System.EventArgs a)
        {
            System.EventHandler eventHandler = this.SelectionChanged;
            if (eventHandler != null)
            {
                eventHandler(this, a);
            }
        }
        protected void RaisePreviewTextChangedByUserInteraction(System.ComponentModel.CancelEventArgs a)
        {
            System.EventHandler<System.ComponentModel.CancelEventArgs> eventHandler = this.PreviewTextChangedByUserInteraction;
            if (eventHandler != null)
            {
                eventHandler(this, a);
            }
        }
        protected void RaiseTextChangedByUserInteraction(SoldeVik.IxdaVan.UI.View.TextChangedByUserInteractionEventArgs a)
        {
            System.EventHandler<SoldeVik.IxdaVan.UI.View.TextChangedByUserInteractionEventArgs> eventHandler = this.TextChangedByUserInteraction;
            if (eventHandler != null)
            {
                eventHandler(this, a);
            }
        }
    }
}
