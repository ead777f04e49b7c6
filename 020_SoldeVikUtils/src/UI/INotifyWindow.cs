/*
 * Window contract with Show, which takes an owner handle as IntPtr, Close, and a Closed event.
 */
using System;

namespace SoldeVik.Utils.UI
{
    public interface INotifyWindow
    {
        event EventHandler Closed;
        void Show(IntPtr owner);
        void Close();
    }
}
