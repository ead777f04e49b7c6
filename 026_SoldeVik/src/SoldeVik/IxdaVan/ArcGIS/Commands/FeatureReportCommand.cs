/*
 * Implements an ArcMap map tool: the user clicks or drags a rectangle on the map, and the tool
 * identifies the features inside it and sends them to a feature report window driven by a template
 * file. Mouse down records the start corner. Each mouse move draws the previous outline again at
 * the old corner and then draws the new one. Mouse up draws the last outline once more and runs
 * the report. The mouse handlers check the license and clear the current tool when the check
 * fails. The view model and window are static, so every instance shares one report window, which
 * is created on first use and created again after it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Win32;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.ArcGIS.Localization;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.FeatureReport;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.UI.View.FeatureReport;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.FeatureReport;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using License = SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
	public class FeatureReportCommand : SoldeVikPaidCommand, ESRI.ArcGIS.SystemUI.ITool
	{
		#region Fields

		private const string CommandName = "FeatureReportCommand";

		/// <summary>
		/// Cursor handle loaded in OnCreate and handed to ArcMap through the Cursor property.
		/// </summary>
		private int cursorHandle;
		/// <summary>
		/// Set by a left-button press and cleared only after a report runs on release; move and
		/// release ignore input while it is false.
		/// </summary>
		private bool isDragging;
		/// <summary>
		/// True from the press until the first move, because before that move no outline has been
		/// drawn that would need redrawing.
		/// </summary>
		private bool isFirstMove;
		/// <summary>
		/// Corner of the most recently drawn outline, so the next move or the release can draw that
		/// same outline again.
		/// </summary>
		private int lastX;
		private int lastY;
		/// <summary>
		/// Press point, used as the fixed corner of every outline and of the identify rectangle.
		/// </summary>
		private int startX;
		private int startY;

		/// <summary>
		/// Shared by all instances and created once, so its event handlers stay bound to whichever
		/// instance created it.
		/// </summary>
		private static FeatureReportViewModel viewModel;
		private static FeatureReportWindow reportWindow;
		/// <summary>
		/// Starts true so the first report creates a window; OnReportWindowClosed sets it back to
		/// true.
		/// </summary>
		private static bool isWindowClosed = true;

		#endregion

		#region Constructors

		public FeatureReportCommand()
		{
			_name = "FeatureReport";
			VideoId = "FeatureReport";
		}

		#endregion

		#region SoldeVikCommand

		public override string StatisticsName
		{
			get { return FeatureReportPaletteCmd.GetStatisticsName(GetGUID()); }
		}

		public override bool Enabled
		{
			get
			{
				IMxDocument document = Document as IMxDocument;
				// Requires both a focus map and a non-empty template path from GetFilePath.
				return (document?.FocusMap != null) && !string.IsNullOrEmpty(GetFilePath());
			}
		}

		public override bool Checked
		{
			get
			{
				IApplication application = Application;
				ICommand command = (application?.CurrentTool as ICommandItem)?.Command;
				// Compares exact runtime types, so a derived command shows as checked only while
				// its own type is the current tool.
				return (command != null) && (command.GetType() == GetType());
			}
		}

		protected override void OnCreate()
		{
			cursorHandle = DisplayHelpers.LoadModuleHandle(ArcCmdRes.FeatureReportToolCursor);
		}

		protected override void DoExecute()
		{
			// A license bound to a host fails when no host ID is stored or when it differs from
			// this machine's code.
			if (License.TimeLimitedLicense.Lic.NeedHostID
				&& ((License.TimeLimitedLicense.Lic.HostID == null)
					|| (License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)))
			{
				throw new MemberAccessIssue();
			}

			DateTime creationDateLower;
			switch (License.TimeLimitedLicense.Lic.UsageType)
			{
				case LicenseUsageType.Trial:
				case LicenseUsageType.Perpetual:
					// The protection date, or year 1 when it is absent, is both a lower bound on
					// the current time and the start from which DayLimit counts.
					var committedTimeUpper = (License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate == null)
						? new DateTime(1, 1, 1)
						: License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value;
					creationDateLower = committedTimeUpper;
					// The allowed window starts at the latest of the protection, creation and
					// activation dates and ends at the earliest of activation plus ActivationLimit
					// days, the expiration date when UseExpirationDate is set, and protection plus
					// DayLimit days; limits of zero or less add no end bound.
					DateTime myTimeLower = DateTime.MinValue;
					DateTime latestLatest = DateTime.MaxValue;
					if (myTimeLower < creationDateLower)
					{
						myTimeLower = creationDateLower;
					}
					if (License.TimeLimitedLicense.Lic.CreationDate != null)
					{
						if (myTimeLower < License.TimeLimitedLicense.Lic.CreationDate.Value)
						{
							myTimeLower = License.TimeLimitedLicense.Lic.CreationDate.Value;
						}
					}
					if (License.TimeLimitedLicense.Lic.ActivationDate != null)
					{
						if (myTimeLower < License.TimeLimitedLicense.Lic.ActivationDate.Value)
						{
							myTimeLower = License.TimeLimitedLicense.Lic.ActivationDate.Value;
						}
						if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
						{
							if ((License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
								&& (latestLatest > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value)))
							{
								latestLatest = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
							}
						}
					}
					if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
					{
						if (License.TimeLimitedLicense.Lic.UseExpirationDate)
						{
							if (latestLatest > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
							{
								latestLatest = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
							}
						}
					}
					if (License.TimeLimitedLicense.Lic.DayLimit != null)
					{
						if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
						{
							if (latestLatest > committedTimeUpper.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
							{
								latestLatest = committedTimeUpper.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
							}
						}
					}
					// The current time may be up to one day before the lower bound and still pass,
					// but any time past the upper bound fails.
					var epsilon = TimeSpan.FromDays(1);
					DateTime myTimeUpper = DateTime.Now.ToUniversalTime();
					if ((myTimeLower > myTimeUpper + epsilon) || (myTimeUpper > latestLatest))
					{
						throw new UnsupportedFeatureFault();
					}
					
					if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Perpetual)
					{
						throw new NotSupportedException();
					}
					break;

				case LicenseUsageType.Subscription:
					// A subscription fails only when the regular days left are known and used up
					// and the extra days are also absent or used up; unknown regular days always
					// pass.
					if ((License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
						&& (License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0))
					{
						if ((License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
							|| (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))
						{
							throw new MemberAccessRefusal();
						}
					}
					break;

				case LicenseUsageType.None:
					// A usage type of None, and any unlisted value, also stop execution with an
					// exception.
					throw new UnsupportedCallFault();

				default:
					throw new InvalidCastException();
			}
		}

		protected virtual string GetFilePath()
		{
			// The template path is looked up from the report palette by GetGUID, which returns
			// null in this class.
			return FeatureReportPaletteCmd.GetFilePath(GetGUID());
		}

		protected virtual string GetGUID()
		{
			return null;
		}

		#endregion

		#region ITool

		[DispId(1610678272)]
		[ComAliasName("esriSystem.OLE_HANDLE")]
		public int Cursor
		{
			get { return cursorHandle; }
		}

		public bool Deactivate()
		{
			return true;
		}

		public bool OnContextMenu(int x, int y)
		{
			return false;
		}

		public void OnDblClick()
		{
			return;
		}

		public void OnKeyDown(int keyCode, int shift)
		{
			return;
		}

		public void OnKeyUp(int keyCode, int shift)
		{
			return;
		}

		public void OnMouseDown(int button, int shift, int x, int y)
		{
			if (!this.CheckLicense())
			{
				return;
			}
			// Only button 1 (the left button) starts a drag; a plain click still records the start
			// point, which the report later uses as both corners.
			if (button != 1)
			{
				return;
			}
			startX = x;
			startY = y;
			isDragging = true;
			isFirstMove = true;
		}

		public void OnMouseMove(int button, int shift, int x, int y)
		{
			if (!this.CheckLicense())
			{
				return;
			}
			if (button != 1)
			{
				return;
			}
			if (!isDragging)
			{
				return;
			}

			// The outline is drawn on the active view's display, which may differ from the focus
			// map display that RunReport uses for coordinates.
			IScreenDisplay screenDisplay = this.ActiveScreenDisplay;
			if (!isFirstMove)
			{
				DisplayHelpers.DrawEnvelopeOutline(screenDisplay, startX, startY, lastX, lastY);
			}
			DisplayHelpers.DrawEnvelopeOutline(screenDisplay, startX, startY, x, y);

			lastX = x;
			lastY = y;
			isFirstMove = false;
		}

		public virtual void OnMouseUp(int button, int shift, int x, int y)
		{
			IScreenDisplay screenDisplay = this.ActiveScreenDisplay;
			// This outline redraw runs before the license and button checks, so it happens on
			// every release that follows a move.
			if (!isFirstMove)
			{
				DisplayHelpers.DrawEnvelopeOutline(screenDisplay, startX, startY, lastX, lastY);
			}
			string filePath = this.GetFilePath();

			if (!this.CheckLicense())
			{
				return;
			}
			if (button != 1)
			{
				return;
			}
			if (!isDragging)
			{
				return;
			}

			// A shift value of exactly 1 makes the selection inclusive, and CreateReport receives
			// the negated flag.
			this.RunReport(filePath, this.MxDocument, this.FocusMapScreenDisplay, shift == 1, startX, startY, x, y);
			// RunReport is async void and returns at its first await, so the flag is cleared
			// before the highlight step finishes.
			isDragging = false;
		}

		private IMxDocument MxDocument
		{
			get
			{
				var document = Document as IMxDocument;
				if (document == null)
				{
					throw new InvalidOperationException("Current document is not an IMxDocument");
				}
				return document;
			}
		}

		private IScreenDisplay FocusMapScreenDisplay
		{
			get
			{
				var activeView = this.MxDocument.FocusMap as IActiveView;
				if (activeView == null)
				{
					return null;
				}
				return activeView.ScreenDisplay;
			}
		}

		private IScreenDisplay ActiveScreenDisplay
		{
			get
			{
				var activeView = this.MxDocument.ActiveView;
				if (activeView == null)
				{
					return null;
				}
				return activeView.ScreenDisplay;
			}
		}

		/// <summary>
		/// Exceptions in the identify and report steps are logged rather than thrown; the finally
		/// block highlights whatever was identified.
		/// </summary>
		private async void RunReport(string filePath, IMxDocument document, IScreenDisplay screenDisplay, bool inclusive, int x1, int y1, int x2, int y2)
		{
			IMap map = document?.FocusMap;
			if (map == null)
			{
				return;
			}
			
			List<IXtIdentifyObject> identifyObjectList = null;
			try
			{
				// The template XML's AllLayers flag picks IdentifyType.AllLayers, otherwise All;
				// an unreadable or invalid file ends in the catch block.
				var type = (XmlSerializationExtensions.FromXml<ReportMetaInfo>(System.IO.File.ReadAllText(filePath)).AllLayers) ? IdentifyType.AllLayers : IdentifyType.All;
				IXtLayer[] layers = XtSingleton<FeatureReportTool>.Instance.GetLayers(type, null);
				if ((layers == null) || (layers.Length == 0))
				{
					MessageBox.Show(FeatureReportResources.Warning_NoLayers, _caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				tagRECT recTmp = DisplayHelpers.MakeScreenRect(x1, y1, x2, y2);
				// A click gives a zero-size rectangle, so each edge moves outward by the search
				// tolerance; a tolerance of 3 pixels makes it 6 pixels wide and 6 high.
				if (x1 == x2 && y1 == y2)
				{
					int tolerance = document.SearchTolerancePixels;
					recTmp.top -= tolerance;
					recTmp.left -= tolerance;
					recTmp.right += tolerance;
					recTmp.bottom += tolerance;
				}

				EnvelopeClass envelope = new EnvelopeClass();
				screenDisplay.DisplayTransformation.TransformRect(envelope, ref recTmp, 5);

				string errorMessage;
				identifyObjectList = XtIdentifyProTool.Identify(map, layers, envelope, false, false, out errorMessage).ToList();
				// Only feature results go to the report, while the full list, including
				// non-feature results, is kept for highlighting.
				XtFeatureIdentifyObject[] identifyObjects = identifyObjectList.OfType<XtFeatureIdentifyObject>().ToArray();

				if (identifyObjects.Length == 0)
				{
					MessageBox.Show(FeatureReportResources.Warning_NoFeatures, _caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				// Handlers are attached only when the shared view model is first built, so they
				// are never subscribed twice.
				if (viewModel == null)
				{
					viewModel = new FeatureReportViewModel();
					viewModel.StatisticsName = "FeatureReport";
					viewModel.RequestSaveFileDialog += this.ShowSaveFileDialog;
					viewModel.SettingsVM.RequestSpatialReference += this.SelectSpatialReference;
					viewModel.ErrorOccured += this.OnErrorOccured;
				}
				// An open window is reused, and the new report goes into the same view model.
				if (isWindowClosed)
				{
					reportWindow = new FeatureReportWindow();
					reportWindow.DataContext = viewModel;
					isWindowClosed = false;
					reportWindow.Closed += this.OnReportWindowClosed;
					
					GuiSettingsManager.Show("FeatureReport", reportWindow, Owner.Handle);
				}
				viewModel.CreateReport(this._caption, filePath, identifyObjects, !inclusive);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "XtFindAndReplaceCommand.Exception");
			}
			finally
			{
				// Highlighting runs even when the report was skipped for lack of features,
				// provided identify returned any objects; it waits 200 ms before passing the
				// geometries to the hook actions.
				if ((identifyObjectList != null) && (identifyObjectList.Count > 0))
				{
					IGeometry[] geometries = identifyObjectList.Select(x => ((ISpatialObject)x).Geometry).ToArray();
					await Task.Delay(200);
					ViewHelpers.RunHookActions(Application, geometries);
				}
			}
		}

		private string ShowSaveFileDialog(string filter, string fileName)
		{
			// Returns an empty string when the user cancels, otherwise the chosen path; the dialog
			// is owned by the report window.
			string saveFileName = string.Empty;
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				FileName = fileName,
				OverwritePrompt = true,
				AddExtension = true,
				Filter = filter,
				RestoreDirectory = true,
			};

			if (saveFileDialog.ShowDialog(reportWindow) == true)
			{
				saveFileName = saveFileDialog.FileName;
			}
			return saveFileName;
		}

		private void OnErrorOccured(object sender, ErrorEventArgs e)
		{
			string message = e.Message;
			Exception exception = e.Exception;
			// The error text is shown to the user with a stop icon.
			MessageBox.Show(message, _caption, MessageBoxButton.OK, MessageBoxImage.Hand);
		}

		private IXtSpatialReference SelectSpatialReference(SpatialReferenceEventArgs e)
		{
			// Stays null when the dialog is cancelled or throws; the dialog offers projected
			// references with XY only and starts from the event's reference or, failing that, the
			// focus map's.
			IXtSpatialReference result = null;
			try
			{
				IXtDocument mapDocument = XtAoFactory.Instance.ConstructXtDocument(Document);
				XtSpatialReferenceDialogProvider selectSpatialReferenceDialog = new XtSpatialReferenceDialogProvider(mapDocument.FocusMap)
				{
					HasXY = true,
					HasZ = false,
					HasM = false,
					ShowOnlyProjected = true,
					ShowOnlyGeographic = false,
				};

				IntPtr owner = new WindowInteropHelper(reportWindow).Handle;
				if (selectSpatialReferenceDialog.ShowEditDialog(owner, e.SpatialReference ?? mapDocument.FocusMap.SpatialReference, false, false, false, false))
				{
					result = selectSpatialReferenceDialog.ResultSpatialReference;
				}
			}
			catch (Exception exception)
			{
				Logger.Error(exception, "FeatureReportCommand.SelectSpatialReference.Exception");
			}
			return result;
		}

		private void OnReportWindowClosed(object sender, EventArgs e)
		{
			((FeatureReportWindow)sender).Closed -= this.OnReportWindowClosed;

			// Resets the options state and releases statistics, then marks the window closed so
			// the next report builds a new window around the same view model.
			viewModel.SettingsVM.InOptions = false;

			StatisticsRegistry.ReleaseProperties(viewModel.StatisticsName, false, new StatisticsPropertyType[0]);
			isWindowClosed = true;
		}

		public void Refresh([ComAliasName("esriSystem.OLE_HANDLE")] int hdc)
		{
			return;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Checks the license, deactivates the tool if the check fails.
		/// </summary>
		/// <returns>True if the license is ok, false otherwise.</returns>
		private bool CheckLicense()
		{
			// A failed check clears the current tool, which ends the drag workflow until the user
			// selects the tool again.
			var licenseOk = License.TimeLimitedLicense.Check(false, true);
			if (!licenseOk)
			{
				this.ResetCurrentTool();
			}
			return licenseOk;
		}

		/// <summary>
		/// Clears the active tool.
		/// </summary>
		private void ResetCurrentTool()
		{
			Application.CurrentTool = null;
		}

		#endregion
	}
}
