/*
 * Turns on AllPaintingInWmPaint and OptimizedDoubleBuffer for any control by invoking its
 * protected SetStyle through reflection; if that method cannot be found, the control is left
 * unchanged.
 */
using System.Reflection;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public static class StyleHelper
    {
        public static void DisableFlicker(Control ctrl)
        {
            MethodInfo setStyleMethod = ctrl.GetType().GetMethod(
              "SetStyle",
              BindingFlags.Instance | BindingFlags.NonPublic);

            if (setStyleMethod != null)
            {
                setStyleMethod.Invoke(
                  ctrl,
                  new object[]{
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, 
                true});
            }
        }
    }
}
