using System;

namespace IxdaVan
{
    // Written from the licence checks that throw them (the CSV exports, DelimitedTextExporter,
    // WeightedThiessenPolygonExecutor): in no file of the first commit.
    internal class HostMismatchException : Exception
    {
    }

    internal class TrialExpiredException : Exception
    {
    }

    internal class SubscriptionExpiredException : Exception
    {
    }

    internal class UnknownUsageTypeException : Exception
    {
    }

    internal class LicenseException : Exception
    {
    }

    internal class UsageException : Exception
    {
    }
}
