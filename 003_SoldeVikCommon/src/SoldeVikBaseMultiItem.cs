/*
 * Base for ArcMap multi-item menu commands: it implements the COM menu interfaces and passes each
 * call to protected methods that a subclass overrides. OnPopup stores the hook as Application, so
 * it must run before the error dialog can find an owner window. Each click is counted, then
 * checked against the native license and the extension state before ItemClick runs; errors are
 * logged and shown in a message box. COM registration adds or removes the class under its CLSID
 * key.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

using SoldeVik.Common.UI;
using SoldeVik.Common.Extensions;
using SoldeVik.Utils.Logging;


namespace SoldeVik.Common
{
	/// <summary>
	/// Base class for ArcMap Multy-Item commands.
	/// </summary>
	public abstract class SoldeVikBaseMultiItem : IMultiItem, IMultiItemEx
	{
		#region private fields

		private string _caption;
		private int _helpContextID;
		private string _helpFile;
		private string _message;
		private string _name;

		private IApplication _application;

		#endregion

		/// <summary>
		/// Function to add an item to the menu.
		/// </summary>
		/// <param name="type">type to register as a Miscellaneous object.</param>
		[ComRegisterFunction, ComVisible(false)]
		static void Reg(Type type)
		{
			// The doubled braces write literal braces, so the key ends in the GUID wrapped in
			// braces.
			MxCommands.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", type.GUID));
		}

		/// <summary>
		/// Function to remove an item from the menu.
		/// </summary>
		/// <param name="type">type to unregister as a Miscellaneous object.</param>
		[ComVisible(false), ComUnregisterFunction]
		static void UnReg(Type type)
		{
			MxCommands.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", type.GUID));
		}

		/// <summary>
		/// Initializes the item and sets its help file.
		/// </summary>
		protected SoldeVikBaseMultiItem() 
		{	
			// Every item starts with the shared help file, and a subclass can replace it through
			// the protected setter.
			this.HelpFile = Resources.SoldeVikCommonHelpFullPath;
		}

		#region IMultiItem Members

		public string Caption
		{
			get { return _caption; }
			protected set { _caption = value; }
		}

		public int HelpContextID
		{
			get { return _helpContextID; }
			protected set { _helpContextID = value; }
		}

		public string HelpFile
		{
			get { return _helpFile; }
			protected set { _helpFile = value; }
		}

		/// <summary>
		/// Message to display in the status bar for normal controls
		/// </summary>
		public string Message
		{
			get { return _message; }
			protected set { _message = value; }
		}


		/// <summary>
		/// Descriptive name of the item
		/// </summary>
		public string Name
		{
			get { return _name; }
			protected set { _name = value; }
		}

		void IMultiItem.OnItemClick(int index)
		{
			try
			{
				string commandName = Name;
				// Counting happens before the license and extension checks, so a click is recorded
				// even when it is then refused.
				NativeMethods.CountCommandClick(commandName);

				// A failed license check or a disabled extension ends the click with no message
				// from this method.
				if (!NativeMethods.CheckLicense())
					return;

				if (!IxdaVanExtensionHelper.Enabled) 
					return;

				ItemClick(index);
			}
			catch (Exception ex)
			{
				string errMsg = "Error in IMultiItem.OnItemClick. Index = {0}, Command Name = \"{1}\"";
				// The stack trace goes into the dialog text, while the logger gets the exception
				// object itself.
				string errDetails = ex.Message + Environment.NewLine + ex.StackTrace;
				Logger.Error(ex, errMsg, index, Name);
				MessageBox.Show(HookWin32Window(),
												string.Format(Resources.XTMessageCaptionPopupMulti, Caption, errDetails),
												string.Format(Resources.XTMessageErrOccuredInPopupItem, Caption),
												MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		int IMultiItem.OnPopup(object Hook)
		{
			// Application is replaced only when the hook changes; a hook that is not an
			// IApplication sets it to null.
			if (ReferenceEquals(Application, Hook) == false)
			{
				Application = Hook as IApplication;
			}

			try
			{
				return Popup(Hook);
			}
			catch (Exception ex)
			{
				const string err = "An unhandled error has occurred in implementing IMultiItem.OnPoupup() command {0}.";
				Logger.Error(ex, err, Name);
				// When Popup throws, zero is returned as the item count, so the menu shows no
				// items instead of passing the error to ArcMap.
				return 0;
			}
		}

		int IMultiItem.get_ItemBitmap(int index)
		{
			return GetItemBitmap(index);
		}

		string IMultiItem.get_ItemCaption(int index)
		{
			return GetItemCaption(index);
		}

		bool IMultiItem.get_ItemChecked(int index)
		{
			return GetItemChecked(index);
		}

		bool IMultiItem.get_ItemEnabled(int index)
		{
			// Items are disabled whenever the extension is off, whatever the subclass returns.
			return IxdaVanExtensionHelper.Enabled ? GetItemEnabled(index) : false;
		}

		int IMultiItemEx.get_ItemHelpContextID(int index)
		{
			return GetItemHelpContextID(index);
		}

		string IMultiItemEx.get_ItemHelpFile(int index)
		{
			return GetItemHelpFile(index);
		}

		string IMultiItemEx.get_ItemMessage(int index)
		{
			return GetItemMessage(index);
		}

		#endregion

		protected IApplication Application
		{
			get { return _application; }
			private set { _application = value; }
		}

		protected abstract int Popup(object hook);

		/// <summary>
		/// The optional per-item members below return neutral defaults, so a subclass only has to
		/// supply Popup, ItemClick and GetItemCaption.
		/// </summary>
		protected virtual int GetItemBitmap(int index)
		{
			return 0;
		}

		protected abstract void ItemClick(int index);

		protected abstract string GetItemCaption(int index);

		protected virtual bool GetItemChecked(int index)
		{
			return false;
		}

		protected virtual bool GetItemEnabled(int index)
		{
			return true;
		}

		protected virtual int GetItemHelpContextID(int index)
		{
			return 0;
		}

		protected virtual string GetItemMessage(int index)
		{
			return string.Empty;
		}

		protected virtual string GetItemHelpFile(int index)
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Returns null when there is no Application or reading its handle throws, and
		/// MessageBox.Show then opens the dialog without an owner window.
		/// </summary>
		IWin32Window HookWin32Window()
		{
			IWin32Window win32Window = null;
			try
			{
				if (Application != null)
				{
					win32Window = new ArcMapWindow(Application.hWnd);
				}
			}
			catch
			{ }
			return win32Window;
		}
	}
}
