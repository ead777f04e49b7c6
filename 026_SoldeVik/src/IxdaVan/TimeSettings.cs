/*
 * Holds the two choices RegistryTimeStore uses to encode a timestamp: whether to work in UTC, and
 * how many seconds one stored unit spans. Default uses UTC with 600-second units.
 */
using System;

namespace IxdaVan
{
    public sealed class TimeSettings
    {
        public TimeSettings(bool useUtc, int secondsPerUnit)
        {
            UseUtc = useUtc;
            _secondsPerUnit = secondsPerUnit;
        }

        public static TimeSettings Default = new TimeSettings(true, 600);

        public readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly int _secondsPerUnit;

        public bool UseUtc { get; private set; }

        public int SecondsPerUnit
        {
            get { return _secondsPerUnit; }
        }
    }
}
