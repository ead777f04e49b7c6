/*
 * Edits ColorProperty values through the platform's color palette popup inside a property grid
 * drop-down, and paints a swatch of the current color. EditValue places a hidden ColorPaletteHost
 * in the drop-down. When the host paints, it opens the palette as a popup menu and then calls back
 * through EditorServiceHolder to close the drop-down. The holder lets that callback reach the
 * editor service fetched in EditValue. The color left in the palette is returned wrapped in a new
 * ColorProperty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;

namespace IxdaVan
{
	internal sealed class ColorPaletteEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ColorPaletteEditor.EditorServiceHolder holder = new ColorPaletteEditor.EditorServiceHolder();
			holder.DropDownService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			IApplication currentApplication = LayerPropertiesExtension.CurrentApplication;
			ColorProperty colorProperty = value as ColorProperty;
			if (colorProperty == null)
			{
				return value;
			}
			if (holder.DropDownService == null || currentApplication == null)
			{
				return value;
			}
			ColorPaletteEditor.ColorPaletteHost host = new ColorPaletteEditor.ColorPaletteHost(colorProperty.Color, currentApplication.hWnd, new Action(holder.CloseDropDown));
			holder.DropDownService.DropDownControl(host);
			holder.DropDownService.CloseDropDown();
			// A new ColorProperty is always returned after the drop-down, so the grid receives a
			// fresh object even when the color is unchanged.
			return new ColorProperty(host.Color);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs pe)
		{
			base.PaintValue(pe);
			ColorProperty colorProperty = pe.Value as ColorProperty;
			if (colorProperty != null)
			{
				// IColor.RGB is read as an OLE color, hence FromOle; the swatch is a 20 by 12
				// rectangle inset one pixel.
				using (SolidBrush solidBrush = new SolidBrush(ColorTranslator.FromOle(colorProperty.Color.RGB)))
				{
					pe.Graphics.FillRectangle(solidBrush, 1, 1, 20, 12);
				}
			}
		}

		private sealed class ColorPaletteHost : Control
		{
			private IColor initialColor;

			private int parentWindowHandle;

			private Action closeAction;

			private readonly ColorPaletteClass colorPalette = new ColorPaletteClass();

			public IColor Color
			{
				get
				{
					return this.colorPalette.Color;
				}
			}

			public ColorPaletteHost(IColor color, int hWnd, Action closeAction)
			{
				this.initialColor = color;
				this.parentWindowHandle = hWnd;
				// The host only serves to launch the palette from OnPaint, so it is one pixel wide
				// and starts hidden.
				this.Width = 1;
				this.Height = 245;
				this.closeAction = closeAction;
				this.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				this.Visible = false;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.SuspendLayout();
				tagRECT rect = new tagRECT
				{
					left = this.Parent.Right - 220,
					bottom = this.Parent.Top
				};
				this.colorPalette.TrackPopupMenu(ref rect, this.initialColor, false, this.parentWindowHandle);
				// Closing the drop-down here ends the DropDownControl call waiting in EditValue.
				this.closeAction();
				base.ResumeLayout(false);
			}
		}

		private sealed class EditorServiceHolder
		{
			public IWindowsFormsEditorService DropDownService;

			internal void CloseDropDown()
			{
				// EditValue creates the host only after confirming DropDownService is non-null, so
				// this call has a service to use.
				this.DropDownService.CloseDropDown();
			}
		}
	}
}
