/*
 * Draws a boolean property value as a check box in a property grid cell, checked when the value
 * converts to true.
 */
using System; 
using System.Drawing; 
using System.ComponentModel; 
using System.Drawing.Design; 
using System.Windows.Forms; 
 
namespace IxdaVan  
{ 
    internal class CheckBoxUITypeEditor : UITypeEditor 
    { 
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
        { 
            // The modal style makes the grid offer an edit button; EditValue is not overridden, so
            // the inherited behavior returns the value unchanged.
            return UITypeEditorEditStyle.Modal; 
        } 
 
        public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
        { 
            return true; 
        } 
 
        public override void PaintValue(PaintValueEventArgs e) 
        { 
            ButtonState style; 
            // Convert.ToBoolean treats null as false and throws a FormatException for any string
            // other than true or false.
            bool set = Convert.ToBoolean(e.Value); 
 
            if (set) 
                style = ButtonState.Checked; 
            else 
                style = ButtonState.Normal; 
 
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, style); 
            // Excluding the painted rectangle from the clip keeps later drawing from covering the
            // check box.
            e.Graphics.ExcludeClip(e.Bounds); 
        } 
    } 
}
