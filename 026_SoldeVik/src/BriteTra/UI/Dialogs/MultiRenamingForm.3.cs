/*
 * Event handlers for a batch-renaming dialog: running the rename, saving and loading mask settings
 * as XML, refreshing the preview on a timer, and building menu items for mask variables.
 * RunRenaming checks the license first, then asks whether to go on if names are invalid, and
 * records usage statistics. It then renames every dataset behind a progress dialog, shows the
 * results and rebuilds the list from the datasets still left. The handlers share the datasets
 * collection, the datasetList view, the hasUnsavedChanges flag and statistics keyed by
 * StatisticsName.
 */
namespace BriteTra.UI.Dialogs
{
	using IxdaVan;

	using ObriNo.Licensing.Core;

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	using Statistics = SoldeVik.IxdaVan.Statistics;

	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Display;
	using ESRI.ArcGIS.Framework;

	using SoldeVik.Common.UI;
	using SoldeVik.Common.Converters;
	using License = SoldeVik.Common.Licensing.License;

	using SoldeVik.IxdaVan.Core.Enums;
	using SoldeVik.IxdaVan.Logging;

	using BriteTra.Executors;
	using BriteTra.Resources;

	/// <summary>
	/// Summary description for MultiRenamingForm.
	/// </summary>
	internal partial class MultiRenamingForm : CommandDialogBase
	{
		/// <summary>
		/// Runs the rename for all datasets and throws before any work if the license check fails;
		/// the user sees failures and cancellation only as message boxes.
		/// </summary>
		private void RunRenaming(
			object sender,
			EventArgs args)
		{
			#region Proteq

			// For a host-bound license, the stored host ID must exist and equal this machine's
			// code.
			if (License.TimeLimitedLicense.Lic.NeedHostID)
			{
				if (!License.TimeLimitedLicense.Lic.HostID.HasValue ||
					License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new NullReferenceException();
				}
			}

			var verification = License.TimeLimitedLicense.Lic.UsageType;

			switch (verification)
			{
				case LicenseUsageType.None:
					{
						throw new InvalidCastException();
					}
				case LicenseUsageType.Perpetual:
				case LicenseUsageType.Trial:
					{
						// Builds a validity window: dateTo becomes the latest of the protection,
						// creation and activation dates, and currentDate becomes the earliest of
						// the limits that are set. A missing protection date counts as year 1, so
						// it never raises the lower bound.
						var protectionDateFrom =
							License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ??
							new DateTime(1, 1, 1);

						var dateFrom = protectionDateFrom;
						var dateTo = DateTime.MinValue;
						var currentDate = DateTime.MaxValue;

						if (dateTo < dateFrom)
						{
							dateTo = dateFrom;
						}

						if (License.TimeLimitedLicense.Lic.CreationDate != null &&
							(dateTo < License.TimeLimitedLicense.Lic.CreationDate))
						{
							dateTo = License.TimeLimitedLicense.Lic.CreationDate.Value;
						}

						if (License.TimeLimitedLicense.Lic.ActivationDate != null)
						{
							if (dateTo < License.TimeLimitedLicense.Lic.ActivationDate)
							{
								dateTo = License.TimeLimitedLicense.Lic.ActivationDate.Value;
							}

							// For example, activation on day D with a 30-day limit caps the upper
							// bound at D+30, unless an earlier limit already applies.
							if (License.TimeLimitedLicense.Lic.ActivationLimit != null &&
								License.TimeLimitedLicense.Lic.ActivationLimit > 0 &&
								(currentDate >
								 License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)
								License.TimeLimitedLicense.Lic.ActivationLimit)))
							{
								currentDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
									(double)License.TimeLimitedLicense.Lic.ActivationLimit);
							}
						}

						if (License.TimeLimitedLicense.Lic.ExpirationDate != null &&
							License.TimeLimitedLicense.Lic.UseExpirationDate &&
							(currentDate > License.TimeLimitedLicense.Lic.ExpirationDate))
						{
							currentDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
						}

						if (License.TimeLimitedLicense.Lic.DayLimit != null &&
							License.TimeLimitedLicense.Lic.DayLimit > 0 &&
							(currentDate >
							 dateFrom.AddDays((double) License.TimeLimitedLicense.Lic.DayLimit)))
						{
							currentDate = dateFrom.AddDays(
								(double) License.TimeLimitedLicense.Lic.DayLimit);
						}

						TimeSpan e24h = new TimeSpan(24, 0, 0);

						DateTime now = DateTime.Now;

						DateTime currentDateUtc = now.ToUniversalTime();

						// Passes when the lower bound is at most 24 hours ahead of the current UTC
						// time and the current UTC time has not passed the upper bound.
						if (!(dateTo <= currentDateUtc + e24h && currentDateUtc <= currentDate))
						{
							throw new NotSupportedException();
						}

						if (License.TimeLimitedLicense.Lic.UsageType ==
							LicenseUsageType.None)
						{
							throw new InvalidCastException();
						}

