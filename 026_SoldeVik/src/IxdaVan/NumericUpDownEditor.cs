/*
 * Edits a numeric property in a drop-down NumericUpDown whose bounds, step and decimal places come
 * from the property's MinMaxAttribute. EditValue shows the control through the grid's editor
 * service, and that call blocks until the drop-down closes. It then converts the control's decimal
 * value back to the property's own type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using SoldeVik.IxdaVan.Logging;
using BriteTra.LayerProperties.Attributes;
using Control = System.Windows.Forms.Control;
using NumericUpDown = System.Windows.Forms.NumericUpDown;

namespace IxdaVan
{
    internal class NumericUpDownEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Read-only properties, or a missing instance, fall back to the base style so no
            // drop-down button is shown.
            if (context == null || context.Instance == null || context.PropertyDescriptor.IsReadOnly)
                return base.GetEditStyle(context);
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try {
                if (context == null || context.Instance == null || provider == null)
                    return value;
                var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc == null)
                    return value;
                // Without a MinMaxAttribute there are no bounds to build the control from, so the
                // value is returned as it came in.
                var attribute = (MinMaxAttribute)context.PropertyDescriptor.Attributes[typeof(MinMaxAttribute)];
                if (attribute == null)
                    return value;
                var editor = new NumericUpDown {
                    Size = new Size(60, 120),
                    Minimum = attribute.Min,
                    Maximum = attribute.Max,
                    Increment = attribute.Increment,
                    DecimalPlaces = attribute.DecimalPlaces,
                    Value = attribute.PutInRange(value)
                };
                edSvc.DropDownControl(editor);
                context.OnComponentChanged();
                // Whatever the control holds when the drop-down closes is returned, for example a
                // decimal 12.5 becomes a double 12.5 for a double property. Convert.ChangeType
                // throws for a type it cannot convert to, and that ends in the catch with the old
                // value kept.
                value = Convert.ChangeType(editor.Value, context.PropertyDescriptor.PropertyType);
                return value;
            } catch (Exception ex) {
                Logger.Error(ex, @"Failed editing the life of conflict detection.");
            }
            return value;
        }
    }
}
