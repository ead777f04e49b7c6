/*
 * Color table that swaps the tool strip and image margin gradients for three fixed colors when the
 * visual style's text control border equals one of two schema colors, and otherwise returns the
 * ProfessionalColors values. The renderer uses this table and skips the menu item background for
 * disabled items.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
    public class VS2005ColorTable : ProfessionalColorTable {

	    #region Overridden propiertyes

	    public override Color ToolStripGradientBegin {
		    get { return UseOverride ? m_GradientBeginColor : ProfessionalColors.ToolStripGradientBegin; }
	    }
	    public override Color ToolStripGradientEnd {
		    get { return UseOverride ? m_GradientEndColor : ProfessionalColors.ToolStripGradientEnd; }
	    }
	    public override Color ToolStripGradientMiddle {
		    get { return UseOverride ? m_GradientMiddleColor : ProfessionalColors.ToolStripGradientMiddle; }
	    }

	    /// <summary>
	    /// The image margin reuses the same three colors as the tool strip gradient.
	    /// </summary>
	    public override Color ImageMarginGradientBegin {
		    get { return UseOverride ? m_GradientBeginColor : ProfessionalColors.ToolStripGradientBegin; }
	    }
	    public override Color ImageMarginGradientEnd {
		    get { return UseOverride ? m_GradientEndColor : ProfessionalColors.ToolStripGradientEnd; }
	    }
	    public override Color ImageMarginGradientMiddle {
		    get { return UseOverride ? m_GradientMiddleColor : ProfessionalColors.ToolStripGradientMiddle; }
	    }

	    #endregion

	    /// <summary>
	    /// Recomputed on every property read; each read also writes the result into the base
	    /// UseSystemColors property.
	    /// </summary>
	    private bool UseOverride {
		    get { return UseSystemColors = VisualStyleInformation.TextControlBorder == BlueSchema ||
								    VisualStyleInformation.TextControlBorder == GreenSchema; }
	    }


	    private static readonly Color BlueSchema = Color.FromArgb(255, 127, 157, 185);
	    private static readonly Color GreenSchema = Color.FromArgb(255, 164, 185, 127);

	    private readonly Color m_GradientBeginColor = Color.FromArgb(254, 254, 251);
	    private readonly Color m_GradientEndColor = Color.FromArgb(189, 189, 163);
	    private readonly Color m_GradientMiddleColor = Color.FromArgb(236, 231, 224);

    }

    public class ToolStripVS2005Renderer : ToolStripProfessionalRenderer {
	    public ToolStripVS2005Renderer() : base(new VS2005ColorTable()) {}

	    /// <summary>
	    /// Disabled items get no background drawn, so hovering over them shows no highlight.
	    /// </summary>
	    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
		    if (e.Item.Enabled)
			    base.OnRenderMenuItemBackground(e);
	    }
	}
}
