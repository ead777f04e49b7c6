/*
 * A user control that shows a spatial reference held by its XtSpatialReferenceControlVM data
 * context and opens dialogs to edit or view it. It also enables the clear-text button inside the
 * name text box's template. If that button cannot be found yet, it retries each time the text box
 * becomes visible, and it unhooks its handlers on unload. The select button opens an editable
 * dialog and writes the result back to the view model. The info button opens the same dialog for
 * viewing only.
 */
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.UI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Interaction logic for XtSpatialReferenceControl.xaml
	/// </summary>
	public partial class XtSpatialReferenceControl : UserControl
	{
		/// <summary>
		/// This flag is set once the clear button has been found and enabled, so later Loaded or
		/// visibility events skip the search.
		/// </summary>
		private bool _textBoxClearTextButtonEnabled;

        public static readonly DependencyProperty ApplySoldevikThemeProperty = DependencyProperty.Register("ApplySoldevikTheme", typeof(bool), typeof(XtSpatialReferenceControl), new PropertyMetadata(false, (d, e) =>
        {
            // Only a change to true applies the style, and setting the property back to false does
            // not undo it.
            if ((bool)e.NewValue) { XtUIManager.ApplyStyle(d as FrameworkElement); }
        }));

        public bool ApplySoldevikTheme
        {
            get { return (bool)GetValue(ApplySoldevikThemeProperty); }
            set { SetValue(ApplySoldevikThemeProperty, value); }
        }

		private void XtSpatialReferenceControl_Loaded(object sender, RoutedEventArgs e)
		{
			EnableTextBoxClearTextButton();
		}

		private void XtSpatialReferenceControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// After unload, this instance no longer runs the clear-button setup on a later Loaded
			// event.
			SpatialReferenceNameTextBox.IsVisibleChanged -= SpatialReferenceNameTextBox_IsVisibleChanged;
			Loaded -= XtSpatialReferenceControl_Loaded;
			Unloaded -= XtSpatialReferenceControl_Unloaded;
		}

		private void SpatialReferenceNameTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!Convert.ToBoolean(e.NewValue)) return;

			// ContextIdle priority lets layout and template application finish before the search
			// for the clear button runs.
			Dispatcher.InvokeAsync(EnableTextBoxClearTextButton, DispatcherPriority.ContextIdle);
		}

		private void EnableTextBoxClearTextButton()
		{
			if (_textBoxClearTextButtonEnabled) return;

			try
			{
				// The lookup finds the template part by name and returns null when the template is
				// not built yet.
				var textBoxClearTextButton = MahApps.Metro.Controls.TreeHelper.FindChild<Button>(SpatialReferenceNameTextBox, "PART_ClearTextButton");

				if (textBoxClearTextButton != null)
					textBoxClearTextButton.IsEnabled = _textBoxClearTextButtonEnabled = true;

				else
				{
					// Removing the handler before adding it keeps a single subscription across
					// repeated failed attempts.
					SpatialReferenceNameTextBox.IsVisibleChanged -= SpatialReferenceNameTextBox_IsVisibleChanged;
					SpatialReferenceNameTextBox.IsVisibleChanged += SpatialReferenceNameTextBox_IsVisibleChanged;
				}
			}
			catch { }
		}

		private void SelectSpatialReferenceButton_Click(object sender, RoutedEventArgs e)
		{
			var control = (XtSpatialReferenceControlVM)DataContext;

			var enabled = control.Enabled;

			var spatialReference = control.SpatialReference;

			var parentWindow = Window.GetWindow(this);

			// Without a parent Window, the handle comes from the visual's presentation source and
			// still serves as the owner of the native dialog.
			var handle = parentWindow != null ? new WindowInteropHelper(parentWindow).Handle : ((HwndSource)PresentationSource.FromVisual(this)).Handle;

			var spatialReferenceDialogProvider = new XtSpatialReferenceDialogProvider(control.Map)
			{
				HasXY = true,
				HasM = true,
				HasZ = true
			};

			// When the view model is disabled, all four !enabled flags are true, the same set the
			// info button passes for viewing only. The view model changes only when the dialog
			// returns true.
			if (spatialReferenceDialogProvider.ShowEditDialog(handle, spatialReference, !enabled, !enabled, !enabled, !enabled))
			{
				control.SpatialReference = spatialReferenceDialogProvider.ResultSpatialReference;

				// The update records that the change came from the catalog dialog.
				control.UpdateChangedBy(Tools.Statistics.SpatialReferenceChangedByType.Catalog);
			}

			e.Handled = true;
		}

		private void SpatialReferenceInfoButton_Click(object sender, RoutedEventArgs e)
		{
			var control = (XtSpatialReferenceControlVM)DataContext;

			var spatialReference = control.SpatialReference;

			var parentWindow = Window.GetWindow(this);

			var handle = parentWindow != null ? new WindowInteropHelper(parentWindow).Handle : ((HwndSource)PresentationSource.FromVisual(this)).Handle;

			// All four flags are true and the dialog's result is ignored, so this path only
			// displays the reference.
			new XtSpatialReferenceDialogProvider(control.Map)
			{
				HasXY = true,
				HasM = true,
				HasZ = true
			}.ShowEditDialog(handle, spatialReference, true, true, true, true);

			e.Handled = true;
		}
	}
}
