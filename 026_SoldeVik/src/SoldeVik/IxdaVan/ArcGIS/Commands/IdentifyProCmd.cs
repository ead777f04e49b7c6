/*
 * Runs an ArcMap map tool that checks the license, then lets the user click or drag a rectangle on
 * the map and lists the features found under it in a dockable window's view model. DoExecute
 * checks the license, sets the identify cursor, shows the window and subscribes to the view
 * model's TOC-item change event. A mouse press records the start point, each move draws a
 * rubber-band outline, and the release passes both corners to IdentifyCore, which turns the screen
 * rectangle into a map envelope, stores it in _geometries, queries the chosen layers and hands the
 * results to the view model. When a TOC item changes, IdentifyInLayer queries that one layer again
 * against the union of the stored envelopes. Every mouse handler first calls CheckLicense, which
 * clears the application's current tool on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
	/// <summary>
	///   The identify tool command.
	/// </summary>
	[ComVisible(true)]
	[Guid("2FD93BD6-CE4B-44AA-9BF6-1721157E53BE")]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.IdentifyProCmd")]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class IdentifyProCmd : SoldeVikPaidCommand, ESRI.ArcGIS.SystemUI.ITool
	{
		#region Constants

		/// <summary>
		/// Name given to the base command; the constructor also uses it as the key for the toolbar
		/// bitmap.
		/// </summary>
		public const string _NAME = "IdentifyPro";

		#endregion

		#region Fields

		/// <summary>
		/// Handle returned by Cursor; it switches between the two handles loaded in OnCreate and is
		/// set to 0 by Deactivate.
		/// </summary>
		private int _mouseCursor;
		private int _mouseCursorIdentify;
		/// <summary>
		/// Shown while the left button is held down, from OnMouseDown until OnMouseUp.
		/// </summary>
		private int _mouseCursorIdentifyClick;

		//Mouse Point
		private bool _mouseDown;
		/// <summary>
		/// Set by the first move after a press, so that later moves know an earlier outline exists
		/// at _mDragX/_mDragY and draw it again first.
		/// </summary>
		private bool _dragging;
		private int _mDownX;
		private int _mDownY;
		/// <summary>
		/// Last drag corner, kept only so the previous outline can be drawn again at its old
		/// position on the next move.
		/// </summary>
		private int _mDragX;
		private int _mDragY;
		/// <summary>
		/// Map envelopes of the current identify session. A click without Shift clears them, a
		/// Shift-click adds to them, and IdentifyInLayer queries over their union.
		/// </summary>
		private IList<ESRI.ArcGIS.Geometry.IEnvelope> _geometries = new List<ESRI.ArcGIS.Geometry.IEnvelope>();

		#endregion

		#region Constructors

		/// <summary>
		///   Initializes a new instance of <see cref = "IdentifyProCmd" /> object.
		/// </summary>
		public IdentifyProCmd()
		{
			// Caption, tooltip and message come from the IdentifyPro section of the shared
			// configuration singleton.
			_name = _NAME;
			TopConfig config = Configs.Instance.IdentifyPro;
			_caption = config.Name;
			_toolTip = config.ToolTip;
			_message = config.Message;
			_bitmap = ImageManager.GetBitmap(_name);
		}

		#endregion

		#region Command methods

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		public override bool Checked
		{
			get
			{
				ESRI.ArcGIS.Framework.IApplication app = Application;

				Type currentToolType = app != null
					? (app.CurrentTool != null
						? (app.CurrentTool.Command != null ? app.CurrentTool.Command.GetType() : null)
						: null)
					: null;

				// The tool shows as pressed only when the application's current tool is an
				// instance of this class and the license check passes; a null application, tool or
				// command gives a null type and so false.
				return currentToolType == GetType() && TimeLimitedLicense.Check(false, true);
			}
		}

		protected override void OnCreate()
		{
			// Handles are loaded once at creation, before DoExecute or a mouse press can assign
			// them to _mouseCursor.
			_mouseCursorIdentify = DisplayHelpers.LoadModuleHandle(ArcCmdRes.IdentifyToolCursor);
			_mouseCursorIdentifyClick = DisplayHelpers.LoadModuleHandle(ArcCmdRes.IdentifyToolCursorClick);
		}

		protected override void DoExecute()
		{
			#region TimeLimitedLicense

			// Machine binding: when the license needs a host id, a missing id or one that differs
			// from this machine's code stops execution with an exception.
			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				if (!TimeLimitedLicense.Lic.HostID.HasValue)
					throw new InvalidOperationException();
				if (TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
					throw new InvalidOperationException();
			}

			DateTime dtCurrentTime, dtMinimalTime, dtExpirationTime;
			TimeSpan tsMaxDifference;
			// Trial and perpetual licenses are checked against a time window, subscriptions
			// against days left, and None or any other usage type throws.
			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case ObriNo.Licensing.Core.LicenseUsageType.Trial:
				case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
					{
						// The window's lower bound starts at the protection date, or year 1 when
						// there is none. It is then raised to the creation date and the activation
						// date when those are later, so it ends as the latest of them.
						dtMinimalTime = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null
							                 ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
							                 : new DateTime(1, 1, 1));

						dtCurrentTime = DateTime.MinValue;
						dtExpirationTime = DateTime.MaxValue;
						if (dtCurrentTime < dtMinimalTime)
						{
							dtCurrentTime = dtMinimalTime;
						}
						if (TimeLimitedLicense.Lic.CreationDate != null)
						{
							if (dtCurrentTime < TimeLimitedLicense.Lic.CreationDate.Value)
							{
								dtCurrentTime = TimeLimitedLicense.Lic.CreationDate.Value;
							}
						}

						if (TimeLimitedLicense.Lic.ActivationDate != null)
						{
							if (dtCurrentTime < TimeLimitedLicense.Lic.ActivationDate.Value)
							{
								dtCurrentTime = TimeLimitedLicense.Lic.ActivationDate.Value;
							}
							// The upper bound is the earliest of: activation date plus
							// ActivationLimit days, the expiration date (only when
							// UseExpirationDate is set), and protection date plus DayLimit days.
							// Limits of zero or less are ignored. Example: activation on day 10
							// with limit 30 gives day 40; protection on day 1 with DayLimit 60
							// gives day 61; the bound is day 40.
							if (TimeLimitedLicense.Lic.ActivationLimit != null)
							{
								if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
								{
									if (dtExpirationTime > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
									{
										dtExpirationTime = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
									}
								}
							}
						}
						if (TimeLimitedLicense.Lic.ExpirationDate != null)
						{
							if (TimeLimitedLicense.Lic.UseExpirationDate)
							{
								if (dtExpirationTime > TimeLimitedLicense.Lic.ExpirationDate.Value)
								{
									dtExpirationTime = TimeLimitedLicense.Lic.ExpirationDate.Value;
								}
							}
						}
						if (TimeLimitedLicense.Lic.DayLimit != null)
						{
							if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
							{
								if (dtExpirationTime > dtMinimalTime.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
								{
									dtExpirationTime = dtMinimalTime.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
								}
							}
						}
						// The lower bound may lie up to one day after the current UTC time and
						// still pass; the upper bound gets no such allowance.
						tsMaxDifference = new TimeSpan(1, 0, 0, 0);
						DateTime dtNow = DateTime.Now;
						dtNow = dtNow.ToUniversalTime();
						if (!(dtCurrentTime <= dtNow + tsMaxDifference && dtNow <= dtExpirationTime))
						{
							throw new InvalidCastException();
						}

						if (TimeLimitedLicense.Lic.UsageType == 0)
						{
							throw new MissingReferenceFault();
						}
					}
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
					{
						// A subscription fails only when days left is known and not positive and
						// there are no positive extra days; a null days-left value passes.
						if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
						{
							TimeSpan tsDaysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
							if (tsDaysLeft.TotalSeconds <= 0)
							{
								if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null
								    || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
								{
									throw new BaseFailureException();
								}
							}
						}
					}
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.None:
					{
						throw new Exception();
					}
				default:
					throw new MemberAccessException();
			}

			#endregion

			// After the inline checks the shared CheckLicense runs as well; on failure it clears
			// the current tool and the window is not shown.
			if (!CheckLicense()) return;

			_mouseCursor = _mouseCursorIdentify;
			ShowDockableWindow();
			var vm = GetViewModel();
			// The handler is attached only while the view model reports the event as not yet
			// initialized, so repeated executions don't attach it again; nothing is attached when
			// the window or view model is missing.
			if ((vm != null) && !vm.IsTocItemChangedEventInitialized)
			{
				vm.TocItemChanged += vm_TocItemChanged;
			}
		}

		#endregion

		#region ITool Members

		[ComAliasName("esriSystem.OLE_HANDLE")]
		[DispId(1610678272)]
		public int Cursor
		{
			get
			{
				return _mouseCursor;
			}
		}

		public bool Deactivate()
		{
			// Returning true lets the application switch to another tool; the zero handle leaves
			// no tool cursor behind.
			_mouseCursor = 0;
			return true;
		}

		public bool OnContextMenu(int x, int y)
		{
			// Returning false leaves the right-click context menu to the application.
			return false;
		}

		public void OnDblClick()
		{
			
		}

		public void OnKeyDown(int keyCode, int shift)
		{
			
		}

		public void OnKeyUp(int keyCode, int shift)
		{
			
		}

		/// <summary>
		/// Only the left button (1) starts a gesture; the press point is stored and its map
		/// coordinates are shown in the location panel.
		/// </summary>
		public void OnMouseDown(int button, int shift, int x, int y)
		{
			if (!CheckLicense()) return;

			if (button != 1) return;

			_mouseCursor = _mouseCursorIdentifyClick;

			_dragging = false;
			_mouseDown = true;
			_mDownX = x;
			_mDownY = y;
			UpdateLocation(ScreenDisplay, x, y);
		}

		public void OnMouseMove(int button, int shift, int x, int y)
		{
			if (!CheckLicense()) return;

			if (button != 1) return;

			if (!_mouseDown)
				return;

			// Outlines are drawn on the document's active view, while UpdateLocation below
			// converts coordinates through the focus map's view.
			var screenDisplay = ActiveScreenDisplay;

			// The previous rectangle is drawn again at its old corners before the new one is
			// drawn.
			if (_dragging)
			{
				DisplayHelpers.DrawEnvelopeOutline(screenDisplay, _mDownX, _mDownY, _mDragX, _mDragY);
			}
			DisplayHelpers.DrawEnvelopeOutline(screenDisplay, _mDownX, _mDownY, x, y);

			_dragging = true;
			_mDragX = x;
			_mDragY = y;
			UpdateLocation(ScreenDisplay, x, y);
		}

		public void OnMouseUp(int button, int shift, int x, int y)
		{
			if (!CheckLicense()) return;

			if (button != 1) return;

			// The cursor is reset before the _mouseDown check, so a release without a matching
			// press still restores it.
			_mouseCursor = _mouseCursorIdentify;

			if (!_mouseDown)
				return;

			ShowDockableWindow();
			// Shift (1) is passed as clearPrevious; in IdentifyCore a true value keeps the stored
			// envelopes and adds to the existing results. IdentifyCore is async void, so
			// _mouseDown is cleared once it reaches its first await.
			IdentifyCore(ActiveMxDocument,
			             ScreenDisplay,
			             shift==1,
			             _mDownX, _mDownY, x, y);
			_mouseDown = false;
		}

		public void Refresh([ComAliasName("esriSystem.OLE_HANDLE")] int hdc)
		{
			
		}

		private ESRI.ArcGIS.ArcMapUI.IMxDocument ActiveMxDocument
		{
			get
			{
				// Throws, with a Russian message saying the current document can't be obtained,
				// when the application document isn't an ArcMap document.
				if (!(Document is ESRI.ArcGIS.ArcMapUI.IMxDocument doc))
				{
					throw new InvalidOperationException("Невозможно получить текущий документ");
				}
				return doc;
			}
		}

		private ESRI.ArcGIS.Display.IScreenDisplay ScreenDisplay
		{
			get
			{
				// Uses the focus map's view; ActiveScreenDisplay below uses the document's active
				// view, which can be a different view.
				var activeView = ActiveMxDocument.FocusMap as ESRI.ArcGIS.Carto.IActiveView;
				return activeView?.ScreenDisplay;
			}
		}

		private ESRI.ArcGIS.Display.IScreenDisplay ActiveScreenDisplay
		{
			get
			{
				var activeView = ActiveMxDocument.ActiveView;
				return activeView?.ScreenDisplay;
			}
		}
		#endregion

		#region Private methods

		private IdentifyProViewModel GetViewModel()
		{
			// Returns null when the window isn't found, its UserData isn't an IdentifyProView, or
			// that view's DataContext isn't the view model.
			var win = ArcGisUtils.FindDockableWindow(Application, ComIdentifiers.ResourceLabels.TertiaryLabel);
			return ((win?.UserData as IdentifyProView)?.DataContext) as IdentifyProViewModel;
		}

		private void ShowDockableWindow()
		{
			var win = ArcGisUtils.FindDockableWindow(Application, ComIdentifiers.ResourceLabels.TertiaryLabel);
			if (win != null)
			{
				bool isVisible = win.IsVisible();
				var vm = GetViewModel();
				// Results are cleared only when the window is already visible. Availability is
				// refreshed whenever a view model exists, and then the window is shown.
				if (isVisible && (vm != null))
				{
					vm.ClearObjects();
				}
				if (vm != null)
				{
					vm.CheckAvailability();
				}
				win.Show(true);
			}
		}

		private async void IdentifyCore(ESRI.ArcGIS.ArcMapUI.IMxDocument mxDocument, ESRI.ArcGIS.Display.IScreenDisplay screenDisplay, bool clearPrevious, int startX, int startY, int endX, int endY)
		{
			#region TimeLimitedLicense

			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				if (!TimeLimitedLicense.Lic.HostID.HasValue
				    || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
					throw new NotImplementedException();
			}

			DateTime dtCurrentTime, dtMinimalTime, dtExpirationTime;
			TimeSpan tsMaxDifference;
			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case ObriNo.Licensing.Core.LicenseUsageType.Trial:
				case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
					{
						dtMinimalTime = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null
							                 ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
							                 : new DateTime(1, 1, 1));

						dtCurrentTime = DateTime.MinValue;
						dtExpirationTime = DateTime.MaxValue;
						if (dtCurrentTime < dtMinimalTime)
						{
							dtCurrentTime = dtMinimalTime;
						}
						if (TimeLimitedLicense.Lic.CreationDate != null)
						{
							if (dtCurrentTime < TimeLimitedLicense.Lic.CreationDate.Value)
							{
								dtCurrentTime = TimeLimitedLicense.Lic.CreationDate.Value;
							}
						}
						if (TimeLimitedLicense.Lic.ActivationDate != null)
						{
							if (dtCurrentTime < TimeLimitedLicense.Lic.ActivationDate.Value)
							{
								dtCurrentTime = TimeLimitedLicense.Lic.ActivationDate.Value;
							}
							if (TimeLimitedLicense.Lic.ActivationLimit != null)
							{
								if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
								{
									if (dtExpirationTime > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
									{
										dtExpirationTime = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
									}
								}
							}
						}
						if (TimeLimitedLicense.Lic.ExpirationDate != null)
						{
							if (TimeLimitedLicense.Lic.UseExpirationDate)
							{
								if (dtExpirationTime > TimeLimitedLicense.Lic.ExpirationDate.Value)
								{
									dtExpirationTime = TimeLimitedLicense.Lic.ExpirationDate.Value;
								}
							}
						}
						if (TimeLimitedLicense.Lic.DayLimit != null)
						{
							if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
							{
								if (dtExpirationTime > dtMinimalTime.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
								{
									dtExpirationTime = dtMinimalTime.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
								}
							}
						}
						tsMaxDifference = new TimeSpan(1, 0, 0, 0);
						DateTime dtNow = DateTime.Now;
						dtNow = dtNow.ToUniversalTime();
						if (!(dtCurrentTime <= dtNow + tsMaxDifference && dtNow <= dtExpirationTime))
						{
							throw new InvalidCastException();
						}

						if (TimeLimitedLicense.Lic.UsageType == 0)
						{
							throw new MemberAccessException();
						}
					}
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
					{
						if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
						{
							TimeSpan tsDaysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
							if (tsDaysLeft.TotalSeconds <= 0)
							{
								if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null
								    || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
								{
									throw new SystemException();
								}
							}
						}
					}
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.None:
					{
						throw new Exception();
					}
				default:
					throw new InvalidConversionFault();
			}

			#endregion

			// Returns without a result when there is no focus map, no view model, or the view
			// model refuses the change of context.
			var map = mxDocument?.FocusMap;
			if (map == null)
			{
				return;
			}

			var viewModel = GetViewModel();
			if (viewModel == null)
			{
				return;
			}

			if (!viewModel.CanChangeContext(null, true))
			{
				return;
			}

			List<IXtIdentifyObject> foundObjects = null;
			// Without Shift, the stored envelopes are dropped so this click starts a new session.
			if (!clearPrevious)
			{
				_geometries.Clear();
			}

			try
			{
				try
				{
					// BeginIdentify is paired with EndIdentify in the finally block, which also
					// runs on the early return when no layers are found.
					viewModel.BeginIdentify();
					StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Identify, 1);

					IXtLayer[] layers = XtSingleton<XtIdentifyProTool>.Instance.GetLayers(viewModel.IdentifyType, viewModel.SelectedLayers);
					if (layers == null)
					{
						return;
					}

					ESRI.ArcGIS.esriSystem.tagRECT rect = DisplayHelpers.MakeScreenRect(startX, startY, endX, endY);
					// A click without drag is widened by the document's search tolerance: with
					// tolerance 3, each edge of the rectangle moves out by 3 pixels.
					if (startX == endX && startY == endY)
					{
						int tolerance = mxDocument.SearchTolerancePixels;
						rect.left -= tolerance;
						rect.top -= tolerance;
						rect.right += tolerance;
						rect.bottom += tolerance;
					}

					var envelope = new ESRI.ArcGIS.Geometry.EnvelopeClass();
					// Converts the pixel rectangle into map coordinates in the new envelope.
					screenDisplay.DisplayTransformation.TransformRect(envelope, ref rect,
						(int)(ESRI.ArcGIS.Display.esriDisplayTransformationEnum.esriTransformPosition
						      | ESRI.ArcGIS.Display.esriDisplayTransformationEnum.esriTransformToMap));
					_geometries.Add(envelope);

					// The last flag is true when the identify type is Top; any warning comes back
					// through warnMessage rather than an exception.
					foundObjects = XtIdentifyProTool.Identify(map, layers, envelope, viewModel.IdentifyInSelection, viewModel.IdentifyType == IdentifyType.Top, out string warnMessage).ToList();
					// The second argument is true for a plain click and false for a Shift-click.
					viewModel.AddObjects(foundObjects, !clearPrevious);

					if (!string.IsNullOrWhiteSpace(warnMessage))
					{
						viewModel.OnErrorOccured(warnMessage, null);
					}
				}
				catch (Exception ex)
				{
					// Failures are logged and shown through the view model; a failure before
					// foundObjects is assigned leaves it null, so the hook actions below are
					// skipped.
					Logger.Error(ex);
					viewModel.OnErrorOccured(ex.Message, null);
				}
			}
			finally
			{
				viewModel.EndIdentify();
				StatisticsRegistry.ReleaseProperties(StatisticsName, false, new StatisticsPropertyType[0]);
			}

			if (foundObjects != null && foundObjects.Count > 0)
			{
				// Each found object is cast to ISpatialObject to take its geometry.
				ESRI.ArcGIS.Geometry.IGeometry[] geometries = foundObjects.Select(x => ((ISpatialObject)x).Geometry).ToArray();
				// The 200 ms wait happens after EndIdentify; the hook actions then get the
				// geometries of all found objects.
				await Task.Delay(200);
				ViewHelpers.RunHookActions(Application, geometries);
			}
		}

		/// <summary>
		/// Runs only for feature layers whose workspace reports itself as a shapefile workspace. It
		/// queries that single layer against the union of all stored envelopes and replaces that
		/// item's results in the view model.
		/// </summary>
		private void IdentifyInLayer(IXtTocItem item)
		{
			#region TimeLimitedLicense

			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				if (!TimeLimitedLicense.Lic.HostID.HasValue
				    || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
					throw new InvalidTypeFault();
			}

			DateTime dtCurrentTime, dtMinimalTime, dtExpirationTime;
			TimeSpan tsMaxDifference;
			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case ObriNo.Licensing.Core.LicenseUsageType.Trial:
				case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
					{
						dtMinimalTime = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null
							                 ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
							                 : new DateTime(1, 1, 1));

						dtCurrentTime = DateTime.MinValue;
						dtExpirationTime = DateTime.MaxValue;
						if (dtCurrentTime < dtMinimalTime)
						{
							dtCurrentTime = dtMinimalTime;
						}
						if (TimeLimitedLicense.Lic.CreationDate != null)
						{
							if (dtCurrentTime < TimeLimitedLicense.Lic.CreationDate.Value)
							{
								dtCurrentTime = TimeLimitedLicense.Lic.CreationDate.Value;
							}
						}
						if (TimeLimitedLicense.Lic.ActivationDate != null)
						{
							if (dtCurrentTime < TimeLimitedLicense.Lic.ActivationDate.Value)
							{
								dtCurrentTime = TimeLimitedLicense.Lic.ActivationDate.Value;
							}
							if (TimeLimitedLicense.Lic.ActivationLimit != null)
							{
								if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
								{
									if (dtExpirationTime > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
									{
										dtExpirationTime = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
									}
								}
							}
						}
						if (TimeLimitedLicense.Lic.ExpirationDate != null)
						{
							if (TimeLimitedLicense.Lic.UseExpirationDate)
							{
								if (dtExpirationTime > TimeLimitedLicense.Lic.ExpirationDate.Value)
								{
									dtExpirationTime = TimeLimitedLicense.Lic.ExpirationDate.Value;
								}
							}
						}
						if (TimeLimitedLicense.Lic.DayLimit != null)
						{
							if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
							{
								if (dtExpirationTime > dtMinimalTime.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
								{
									dtExpirationTime = dtMinimalTime.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
								}
							}
						}
						tsMaxDifference = new TimeSpan(1, 0, 0, 0);
						DateTime dtNow = DateTime.Now;
						dtNow = dtNow.ToUniversalTime();
						if (!(dtCurrentTime <= dtNow + tsMaxDifference && dtNow <= dtExpirationTime))
						{
							throw new MemberAccessException();
						}

						if (TimeLimitedLicense.Lic.UsageType == 0)
						{
							throw new NotImplementedException();
						}
					}
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
					{
						if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
						{
							TimeSpan tsDaysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
							if (tsDaysLeft.TotalSeconds <= 0)
							{
								if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null
								    || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
								{
									throw new NotImplementedFault();
								}
							}
						}
					}
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.None:
					throw new EmptyReferenceFault();
				default:
					throw new PendingFeatureFault();
			}

			#endregion

			try
			{
				if (!(item is IXtFeatureLayer xtLayer) || (xtLayer.Workspace?.IsShapefileWks() != true))
				{
					return;
				}

				var map = ActiveMxDocument.FocusMap;
				if (map == null)
				{
					return;
				}

				var viewModel = GetViewModel();
				if (viewModel == null)
				{
					return;
				}

				var geometry = GeometryUtils.Union(_geometries, null);

				// The last flag is true when the identify type is Custom; the warning message is
				// not used here.
				List<IXtIdentifyObject> foundObjects = XtIdentifyProTool.Identify(map, new[] { xtLayer }, geometry, viewModel.IdentifyInSelection, viewModel.IdentifyType == IdentifyType.Custom, out string warnMessage).ToList();
				viewModel.ReplaceObjects(item, foundObjects);
			}
			catch (Exception ex)
			{
				// Errors are only logged with a tag; unlike IdentifyCore, they are not shown to
				// the user.
				Logger.Error(ex, "id_Pro");
			}
		}

		private void vm_TocItemChanged(object sender, TocItemEventArgs e)
		{
			// Items that aren't IXtTocItem are ignored.
			if (e.TocItem is IXtTocItem item)
			{
				IdentifyInLayer(item);
			}
		}

		/// <summary>
		/// Converts a pixel position to a map point and shows its X/Y in the location panel; it
		/// does nothing when the view model, display, transformation or point is missing.
		/// </summary>
		private void UpdateLocation(ESRI.ArcGIS.Display.IScreenDisplay screenDisplay, int x, int y)
		{
			var vm = GetViewModel();
			if (vm == null)
			{
				return;
			}
			var transformation = screenDisplay?.DisplayTransformation;
			var point = transformation?.ToMapPoint(x, y);
			if (point == null)
			{
				return;
			}
			vm.LocationVM.UpdateLocation(point.X, point.Y);
		}

		private bool CheckLicense()
		{
			// On a failed check the tool deactivates itself, so a press or move made after the
			// license lapses is rejected and the tool is unset.
			if (!TimeLimitedLicense.Check(false, true))
			{
				DeactivateTool();
				return false;
			}
			return true;
		}

		private void DeactivateTool()
		{
			var vm = GetViewModel();
			if (vm != null)
			{
				// Availability is refreshed before the current tool is cleared, so the view model
				// can reflect the license state.
				vm.CheckAvailability();
			}
			Application.CurrentTool = null;
		}
		#endregion
	}
}
