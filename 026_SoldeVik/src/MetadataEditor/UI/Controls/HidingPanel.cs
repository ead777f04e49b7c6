/*
 * A collapsible panel with a clickable gradient header label that switches the panel between its
 * full auto-sized height and a fixed 32-pixel strip. Clicking the header calls Toggle, which saves
 * the current size before collapsing and restores it on expanding. The IsHidden setter goes
 * through the same method, so the flag and the size stay in step. The header label paints its own
 * gradient background and 3D border, and hover events switch that border between flat and
 * adjusted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MetadataEditor.UI.Controls
{
    public class HidingPanel : Panel
    {
        bool isHidden;
        /// <summary>
        /// The size captured just before collapsing. It is only meaningful while the panel is
        /// hidden and holds the default size until the first collapse.
        /// </summary>
        Size expandedSize;
        LabelGradient headerLabel;

        #pragma warning disable 

        public override string Text
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        public bool IsHidden
        {
            get { return isHidden; }
            set
            {
                // Toggling only on a real change keeps a repeated assignment from overwriting the
                // saved size with the collapsed one.
                if (isHidden != value)
                    Toggle();
            }
        }

        public HidingPanel()
        {
            headerLabel = new LabelGradient();
            headerLabel.MouseEnter += OnHeaderMouseEnter;
            headerLabel.BackColor = Color.FromArgb(0xdf, 0xee, 0xdd);
            headerLabel.MouseLeave += OnHeaderMouseLeave;
            headerLabel.GradientMode = LinearGradientMode.Vertical;
            headerLabel.Click += OnHeaderClick;
            Controls.Add(headerLabel);
            headerLabel.BorderStyle3D = Border3DStyle.Adjust;
            headerLabel.Cursor = Cursors.Hand;
            headerLabel.Location = new Point(14, 4);
            headerLabel.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            // Width minus 28 combined with X = 14 leaves a 14-pixel margin on each side, and the
            // anchor keeps those margins as the panel is resized.
            headerLabel.Size = new Size(Width - 28, 23);
            headerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            headerLabel.ForeColor = Color.FromArgb(0x26, 0x44, 0x22);
            headerLabel.SecondGradientColor = Color.FromArgb(0xdf, 0xee, 0xdd);
            headerLabel.FirstGradientColor = Color.FromArgb(0x3f, 0x9e, 0x5e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // GrowOnly lets the panel grow to fit its children but never shrink below its current
            // size.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowOnly;
            base.OnHandleCreated(e);
        }

        void OnHeaderMouseEnter(object sender, EventArgs e)
        {
            headerLabel.BorderStyle3D = Border3DStyle.Flat;
        }

        void OnHeaderMouseLeave(object sender, EventArgs e)
        {
            headerLabel.BorderStyle3D = Border3DStyle.Adjust;
        }

        void OnHeaderClick(object sender, EventArgs e)
        {
            Toggle();
        }

        #pragma warning restore 

        void Toggle()
        {
            if (isHidden)
            {
                // AutoSize is switched back on before the size is restored, so the panel can still
                // grow if its children now need more room.
                AutoSize = true;
                Size = expandedSize;
                isHidden = false;
            }
            else
            {
                // Auto-sizing must be off first, or the panel would grow back to fit its children
                // right after being shrunk.
                AutoSize = false;
                expandedSize = Size;
                // With the header at Y = 4 and 23 pixels tall (4 + 23 = 27), a height of 32 keeps
                // the whole header visible with 5 pixels to spare.
                Size = new Size(Width, 32);
                isHidden = true;
            }
        }
    }

    class LabelGradient : Label
    {
        /// <summary>
        /// These initial values match the DefaultValue attributes below, so the designer treats
        /// unchanged properties as defaults.
        /// </summary>
        Border3DStyle borderStyle3D = Border3DStyle.Bump;
        Color firstGradientColor = Color.White;
        Color secondGradientColor = Color.Blue;
        LinearGradientMode gradientMode = LinearGradientMode.ForwardDiagonal;

        [Category("Appearance")]
        [Description("The first gradient color.")]
        [DefaultValue(typeof(Color), "White")]
        public Color FirstGradientColor
        {
            get { return firstGradientColor; }
            set
            {
                firstGradientColor = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("The second gradient color.")]
        [DefaultValue(typeof(Color), "Blue")]
        public Color SecondGradientColor
        {
            get { return secondGradientColor; }
            set
            {
                secondGradientColor = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("Gradient Mode")]
        [DefaultValue(typeof(LinearGradientMode), "ForwardDiagonal")]
        public LinearGradientMode GradientMode
        {
            get { return gradientMode; }
            set
            {
                gradientMode = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("BorderStyle")]
        [DefaultValue(typeof(Border3DStyle), "Bump")]
        public Border3DStyle BorderStyle3D
        {
            get { return borderStyle3D; }
            set
            {
                borderStyle3D = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get { return default(Color); }
            set { }
        }

        /// <summary>
        /// The whole client area is filled with the gradient, and the border is then drawn over the
        /// same bounds. Each appearance setter calls Invalidate, so a change repaints through this
        /// method.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            Graphics graphics = pevent.Graphics;
            Rectangle bounds = new Rectangle(0, 0, Width, Height);
            using (LinearGradientBrush brush =
                new LinearGradientBrush(bounds, FirstGradientColor, SecondGradientColor, GradientMode))
            {
                graphics.FillRectangle(brush, bounds);
            }

            ControlPaint.DrawBorder3D(graphics, bounds, BorderStyle3D);
        }
    }
}
