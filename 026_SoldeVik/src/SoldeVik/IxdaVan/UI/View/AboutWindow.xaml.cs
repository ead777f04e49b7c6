/*
 * About dialog that records usage statistics and handles its own commands: it counts each open
 * and, once content has first rendered, stops timing the open, counts site visits, routes Close
 * and Help commands, and refreshes license details on a key chord. Styling is applied from the
 * static ColorScheme during initialization, before the window loads.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Windows.Threading;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class AboutWindow : MetroWindow
	{
		internal static readonly ColorSchemeType ColorScheme = ColorSchemeType.Dark;


		public AboutWindow()
		{
			// Set before InitializeComponent so bindings and formatting parsed from XAML use the
			// current culture.
			base.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
			InitializeComponent();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			EventHandler contentRenderedEventHandler = null;
			// The handler removes itself first, so the timing stop runs only on the first render.
			contentRenderedEventHandler = async delegate(object renderedSender, EventArgs renderedArgs)
			{
				((Window)renderedSender).ContentRendered -= contentRenderedEventHandler;
				// ContextIdle defers the stop until pending render and layout work has drained.
				await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)delegate
				{
					StatisticsRegistry.StopTracking(StringLookup.Decrypt("", 63067), StatisticsPropertyType.OpenTime);
				});
			};
			ContentRendered += contentRenderedEventHandler;
			StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 63067), StatisticsPropertyType.Open, 1);
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			XtUIManager.ApplySpecificStyle(this, ColorScheme);
		}

		protected override async void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// An already cancelled close is left as it is.
			if (!e.Cancel)
			{
				BaseMetroDialog currentDialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);
				if (currentDialog != null && currentDialog.IsVisible)
				{
					e.Cancel = true;
				}
			}
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 63067), StatisticsPropertyType.GoToSite, 1);
			// Marking the event handled suppresses the hyperlink's own navigation; the helper
			// opens the link instead.
			e.Handled = true;
			OnlineResourceHelper.GoTo(HelpLinks.OnlineResource);
		}

		private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Skips closing when an earlier handler has already handled the command.
			if (!e.Handled)
			{
				Close();
			}
		}

		private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			// Handled stops the CanExecute query from routing further up the tree.
			e.Handled = true;
		}

		private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			HelpService.Instance.ShowHelpTopicById(null, 10024);
		}

		protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			// Only the left Shift key counts; right Shift with F5 falls through to the base
			// handler.
			if (e.Key == Key.F5 && Keyboard.IsKeyDown(Key.LeftShift))
			{
				SoldeVik.Common.Licensing.License.TimeLimitedLicense.Reset();
				((AboutViewModel)base.DataContext).PopulateLicenseInfo();
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}
	}
}