						break;
					}
				case LicenseUsageType.Subscription:
					{
						// A subscription fails only when both the regular days and the extra days
						// are used up; a null regular count passes.
						if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
							License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value
								.TotalSeconds <= 0)
						{
							if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
								License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value
									.TotalSeconds <= 0)
							{
								throw new SystemException();
							}
						}

						break;
					}
				default:
					{
						throw new NullReferenceException();
					}
			}

			#endregion

			bool hasErrors = false;
			Stopwatch watch = new Stopwatch();

			try
			{
				Cursor = Cursors.WaitCursor;

				watch.Start();

				// HasErrors is read under the wait cursor; the stopwatch is restarted before the
				// rename, so this timing is not kept.
				hasErrors = datasets.HasErrors;
			}
			finally
			{
				Cursor = Cursors.Default;

				watch.Stop();
			}

			// With invalid names the user must confirm; answering No returns before any statistics
			// are recorded.
			if (hasErrors &&
				(MessageBox.Show(
					this,
					Resource.MultiRenamingForm_IncorrectNames,
					Resource.IxdaVanName,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Error) ==
					DialogResult.No))
			{
				return;
			}

			// Collects every mask component matched by the regex and stores them joined with no
			// separator.
			string[] masks =
				(from Match m in Regex.Matches(
					MaskText,
					AddInConstants.MaskComponentsRegex)
				 where m.Success
				 select m.Value).ToArray();

			if (masks.Any())
			{
				StatisticsRegistry.SetValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.MaskComponents,
					String.Join(String.Empty, masks));
			}

			if (!String.IsNullOrEmpty(SearchOptions.SearchText))
			{
				StatisticsRegistry.SetValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.SearchAndReplace,
					true);
			}

			StatisticsRegistry.SetValue(
				StatisticsName,
				Statistics.StatisticsPropertyType.Case,
				CaseOption);

			// Key presses and clicks do not cancel; only the progress dialog's Cancel button,
			// enabled below, reaches this tracker.
			ITrackCancel trackCancel = new CancelTrackerClass
			{
				CancelOnKeyPress = false,
				CancelOnClick = false
			};

			IProgressDialog2 pdlg = new ProgressDialogCreator
			{
				Animation = esriProgressAnimationTypes.esriProgressSpiral,
				CancelEnabled = true,
				Title = Text,
				TrackCancel = trackCancel,
				HWnd = Handle
			}.ShowDialog();

			var resultInfos = new List<RenamingResultInfo>();

			try
			{
				// The statistic tells a run with exactly one group apart from a run with several
				// groups.
				StatisticsRegistry.IncrementValue(
					StatisticsName,
					datasets.Groups.Count == 1
						? Statistics.StatisticsPropertyType.InputFeatureCountIsOne
						: Statistics.StatisticsPropertyType.InputFeatureCountGreaterOne,
					1);

				try
				{
					watch.Restart();

					resultInfos.AddRange(
						datasets.RenameAll(
							new TrackCancelHelper(trackCancel)));
				}
				finally
				{
					watch.Stop();
				}

				StatisticsRegistry.SetValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.RunResult,
					RunResultType.Success);
			}
			catch (OperationCanceledException)
			{
				StatisticsRegistry.SetValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.RunResult,
					RunResultType.OperationCanceled);

				MessageBox.Show(
					this,
					Resource.MultiRenaming_OperationCanceled,
					Resource.IxdaVanName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);

				return;
			}
			catch (Exception error)
			{
				StatisticsRegistry.SetValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.RunResult,
					RunResultType.OperationFailed);

				MessageBox.Show(
					this,
					String.Format(
						Resource.MultiRenaming_OperationFailed,
						error.Message),
					Resource.IxdaVanName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);

				return;
			}
			finally
			{
				// Runs on every path, including the returns in both catch blocks, so the progress
				// dialog never stays open.
				StatisticsRegistry.ReleaseProperties(
					StatisticsName,
					false,
					new Statistics.StatisticsPropertyType[0]);

				pdlg.HideDialog();
			}

			IReadOnlyList<RenamingResultInfo> targetRenamedDatasets;

			// The results form may return a subset of results in Results; if it returns none,
			// every successful result is used instead.
			using (MultiRenamingResultsForm form = new MultiRenamingResultsForm(resultInfos))
			{
				form.StartPosition = FormStartPosition.CenterParent;
				form.ShowInTaskbar = false;
				form.ShowDialog(this);

				targetRenamedDatasets = form.Results;
			}

			// For example, if the form returns two items, only those two are refreshed in the
			// catalog and counted, even when more succeeded.
			IEnumerable<RenamingResultInfo> successResultInfos =
				targetRenamedDatasets.Count > 0
					? targetRenamedDatasets
					: resultInfos
						.Where(
							r =>
								r.RenamingResult ==
								RenamingResult.Success);

			var renamedDatasets = successResultInfos
				.Select(r => r.RenamingDataset)
				.ToList();

			RefreshCatalog(renamedDatasets);

			StatisticsRegistry.IncrementValue(
				StatisticsName,
				Statistics.StatisticsPropertyType.InputDataCount,
				renamedDatasets.Count);

			var remainingDatasets = new List<RenamingDataset>(datasetList.Items.Count);

			foreach (RenamingDataset dataset in datasets.Groups
				.SelectMany(g => g.Datasets)
				.Where(d => d != null))
			{
				// Detaches the change handler from every old dataset before the collections are
				// cleared, so stale datasets stop calling into this form.
				dataset.Changed -= OnDatasetPropertyChanged;

				// Unchecked datasets were not part of the run and stay in the list.
				if (!dataset.IsChecked)
				{
					remainingDatasets.Add(dataset);
				}
			}

			datasets.ClearAll();
			datasetList.Items.Clear();
			datasetList.Groups.Clear();

			okButton.Enabled = false;
			addDataButton.Enabled = false;

			try
			{
				// The flag is cleared while the list is rebuilt. It is restored to its earlier
				// value only when datasets are added back; otherwise it stays false.
				bool hadUnsavedChanges = hasUnsavedChanges;
				hasUnsavedChanges = false;

				// Failed datasets and those returned by the results form are added back so the
				// user can work on them again.
				remainingDatasets.AddRange(
					resultInfos
						.Where(r => r.RenamingResult == RenamingResult.Error)
						.Select(r => r.RenamingDataset));

				remainingDatasets.AddRange(
					targetRenamedDatasets.Select(x => x.RenamingDataset));

				if (remainingDatasets.Count > 0)
				{
					AddDatasets(remainingDatasets);

					hasUnsavedChanges = hadUnsavedChanges;
				}
			}
			catch (ApplicationException error)
			{
				Logger.Error(error.InnerException ?? error);

				MessageBox.Show(
					this,
					error.Message,
					Resource.IxdaVanName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			catch (Exception error)
			{
				Logger.Error(error);
			}
		}
		/// <summary>
		/// Counts the save attempt before the file dialog, so a cancelled dialog is still counted.
		/// </summary>
		private void SaveMaskClick(
			object sender,
			EventArgs args)
		{
			StatisticsRegistry.IncrementValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.MaskSaving,
					1);

			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Snapshots the mask text, counter, search and case settings that LoadMaskClick
				// later applies again.
				var maskSettings = new MaskSettings
				{
					Mask = MaskText,
					Counter = CounterOptions,
					Searcher = SearchOptions,
					Case = CaseOption
				};

				try
				{
					MaskSettingsXml.Save(
						saveFileDialog.FileName,
						maskSettings);
				}
				catch (Exception e)
				{
					Logger.Error(e);

					MessageBox.Show(
						this,
						Resource.MultiRenamingForm_SaveMaskError,
						Resource.IxdaVanName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// A null result and a thrown exception both show the same read error; the current settings
		/// change only after a load succeeds.
		/// </summary>
		private void LoadMaskClick(
			object sender,
			EventArgs args)
		{
			StatisticsRegistry.IncrementValue(
					StatisticsName,
					Statistics.StatisticsPropertyType.MaskOpening,
					1);

			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					var maskSettings = MaskSettingsXml.Load(openFileDialog.FileName);

					if (maskSettings == null)
					{
						MessageBox.Show(
							this,
							Resource.MultiRenamingForm_ReadMaskError,
							Resource.IxdaVanName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
					else
					{
						MaskText = maskSettings.Mask;
						CounterOptions = maskSettings.Counter;
						SearchOptions = maskSettings.Searcher;
						CaseOption = maskSettings.Case;
					}
				}
				catch (Exception e)
				{
					Logger.Error(e);

					MessageBox.Show(
						this,
						Resource.MultiRenamingForm_ReadMaskError,
						Resource.IxdaVanName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// Acts as a one-shot timer: it stops itself and sets a 500 ms interval for its next start,
		/// then applies the renaming preview under the wait cursor.
		/// </summary>
		private void OnRefreshTick(
			object sender,
			EventArgs args)
		{
			refreshTimer.Enabled = false;
			refreshTimer.Interval = 500;

			try
			{
				Cursor = Cursors.WaitCursor;

				ApplyRenaming();
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Adds one child item per component, named with the variable's text and a running index,
		/// for example index 0 gives the variable name followed by 0. The Tag holds the variable's
		/// format filled with the component.
		/// </summary>
		private void AddVariableMenuItems(
			ToolStripMenuItem menuItem,
			MaskFormatter.MaskVariable variable,
			IEnumerable<string> components)
		{
			int index = 0;
			string format = MaskFormatter.FormatVariable(variable);
			string prefix = variable.ToString();

			// ToList takes a snapshot, so the sequence is enumerated only once.
			foreach (string comp in components.ToList())
			{
				var maskVarMenuItem =
					new ToolStripMenuItem();

				maskVarMenuItem.Name = String.Format("{0}{1}", prefix, index);

				maskVarMenuItem.Text = String.Format(comp);

				maskVarMenuItem.Tag = String.Format(format, comp);

				maskVarMenuItem.Click += OnDropDownItemClicked;

				menuItem.DropDownItems.Add(maskVarMenuItem);

				index++;
			}
		}
	}
}
