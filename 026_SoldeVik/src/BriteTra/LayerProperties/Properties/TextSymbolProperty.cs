/*
 * Presents a label class's text symbol as grid properties: font name, bold, italic, underline,
 * strikethrough, size, color and a preview entry. Every property reads and writes through the
 * Symbol of the label engine properties given to the constructor, so nothing is stored locally and
 * edits reach that symbol directly. The nested preview editor reads the current font settings from
 * the edited instance, shows a sample label in a drop-down, then records a statistics entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using System.Drawing.Design;
using stdole;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace BriteTra.LayerProperties.Properties
{
	public class TextSymbolProperty
	{
        /// <summary>
        /// The only state; every property reads or writes the Symbol of this object.
        /// </summary>
        private ILabelEngineLayerProperties _labelEngineLayerProperties;

        public TextSymbolProperty(ILabelEngineLayerProperties labelEngineLayerProperties)
        {
            _labelEngineLayerProperties = labelEngineLayerProperties;
        }

        /// <summary>
        /// Hidden from the grid; the path every font setter uses to reach TextSymbol.Font.
        /// </summary>
        [Browsable(false)]
        public IFontDisp Font
        {
            get { return TextSymbol.Font; }
            set { TextSymbol.Font = value; }
        }

        /// <summary>
        /// Hidden from the grid; both accessors pass straight through to the label properties'
        /// Symbol, so each access reads it anew.
        /// </summary>
        [Browsable(false)]
        public ITextSymbol TextSymbol
        {
            get { return _labelEngineLayerProperties.Symbol; }
            set { _labelEngineLayerProperties.Symbol = value; }
        }

        [Editor(typeof(FontNameEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FontConverter.FontNameConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Name_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty("Labels.Class.TextSymbol.Font", StatisticsPropertyType.LabelClassTextSymbolFont)]
        public string FontName
        {
            get
            {
                return Font.Name;
            }
            // Every font setter follows these steps: read the font, change one attribute, then
            // assign it back through Font, which sets TextSymbol.Font on the symbol read from the
            // label properties.
            set
            {
                var font = Font;
                font.Name = value;
                Font = font;
            }
        }

        [Editor(typeof(FontPreviewEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(NonExclusiveTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Preview_DisplayName")]
        [StatisticsProperty("Labels.Class.TextSymbol.Preview", StatisticsPropertyType.LabelClassTextSymbolPreview)]
        public string FontPreviewString
        {
            // The getter always returns a fixed resource text and the setter ignores input, so
            // this entry only hosts the preview editor and never changes the symbol.
            get { return LayerPropertiesResources.ResourceText075; }
            set { }
        }

        /// <summary>
        /// Bold is the only property here tagged with two statistics keys and types: the general
        /// text symbol one and its own.
        /// </summary>
        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Bold_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty(new[] { "Labels.Class.TextSymbol", "Labels.Class.TextSymbol.Bold" }, new[] { StatisticsPropertyType.LabelClassTextSymbol, StatisticsPropertyType.LabelClassTextSymbolBold })]
        public bool Bold
        {
            get
            {
                return Font.Bold;
            }
            set
            {
                var font = Font;
                font.Bold = value;
                Font = font;
                // Unlike the other style setters, Bold also assigns the symbol it reads back to
                // the label properties' Symbol after updating the font.
                _labelEngineLayerProperties.Symbol = TextSymbol;
            }
        }

        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Italic_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty("Labels.Class.TextSymbol.Italic", StatisticsPropertyType.LabelClassTextSymbolItalic)]
        public bool Italic
        {
            get
            {
                return Font.Italic;
            }
            set
            {
                var font = Font;
                font.Italic = value;
                Font = font;
            }
        }

        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Underline_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty("Labels.Class.TextSymbol.Underline", StatisticsPropertyType.LabelClassTextSymbolUnderline)]
        public bool Underline
        {
            get
            {
                return Font.Underline;
            }
            set
            {
                var font = Font;
                font.Underline = value;
                Font = font;
            }
        }

        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Strikethrough_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty("Labels.Class.TextSymbol.Strikethrough", StatisticsPropertyType.LabelClassTextSymbolStrikethrough)]
        public bool Strikethrough
        {
            get
            {
                return Font.Strikethrough;
            }
            set
            {
                var font = Font;
                font.Strikethrough = value;
                Font = font;
            }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Size_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty("Labels.Class.TextSymbol.Size", StatisticsPropertyType.LabelClassTextSymbolSize)]
        public decimal Size
        {
            // The preview editor converts this decimal to float and clamps it for display only;
            // the stored size is untouched by that clamp.
            get
            {
                return Font.Size;
            }
            set
            {
                var font = Font;
                font.Size = value;
                Font = font;
            }
        }

        [Editor(typeof(ColorPaletteEditor), typeof(UITypeEditor))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Font_Color_DisplayName")]
		[DrawPhase(ansd = esriViewDrawPhase.esriViewGraphics)]
        [StatisticsProperty("Labels.Class.TextSymbol.Color", StatisticsPropertyType.LabelClassTextSymbolColor)]
        public ColorProperty Color
        {
            get
            {
                // Builds a new ColorProperty around TextSymbol.Color on every read.
                return new ColorProperty(TextSymbol.Color);
            }
            set
            {
                // The value must not be null, since its Color is read without a check.
                TextSymbol.Color = value.Color;
            }
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Drop-down editor for FontPreviewString that shows how the current font settings look and
        /// never changes the value.
        /// </summary>
        internal sealed class FontPreviewEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider,
                                             object value)
            {
                // Each guard returns the value unchanged when there is no context, instance,
                // provider, editor service, or TextSymbolProperty to read from.
                if (context == null || context.Instance == null || provider == null)
                {
                    return value;
                }

                var editorService =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (editorService == null)
                {
                    return value;
                }

                TextSymbolProperty t = context.Instance as TextSymbolProperty;
                if (t == null)
                {
                    return value;
                }

                // Start from Regular and OR in one flag per enabled style; for example bold and
                // underline give Bold | Underline, and no styles leave Regular.
                FontStyle fontStyle = FontStyle.Regular;
                fontStyle = t.Bold ? (fontStyle | FontStyle.Bold) : fontStyle;
                fontStyle = t.Italic ? (fontStyle | FontStyle.Italic) : fontStyle;
                fontStyle = t.Strikethrough ? (fontStyle | FontStyle.Strikeout) : fontStyle;
                fontStyle = t.Underline ? (fontStyle | FontStyle.Underline) : fontStyle;

                // The size is clamped to 14 through 48 for the preview only: a size of 8 is shown
                // at 14, 72 at 48, and 20 stays 20.
                float fontSize = (float)t.Size;
                if (fontSize < 14)
                {
                    fontSize = 14;
                }
                else if (fontSize > 48)
                {
                    fontSize = 48;
                }

                // The label's font is built from the current font name, clamped size and style,
                // and its text color from the symbol color's Win32 RGB value.
                Label lb = new Label
                        {
                            Text = StringLookup.Decrypt("Labels.PreviewLabel", 58977),
                            Font = new Font(t.FontName, fontSize, fontStyle),
                            Anchor = (AnchorStyles.Left | AnchorStyles.Right),
                            Height = 75,
                            TextAlign = ContentAlignment.MiddleCenter,
                            ForeColor = System.Drawing.ColorTranslator.FromWin32(t.Color.Color.RGB),
                        };

                // DropDownControl shows the label and returns once the drop-down closes, so the
                // statistics call below runs after each preview is dismissed.
                editorService.DropDownControl(lb);

                // Records the preview under the LabelClassTextSymbolPreview statistics type
                // through LayerPropertiesExtension.
                LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("labelingProperties.textSymbol.preview", 60780), StatisticsPropertyType.LabelClassTextSymbolPreview);

                // The incoming value is returned on every path, so the editor never alters
                // FontPreviewString.
                return value;
			}
		}
	}
}
