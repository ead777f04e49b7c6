using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using SoldeVik.AttributeInfo.Properties;

namespace SoldeVik.AttributeInfo.UI.DockableWindow
{
	/// <summary>
	/// Describes an ArcMap dockable window that allows users to view various layers' attribute table data.
	/// </summary>
	[Guid("3239d87c-1971-4d86-89ee-b254a8119d3c")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow")]
	[ComVisible(true)]
	public class DockableTabbedWindow : UserControl, IDockableWindowDef
	{
		#region Class Members
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer _components;
		internal TabbedAttrTableControl attrTableControl;
		private IApplication _mapApplication;

		/// <summary>
		/// Registers the tabbed dockable window with ArcGIS.
		/// </summary>
		/// <param name="t">The type.</param>
		[ComRegisterFunction]
		[ComVisible(false)]
		private static void Reg(Type t)
		{
			string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", t.GUID);
			MxDockableWindows.Register(regKey);
		}

		/// <summary>
		/// Unregisters the tabbed dockable window with ArcGIS.
		/// </summary>
		/// <param name="t">The type.</param>
		[ComUnregisterFunction]
		[ComVisible(false)]
		private static void Unreg(Type t)
		{
			string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", t.GUID);
			MxDockableWindows.Unregister(regKey);
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public DockableTabbedWindow()
		{
			InitializeComponent();

			attrTableControl.Disposed += new EventHandler(TabbedControl_Disposed);
		}

		#region IDockableWindowDef implementation

		/// <summary>
		/// Called by destructor-generated code to clean up the dock panel.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (_components != null) {
					_components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for panel support; is the method required
		/// to initialize this component and add it to the panel
		/// </summary>
		private void InitializeComponent()
		{
			attrTableControl = new TabbedAttrTableControl();
			SuspendLayout();
			//
			// attrTableControl
			//
			attrTableControl.AutoSize = true;
			attrTableControl.Dock = DockStyle.Fill;
			attrTableControl.Location = new System.Drawing.Point(0, 0);
			attrTableControl.Name = "tabbedAttrTableControl1";
			attrTableControl.Size = new System.Drawing.Size(503, 301);
			attrTableControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			attrTableControl.TabIndex = 0;
			//
			// this
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Controls.Add(attrTableControl);
			Name = "DockableControl";
			Size = new System.Drawing.Size(503, 301);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Implementation of IDockableWindowDef.Caption.
		/// </summary>
		string IDockableWindowDef.Caption
		{
			get {
				const string referenceString = "SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow";
				string stringClass = GetType().FullName;

				if (stringClass != null) {
					return string.Format(Resources.StringResource44,
					                     int.Parse(stringClass.Substring(stringClass.Length - 1))+1
						);
				} else {
					throw new ApplicationException(Resources.ErrorDockableWindowName + referenceString);
				}
			}
		}

		/// <summary>
		/// Implementation of IDockableWindowDef.ChildHWND
		/// </summary>
		int IDockableWindowDef.ChildHWND
		{
			get
			{
				return Handle.ToInt32();
			}
		}

		/// <summary>
		/// Implementation of IDockableWindowDef.Name.
		/// </summary>
		string IDockableWindowDef.Name
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Implementation of IDockableWindowDef.OnCreate.
		/// </summary>
		void IDockableWindowDef.OnCreate(object hook)
		{
			//get the IApplication interface from the wrapper object passed into OnCreate
			_mapApplication = hook as IApplication;		
		}

		/// <summary>
		/// Implementation of IDockableWindowDef.OnDestroy.
		/// </summary>
		void IDockableWindowDef.OnDestroy()
		{
			attrTableControl.Dispose();
		}

		/// <summary>
		/// Implementation of IDockableWindowDef.UserData.
		/// </summary>
		object IDockableWindowDef.UserData
		{
			get
			{
				return this;
			}
		}
		#endregion

		/// <summary>
		/// Handles the Disposed event of the attrTableControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void TabbedControl_Disposed(object sender, EventArgs e)
		{
			if (_mapApplication.Visible) {
				throw new System.ApplicationException(Resources.ErrorDisposedWhileApplicationVisible);
			}
		}
	}
}
