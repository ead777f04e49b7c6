/*
 * A base WPF Metro dialog that reports its outcome through one awaitable task instead of events.
 * OnApplyTemplate finds the top and bottom content presenters and the affirmative and negative
 * buttons in the control template, and moves key and click handlers onto those buttons. A click or
 * Enter on the affirmative button completes ApplyTemplateTask with the value from
 * CollectionResults(). A click or Enter on the negative button, or an Escape that nothing else has
 * handled, cancels that task. On Loaded, the DataContext of the hosted content is re-evaluated,
 * and subclasses override CollectionResults to supply the confirmed value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;

namespace SoldeVik.IxdaVan.UI.View
{
    [TemplatePart(Name = PART_DialogTop_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_DialogBody_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_DialogBottom_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_NegativeButton, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_AffirmativeButton, Type = typeof(ButtonBase))]
    public class XtBaseMetroDialog : BaseMetroDialog
    {
        /// <summary>
        /// These strings must match the x:Name values in the control template. GetTemplateChild
        /// returns null for a name the template lacks.
        /// </summary>
        const string PART_AffirmativeButton = "PART_AffirmativeButton";
        const string PART_NegativeButton = "PART_NegativeButton";
        const string PART_DialogTop_ContentPresenter = "PART_DialogTop_ContentPresenter";
        const string PART_DialogBody_ContentPresenter = "PART_DialogBody_ContentPresenter";
        const string PART_DialogBottom_ContentPresenter = "PART_DialogBottom_ContentPresenter";

        /// <summary>
        /// These stay null until OnApplyTemplate runs. DialogLoaded dereferences both presenters
        /// without a check, so it relies on the template having supplied them before Loaded fires.
        /// </summary>
        protected ContentPresenter DialogTop_ContentPresenter;
        protected ContentPresenter DialogBottom_ContentPresenter;
        protected ButtonBase _negativeButton;
        protected ButtonBase _affirmativeButton;

        /// <summary>
        /// The "OK" and "Cancel" metadata defaults are overwritten in both constructors by the
        /// captions from DialogSettings.
        /// </summary>
        public static readonly DependencyProperty AffirmativeButtonTextProperty = DependencyProperty.Register(nameof(AffirmativeButtonText), typeof(string), typeof(XtBaseMetroDialog), new PropertyMetadata("OK"));

        public static readonly DependencyProperty NegativeButtonTextProperty = DependencyProperty.Register(nameof(NegativeButtonText), typeof(string), typeof(XtBaseMetroDialog), new PropertyMetadata("Cancel"));

        public static readonly DependencyProperty NegativeButtonVisibilityProperty = DependencyProperty.Register(nameof(NegativeButtonVisibility), typeof(Visibility), typeof(XtBaseMetroDialog), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty AffirmativeButtonVisibilityProperty = DependencyProperty.Register(nameof(AffirmativeButtonVisibility), typeof(Visibility), typeof(XtBaseMetroDialog), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// One source exists per dialog instance and is never replaced, so whichever of confirm,
        /// cancel or Escape happens first decides the result. Later TrySetResult or TrySetCanceled
        /// calls return false and change nothing.
        /// </summary>
        private TaskCompletionSource<object> _applyTemplateCompletionSource = new TaskCompletionSource<object>();

        public string AffirmativeButtonText
        {
            get { return (string)GetValue(AffirmativeButtonTextProperty); }
            set { SetValue(AffirmativeButtonTextProperty, value); }
        }

        public string NegativeButtonText
        {
            get { return (string)GetValue(NegativeButtonTextProperty); }
            set { SetValue(NegativeButtonTextProperty, value); }
        }

        public Visibility NegativeButtonVisibility
        {
            get { return (Visibility)GetValue(NegativeButtonVisibilityProperty); }
            set { SetValue(NegativeButtonVisibilityProperty, value); }
        }

        public Visibility AffirmativeButtonVisibility
        {
            get { return (Visibility)GetValue(AffirmativeButtonVisibilityProperty); }
            set { SetValue(AffirmativeButtonVisibilityProperty, value); }
        }

        static XtBaseMetroDialog()
        {
            // Points the default style key at this type, so the theme style keyed by
            // XtBaseMetroDialog supplies the template containing the PART_ elements.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XtBaseMetroDialog), new FrameworkPropertyMetadata(typeof(XtBaseMetroDialog)));
        }

        protected XtBaseMetroDialog()
            : base()
        {
            // Copies the button captions from the dialog settings, replacing the dependency
            // property defaults.
            AffirmativeButtonText = DialogSettings.AffirmativeButtonText;
            NegativeButtonText = DialogSettings.NegativeButtonText;
            Loaded += DialogLoaded;
        }

        protected XtBaseMetroDialog(MetroWindow owningWindow, MetroDialogSettings settings)
           : base(owningWindow, settings)
        {
            AffirmativeButtonText = DialogSettings.AffirmativeButtonText;
            NegativeButtonText = DialogSettings.NegativeButtonText;
            Loaded += DialogLoaded;
        }

        /// <summary>
        /// Awaiting this task yields CollectionResults() after a confirm. After a cancel it throws
        /// TaskCanceledException, so callers must catch that exception to tell cancel from confirm.
        /// </summary>
        public Task<object> ApplyTemplateTask
        {
            get
            {
                return _applyTemplateCompletionSource.Task;
            }
        }

        private void DialogLoaded(object sender, RoutedEventArgs e)
        {
            // In the designer the template parts and content may not be set up, so the refresh is
            // skipped.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                //raise datacontextchanged on content when dialog is loaded
                if (DialogTop_ContentPresenter.Content != null)
                    ((FrameworkElement)DialogTop_ContentPresenter.Content).InvalidateProperty(FrameworkElement.DataContextProperty);

                // Each piece of content is cast to FrameworkElement, so any non-null content that
                // is not a FrameworkElement throws InvalidCastException here. Invalidating
                // DataContext makes WPF re-evaluate the inherited value once the dialog is in the
                // tree.
                if (this.Content != null)
                    ((FrameworkElement)this.Content).InvalidateProperty(FrameworkElement.DataContextProperty);

                if (DialogBottom_ContentPresenter.Content != null)
                    ((FrameworkElement)DialogBottom_ContentPresenter.Content).InvalidateProperty(FrameworkElement.DataContextProperty);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            //get presenters
            DialogTop_ContentPresenter = GetTemplateChild(PART_DialogTop_ContentPresenter) as ContentPresenter;
            DialogBottom_ContentPresenter = GetTemplateChild(PART_DialogBottom_ContentPresenter) as ContentPresenter;


            //get buttons
            if (this._negativeButton != null)
            {
                this._negativeButton.RemoveHandler(ButtonBase.KeyDownEvent, new KeyEventHandler(this.HandleNegativeButtonKeyDown));
                this._negativeButton.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.HandleNegativeButtonClick));
            }

            this._negativeButton = this.GetTemplateChild(PART_NegativeButton) as ButtonBase;
            if (this._negativeButton != null)
            {
                this._negativeButton.AddHandler(ButtonBase.KeyDownEvent, new KeyEventHandler(this.HandleNegativeButtonKeyDown));
                this._negativeButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.HandleNegativeButtonClick));
            }

            if (this._affirmativeButton != null)
            {
                this._affirmativeButton.RemoveHandler(ButtonBase.KeyDownEvent, new KeyEventHandler(this.HandleAffirmativeButtonKeyDown));
                this._affirmativeButton.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.HandleAffirmativeButtonClick));
            }

            this._affirmativeButton = this.GetTemplateChild(PART_AffirmativeButton) as ButtonBase;
            if (this._affirmativeButton != null)
            {
                this._affirmativeButton.AddHandler(ButtonBase.KeyDownEvent, new KeyEventHandler(this.HandleAffirmativeButtonKeyDown));
                this._affirmativeButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.HandleAffirmativeButtonClick));
            }

            // The focus move is queued on the dispatcher because the template's visual tree is not
            // ready for focus while OnApplyTemplate is still running.
            Dispatcher.BeginInvoke((Action<ContentControl>)(ctrl =>
            {
                // First moves keyboard focus to the first tab stop inside the dialog.
                var result = ctrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                var obj = ctrl.Content as DependencyObject; // the dialog's content as a DependencyObject
                if (obj != null)
                {
                    // Then, if the content has a focusable child, focus goes to the first one
                    // found, overriding the tab-order choice.
                    var uiElement = TreeHelper.FindChildren<UIElement>(obj, false).FirstOrDefault(e => e.Focusable); //Find the first focusable child of the dialog's content.
                    if (uiElement != null)
                    {
                        uiElement.Focus();
                    }
                }
            }), this);
        }

        /// <summary>
        /// Marking the click handled stops it bubbling further up the tree.
        /// </summary>
        void HandleAffirmativeButtonClick(object sender, RoutedEventArgs e)
        {
            _applyTemplateCompletionSource.TrySetResult(CollectionResults());
            e.Handled = true;
        }

        /// <summary>
        /// Only Enter confirms while this button has focus. Other keys are left unhandled and keep
        /// routing.
        /// </summary>
        void HandleAffirmativeButtonKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    _applyTemplateCompletionSource.TrySetResult(CollectionResults());
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Cancels the task without collecting any results.
        /// </summary>
        void HandleNegativeButtonClick(object sender, RoutedEventArgs e)
        {
            _applyTemplateCompletionSource.TrySetCanceled();
            e.Handled = true;
        }

        /// <summary>
        /// Enter on the focused negative button cancels, matching its click.
        /// </summary>
        void HandleNegativeButtonKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    _applyTemplateCompletionSource.TrySetCanceled();
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnShown()
        {
            base.OnShown();
        }

        /// <summary>
        /// The base handler runs first. Escape cancels only if neither it nor an earlier handler
        /// marked the event handled. This path does not set Handled itself.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.Key == Key.Escape)
            {
                _applyTemplateCompletionSource.TrySetCanceled();
            }
        }

        /// <summary>
        /// Called at the moment of confirmation, so an override should read the dialog's current
        /// input. The base version makes a confirmed task yield null.
        /// </summary>
        protected virtual object CollectionResults()
        {
            return null;
        }
    }
}
