using System;
using System.Reflection;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    public static class StyleHelper
    {
        /// <summary>Включить у контрола двойную буферизацию</summary>
        /// <param name="ctrl">контрол, у которого требуется включить флаг</param>
        /// <exception cref="ArgumentNullException"><paramref name="ctrl"/> is null reference</exception>
        public static void DisableFlicker(Control ctrl)
        {
            if(ctrl == null) throw new ArgumentNullException("ctrl");

            // SetStyle is protected on Control, so it is reached through reflection. If the lookup
            // finds nothing, the control is left unchanged.
            var mi = ctrl.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic);
            if (mi != null)
                mi.Invoke(ctrl, new object[] {ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true});
        }
    }
     
}
