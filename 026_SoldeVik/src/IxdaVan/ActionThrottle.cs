/*
 * Rate-limits an action so that it runs at most once per configured interval of UTC time, silently
 * dropping calls that arrive too soon.
 */
using System;

using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    internal sealed class ActionThrottle
    {
        /// <summary>
        /// The last-run time starts at construction, so any call made within the first interval is
        /// skipped as well.
        /// </summary>
        private readonly TimeSpan interval; private DateTime lastInvoked = DateTime.UtcNow;
        public ActionThrottle(double ms)
        {
            interval = TimeSpan.FromMilliseconds(ms);
        }
        public void InvokeIfElapsed(Action action)
        {
            var elapsed = DateTime.UtcNow - lastInvoked >= interval;
            if (!elapsed)
            {
                return;
            }
            action.Invoke();
            // The timestamp is taken after the action returns, so the next interval is measured
            // from when the action finished rather than when it started.
            lastInvoked = DateTime.UtcNow;
        }
    }
}
