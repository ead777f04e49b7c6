using System;
using System.Diagnostics;
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
    /// <summary>
    /// A statistics property that counts the seconds between StartTracking and StopTracking (an open time).
    /// </summary>
    internal sealed class ITrackable : StatisticsProperty
    {
        private readonly Stopwatch _watch = new Stopwatch();

        public void StartTracking()
        {
            _watch.Restart();
        }

        public void StopTracking()
        {
            if (!_watch.IsRunning)
                return;

            _watch.Stop();
            IncreaseValue((int)Math.Round(_watch.Elapsed.TotalSeconds));
        }
    }
}
