/*
 * Raises the Changed event about once per second while started, driven by a Windows Forms timer
 * whose Tick handler forwards to OnChanged. Start and Stop log their outcome and swallow any
 * exception rather than passing it to the caller.
 */
using System;
using System.Windows.Forms;

using SoldeVik.IxdaVan.Logging; 

namespace IxdaVan
{
    /// <summary>
    /// Provides a periodic event
    /// </summary>
    internal class AutoRefresher
    {
        public event EventHandler Changed;
        /// <summary>
        /// A Windows Forms timer raises Tick through the message loop of the UI thread, so
        /// subscribers run on that thread; it starts disabled, so no events fire until Start.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer
        {
            Interval = 1000,
            Enabled = false
        };


        public AutoRefresher()
        {
            timer.Tick += Timer_Tick;
        }
        void Timer_Tick(Object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        protected virtual void OnChanged(EventArgs e)
        {
            // The handler list is copied to a local first so an unsubscribe between the null check
            // and the call cannot turn it into a null invocation.
            var temp = Changed;
            if (temp != null)
                temp(this, EventArgs.Empty);
        }

        public void Start()
        {
            // Stopping first means a repeated Start restarts the one-second countdown from zero.
            Stop();

            try
            {
                timer.Start();
                Logger.Info("{0} Ticker Started");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "caught exception starting 'ticker'");
            }
        }

        public void Stop()
        {
            try
            {
                timer.Stop();
                Logger.Info("{0} Ticker Stopped");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "caught exception stopping 'ticker'");
            }
        }
    }

} // end IxdaVan namespace
