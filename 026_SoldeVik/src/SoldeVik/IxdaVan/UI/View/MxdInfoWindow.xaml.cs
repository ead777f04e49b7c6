/*
 * Code-behind for a metro-styled window that edits the view model held in its DataContext and
 * records usage statistics under the name of the XtMxdInfoTool singleton. Every close request
 * passes through OnClosing. That method can veto the close: it dismisses a visible metro dialog,
 * refuses while the view model is busy, and asks Yes/No/Cancel when properties have changed. Paths
 * that have already decided to close call CloseWindow(true), which sets _forceClosing so the next
 * OnClosing pass skips all checks. The Token property exposes the current dialog cancellation
 * source through ICancellationHolder, and the prompt and error paths put a fresh source there
 * before showing a dialog.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;


namespace SoldeVik.IxdaVan.UI.View
{
	public partial class MxdInfoWindow : MetroWindow, ICancellationHolder
	{
		/// <summary>
		/// Set only by CloseWindow; while true, OnClosing lets the close through without any
		/// prompt.
		/// </summary>
		private bool _forceClosing;
		private CancellationTokenSource _dialogCancellationTokenSource;
		private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

		public MxdInfoWindow()
		{
			// WPF uses en-US for binding formatting unless Language is set, so this makes numbers
			// and dates in the window follow the user's culture.
			Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
			InitializeComponent();
			Loaded += OnLoaded;
			_closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.DialogClosedByUser);
		}

		private MxdInfoViewModel MxdInfoViewModel
		{
			get { return (MxdInfoViewModel)DataContext; }
		}

		public CancellationTokenSource Token
		{
			get { return _dialogCancellationTokenSource; }
			set { _dialogCancellationTokenSource = value; }
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			EventHandler eventHandler = null;

			// The handler removes itself on the first ContentRendered, so open-time tracking stops
			// once; the work is queued at ContextIdle so it runs after pending higher-priority
			// dispatcher work.
			eventHandler = async (o, args) =>
			{
				ContentRendered -= eventHandler;
				await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
				{
					StatisticsRegistry.StopTracking(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.OpenTime);
				}));
			};
			ContentRendered += eventHandler;

			// Counts one open per Loaded event.
			StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.Open, 1);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// OnClosed is raised only for a close that no handler cancelled, so this runs once,
			// after a forced or an unprompted close.
			if (MxdInfoViewModel != null)
				MxdInfoViewModel.OpenMxdFile();
		}

        protected override async void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			// Closes that the base class cancelled or that CloseWindow(true) forced skip every
			// check below.
			if (!e.Cancel && !_forceClosing)
			{
				var currentDialog = await this.GetCurrentDialogAsync<BaseMetroDialog>();
				// A visible metro dialog is cancelled through its token and the window stays open;
				// the user has to close again.
				if (currentDialog != null && currentDialog.IsVisible)
				{
					if (_dialogCancellationTokenSource != null)
						_dialogCancellationTokenSource.Cancel();
					e.Cancel = true;
					return;
				}

				var mxdInfoViewModel = MxdInfoViewModel;
				if (mxdInfoViewModel != null)
				{
					// This runs before the progress and change checks, so a close attempt that is
					// refused below still records the path.
					mxdInfoViewModel.AddToHistory(mxdInfoViewModel.MxdFilePath);

					if (mxdInfoViewModel.IsDoProgress)
					{
						e.Cancel = true;
						return;
					}


                    if (mxdInfoViewModel.IsMxdInfoPropertiesChanged)
					{			


						// A fresh source for this prompt lets a later close attempt, or a holder
						// of Token, dismiss it.
						_dialogCancellationTokenSource = new CancellationTokenSource();

						// The close is vetoed now; Yes and No reapply it later through
						// CloseWindow(true).
						e.Cancel = true;

                        MetroDialogSettings mySettings = new MetroDialogSettings()
                        {
                            ColorScheme = MetroDialogColorScheme.Accented,
                            AffirmativeButtonText = Core.Properties.Resources.Yes,
                            NegativeButtonText = Core.Properties.Resources.No,
                            FirstAuxiliaryButtonText = Core.Properties.Resources.Cancel,
                            DefaultButtonFocus = MessageDialogResult.Affirmative,
                            CancellationToken = _dialogCancellationTokenSource.Token,

                        };
                       

						// Yes saves and closes, No discards and closes, and the auxiliary Cancel
						// result matches neither branch below, so the window stays open.
						var messageResult = await this.ShowMessageAsync(mxdInfoViewModel.Title, UI.Properties.Resources.XtMxdInfo_SaveConfirmation, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary,mySettings );
						if (messageResult == MessageDialogResult.Affirmative)
						{
							try
							{
								if (mxdInfoViewModel != null)
								{
									await mxdInfoViewModel.Save();
								}
								// Forced, so the OnClosing pass that this triggers does not prompt
								// a second time.
								this.CloseWindow(true);
							}
							catch (Exception exception)
							{
								// If saving fails, the window stays open and the error is shown
								// with the same cancellation source as the prompt.
								MetroDialogSettings settings = new MetroDialogSettings()
								{
									ColorScheme = MetroDialogColorScheme.Accented,
									CancellationToken = _dialogCancellationTokenSource.Token
								};

								await this.ShowMessageAsync(mxdInfoViewModel.Title, exception.Message, MessageDialogStyle.Affirmative, settings);
							}
							return;
						}

						if (messageResult == MessageDialogResult.Negative)
						{
							// A Negative result whose token was cancelled counts as an interrupted
							// prompt rather than the user choosing No.
							if (_dialogCancellationTokenSource.IsCancellationRequested)
							{
								e.Cancel = true;

								if (mxdInfoViewModel != null)
									mxdInfoViewModel.IsOpenInArcMapCommandBeingExecuted = false;
							}
							else
							{
								// The user chose No: the run is recorded as cancelled and the
								// window closes without saving.
								StatisticsRegistry.SetValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.RunResult, RunResultType.Cancel);

								this.CloseWindow(true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// SystemCommands.CloseWindow raises OnClosing, so the flag must be set before that call
		/// for the pass to see it.
		/// </summary>
		private void CloseWindow(bool force = false)
		{
			_forceClosing = force;
			SystemCommands.CloseWindow(this);
		}

		/// <summary>
		/// Writes the closed-by-user statistics, then closes unforced so that every OnClosing check
		/// still applies.
		/// </summary>
		private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Handled)
				return;

			_closedByUserStatisticsHelper.WriteStatistics();

			CloseWindow(false);
		}

		private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Marking the event handled stops the command from routing further.
			e.CanExecute = true;
			e.Handled = true;
		}

		private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			HelpService.Instance.ShowHelpTopicById(null, ErrorCodeMap2.GetErrorCode(XtSingleton<XtMxdInfoTool>.Instance.Name));

			StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.HelpGeneral, 1);
		}

		private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			  e.CanExecute = true;
		}


		/// <summary>
		/// After a successful save, the forced close skips the change prompt. If saving fails, the
		/// window stays open and the error dialog gets a fresh cancellation source, so a close
		/// attempt can dismiss it.
		/// </summary>
		private async void OkButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
			    var mxdInfoViewModel = MxdInfoViewModel;
				if (mxdInfoViewModel != null)
				{
					await mxdInfoViewModel.Save();
				}

				_closedByUserStatisticsHelper.ClearStatistics();

				this.CloseWindow(true);


			}
			catch (Exception exception)
			{
				_dialogCancellationTokenSource = new CancellationTokenSource();

				MetroDialogSettings settings = new MetroDialogSettings()
				{
					ColorScheme = MetroDialogColorScheme.Accented,
					CancellationToken = _dialogCancellationTokenSource.Token
				};

					var mxdInfoViewModel = MxdInfoViewModel;
				await this.ShowMessageAsync(mxdInfoViewModel.Title, exception.Message, MessageDialogStyle.Affirmative, settings);
			}
		}


		/// <summary>
		/// Apply runs synchronously and never closes the window; its errors are shown the same way
		/// as those from the OK button.
		/// </summary>
		private async void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
			    var mxdInfoViewModel = MxdInfoViewModel;
				if (mxdInfoViewModel != null)
				{
					mxdInfoViewModel.Apply();
				}
			}

			catch (Exception exception)
			{
				_dialogCancellationTokenSource = new CancellationTokenSource();

				MetroDialogSettings settings = new MetroDialogSettings()
				{
					ColorScheme = MetroDialogColorScheme.Accented,
					CancellationToken = _dialogCancellationTokenSource.Token
				};

					var mxdInfoViewModel = MxdInfoViewModel;
				await this.ShowMessageAsync(mxdInfoViewModel.Title, exception.Message, MessageDialogStyle.Affirmative, settings);				
			}

		}
	}
}
