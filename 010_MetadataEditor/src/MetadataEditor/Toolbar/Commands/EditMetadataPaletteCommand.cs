using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;

using System.Drawing;
using SoldeVik;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using SoldeVik.Utils.Logging;

using Configuration;

namespace MetadataEditor.Toolbar.Commands
{
	[ProgId("MetadataEditor.Toolbar.EditMetadataPaletteCommand")]
	[Guid("0c9b7f33-4494-4454-b470-60feaad6bf34")]
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[ComVisible(true)]
	public sealed class EditMetadataPaletteCommand : SoldeVikBaseCommand, IToolControl
	{
		#region Constants

		public const string _Name = @"SoldeVik_EditMetadataPaletteCommand";

		#endregion

		#region Members

		/// <summary>
		/// Commands shown in the split button.
		/// </summary>
		private Type[] _customTypes;

		/// <summary>
		/// This is the UI control for the tool control.
		/// </summary>
		private SplitButton _custom;

		/// <summary>
		/// Current context.
		/// </summary>
		private bool _currentContext;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new tool object.
		/// </summary>
		public EditMetadataPaletteCommand()
			: base()
		{
			_name = @"SoldeVik_EditMetadataPaletteCommand";
			_category = Resources.CommandCategory;
			_caption = Resources.LocalizedTextMq;
			_toolTip = Resources.LocalizedTextMs;
			_message = Resources.LocalizedTextMr;
		}

		#endregion

		#region Tool Members

		/// <summary>
		/// Indicates if this tool is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				// first time
				if (_custom == null)
				{
					return false;
				}

				bool context = _currentContext;

				// The control repaints only when ActiveCommandEnabled changed since the last poll.
				// Once the control exists, the tool is always enabled.
				if (context != (_currentContext = _custom.ActiveCommandEnabled))
				{
					_custom.Invalidate(false);
				}

				return true;
			}
		}

		#endregion

		#region Command Overriden Members

		protected override void DoExecute()
		{
		}

		protected override void OnCreate()
		{
			this._customTypes = new Type[] { typeof (EditMetadataCommand), typeof (BatchEditMetadataCommand) };
		}

		#endregion

		#region IToolControl Members

		/// <summary>
		/// The control can only be dropped on a toolbar.
		/// </summary>
		/// <returns></returns>
		public bool OnDrop(esriCmdBarType barType)
		{
			// The control accepts only toolbars, not menus or other bar types.
			return barType == esriCmdBarType.esriCmdBarTypeToolbar;
		}

		/// <summary>
		/// This is called when the (toolbar) control gets focus.
		/// </summary>
		/// <param name="complete"></param>
		public void OnFocus(ICompletionNotify complete)
		{
			complete.SetComplete();
		}

		public int hWnd
		{
			get
			{
				// Each read of hWnd builds a new SplitButton and replaces _custom. It relies on
				// _customTypes set in OnCreate.
				_custom = new SplitButton();
				_custom.Size = SplitButton.NormalIconSize;

				// create instance for the application
				ArcMapCommandLocator am = new ArcMapCommandLocator(Application);

				foreach (Type cls in this._customTypes)
				{
					// create command
					ICommandItem command = am.FindCommandBar<ICommandItem>(cls.GUID.ToString(ResourceLoader.GetCachedString(32777)));

					// chech result
					if (command != null)
					{
						// add new command to split button
						_custom.AddCommandItem(command);
					}
				}

				return _custom.Handle.ToInt32();
			}
		}

		#endregion
	}

}
