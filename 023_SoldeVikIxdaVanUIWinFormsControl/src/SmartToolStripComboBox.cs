/*
 * Lets a SmartComboBox sit on a ToolStrip. The constructor passes a new SmartComboBox to
 * ToolStripControlHost, and the ComboBox property casts the hosted Control back to that type.
 * Every property and event here reads, writes or subscribes on that inner control and keeps no
 * state of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
	/// <summary>
	/// In the designer, double-clicking the item wires SelectedIndexChanged, and the toolbox shows
	/// the standard ToolStripComboBox icon.
	/// </summary>
	[DefaultEvent("SelectedIndexChanged")]
	[ToolboxBitmap(typeof(ToolStripComboBox))]
	public class SmartToolStripComboBox : ToolStripControlHost
	{
		#region Properties
		public ComboBox.ObjectCollection Items
		{
			get { return ComboBox.Items; }
		}

		public SmartComboBox ComboBox
		{
			// The cast holds because the constructor always passes a SmartComboBox to the base.
			get { return (SmartComboBox)Control; }
		}

		public AutoCompleteSource AutoCompleteSource
		{
			get { return ComboBox.AutoCompleteSource; }
			set { ComboBox.AutoCompleteSource = value; }
		}

		public AutoCompleteMode AutoCompleteMode
		{
			get { return ComboBox.AutoCompleteMode; }
			set { ComboBox.AutoCompleteMode = value; }
		}

		public AutoCompleteStringCollection AutoCompleteCustomSource
		{
			get { return ComboBox.AutoCompleteCustomSource; }
			set { ComboBox.AutoCompleteCustomSource = value; }
		}

		/// <summary>
		/// DefaultValue on these wrappers tells the designer which values need not be serialized.
		/// It only describes the inner control's default and sets nothing itself.
		/// </summary>
		[DefaultValue(106)]
		public int DropDownHeight
		{
			get { return ComboBox.DropDownHeight; }
			set { ComboBox.DropDownHeight = value; }
		}

		[DefaultValue(ComboBoxStyle.DropDown)]
		public ComboBoxStyle DropDownStyle
		{
			get { return ComboBox.DropDownStyle; }
			set { ComboBox.DropDownStyle = value; }
		}

		public int DropDownWidth
		{
			get { return ComboBox.DropDownWidth; }
			set { ComboBox.DropDownWidth = value; }
		}

		[Localizable(true)]
		public FlatStyle FlatStyle
		{
			get { return ComboBox.FlatStyle; }
			set { ComboBox.FlatStyle = value; }
		}

		[Localizable(true)]
		public bool IntegralHeight
		{
			get { return ComboBox.IntegralHeight; }
			set { ComboBox.IntegralHeight = value; }
		}

		[Localizable(true)]
		public int MaxDropDownItems
		{
			get { return ComboBox.MaxDropDownItems; }
			set { ComboBox.MaxDropDownItems = value; }
		}

		public int SelectedIndex
		{
			get { return ComboBox.SelectedIndex; }
			set { ComboBox.SelectedIndex = value; }
		}

		/// <summary>
		/// Hidden from the property grid and from designer-generated code, so selection state is
		/// only ever set at run time.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Bindable(true)]
		public object SelectedItem
		{
			get { return ComboBox.SelectedItem; }
			set { ComboBox.SelectedItem = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedText
		{
			get { return ComboBox.SelectedText; }
			set { ComboBox.SelectedText = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength
		{
			get { return ComboBox.SelectionLength; }
			set { ComboBox.SelectionLength = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart
		{
			get { return ComboBox.SelectionStart; }
			set { ComboBox.SelectionStart = value; }
		}

		[DefaultValue(false)]
		public bool Sorted
		{
			get { return ComboBox.Sorted; }
			set { ComboBox.Sorted = value; }
		}
		#endregion Properties

		#region ControlProperties
		/// <summary>
		/// Members specific to SmartComboBox, forwarded unchanged.
		/// </summary>
		[DefaultValue(2)]
		[Localizable(true)]
		public int ImageCaptionOffset
		{
			get { return ComboBox.ImageCaptionOffset; }
			set { ComboBox.ImageCaptionOffset = value; }
		}

		[DefaultValue(false)]
		public bool UseLevel
		{
			get { return ComboBox.UseLevel; }
			set { ComboBox.UseLevel = value; }
		}

		[DefaultValue(true)]
		public bool ShowImage
		{
			get { return ComboBox.ShowImage; }
			set { ComboBox.ShowImage = value; }
		}
		#endregion ControlProperties

		#region owns event

		public event EventHandler SelectedIndexChanged
		{
			// Adding and removing pass straight to the inner control, so handlers are attached to
			// it directly, and unsubscribing needs the same delegate that was added.
			add { ComboBox.SelectedIndexChanged += value; }
			remove { ComboBox.SelectedIndexChanged -= value; }
		}

		public event EventHandler SelectedValueChanged
		{
			add { ComboBox.SelectedValueChanged += value; }
			remove { ComboBox.SelectedValueChanged -= value; }
		}

		public event EventHandler DropDown
		{
			add { this.ComboBox.DropDown += value; }
			remove { this.ComboBox.DropDown -= value; }
		}

		public event EventHandler DropDownClosed
		{
			add { this.ComboBox.DropDownClosed += value; }
			remove { this.ComboBox.DropDownClosed -= value; }
		}
		#endregion

		/// <summary>
		/// Creates the hosted control that every member of this class forwards to.
		/// </summary>
		public SmartToolStripComboBox()
			: base(new SmartComboBox())
		{
		}
	}
}
