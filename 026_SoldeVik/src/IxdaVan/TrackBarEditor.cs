/*
 * Edits an integer-like property with a drop-down TrackBar bounded by the property's
 * MinMaxAttribute. EditValue builds the slider and shows it through the grid's editor service
 * until the drop-down closes. It writes the slider position back, converted to the property's
 * type, only when the user scrolled and did not press Escape. Two local flags, set by the Scroll
 * and PreviewKeyDown handlers during the blocking DropDownControl call, carry that outcome.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SoldeVik.IxdaVan.Logging;
using BriteTra.LayerProperties.Attributes;
using Control = System.Windows.Forms.Control;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using TrackBar = System.Windows.Forms.TrackBar;

namespace IxdaVan
{
    internal class TrackBarEditor : UITypeEditor
    {
        /// <summary>
        /// One tooltip belongs to each editor instance and is reused for every drop-down it opens;
        /// the delays are in milliseconds.
        /// </summary>
        private readonly ToolTip _tooltip = new ToolTip
        {
            AutoPopDelay = 5000,
            InitialDelay = 1000,
            ReshowDelay = 500,
            ShowAlways = true
        };

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null ||
                context.PropertyDescriptor.IsReadOnly)
            {
                return base.GetEditStyle(context);
            }
            else
            {
                return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try
            {
                if (context != null && context.Instance != null &&
                    provider != null)
                {
                    IWindowsFormsEditorService edSvc =
                        (IWindowsFormsEditorService) provider.GetService(
                            typeof(IWindowsFormsEditorService));
                    if (edSvc != null)
                    {
                        MinMaxAttribute mmAttri =
                            (MinMaxAttribute) context.PropertyDescriptor.Attributes[
                                typeof(MinMaxAttribute)];
                        if (mmAttri != null)
                        {
                            var valueChanged = false;
                            // Bounds and step are rounded to int with Convert.ToInt32. A null
                            // value starts at the truncated midpoint, for example Min 0 and Max 25
                            // give 12. Ticks fall every tenth of the range, rounded, so 2.5 here
                            // becomes 2 because Convert rounds halves to even.
                            TrackBar trackBar = new TrackBar
                            {
                                Size = new Size(60, 50),
                                Minimum = Convert.ToInt32(mmAttri.Min),
                                Maximum = Convert.ToInt32(mmAttri.Max),
                                SmallChange = Convert.ToInt32(mmAttri.Increment),
                                Value = value != null ? Convert.ToInt32(mmAttri.PutInRange(value)) : (int) ((mmAttri.Min + mmAttri.Max) / 2M),
                                TickStyle = TickStyle.BottomRight,
                                TickFrequency = Convert.ToInt32((mmAttri.Max - mmAttri.Min) / 10M)
                            };
                            // Each scroll shows the current position as a tooltip and marks the
                            // edit as real; opening and closing the drop-down without scrolling
                            // leaves the value untouched.
                            trackBar.Scroll += (s, e) =>
                            {
                                _tooltip.SetToolTip(trackBar,
                                    trackBar.Value.ToString(CultureInfo.InvariantCulture));
                                valueChanged = true;
                            };
                            bool escPressed = false;
                            // Escape cancels the edit: the flag set here stops the write-back
                            // below.
                            trackBar.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs e)
                            {
                                if (e.KeyCode == Keys.Escape)
                                    escPressed = true;
                            };
                            edSvc.DropDownControl(trackBar);
                            // The change notification is raised however the drop-down closed, even
                            // when the value is then kept.
                            context.OnComponentChanged();
                            if (valueChanged && !escPressed)
                            {
                                value = Convert.ChangeType(trackBar.Value, context.PropertyDescriptor.PropertyType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed editing the conflict detection tolerance.");
            }

            return value;
        }
    }
}
