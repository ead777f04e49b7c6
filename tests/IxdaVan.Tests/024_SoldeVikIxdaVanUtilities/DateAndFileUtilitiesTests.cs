using System;
using System.IO;
using SoldeVik.IxdaVan.Utilities;
using Xunit;

namespace IxdaVan.Tests.Utilities
{
    public class DateAndFileUtilitiesTests
    {
        [Fact]
        public void StartOfDayAndMonthKeepTheKind()
        {
            var time = new DateTime(2024, 5, 17, 13, 45, 10, DateTimeKind.Utc);

            Assert.Equal(new DateTime(2024, 5, 17, 0, 0, 0, DateTimeKind.Utc), DateTimeUtilities.StartOfDay(time));
            Assert.Equal(DateTimeKind.Utc, DateTimeUtilities.StartOfMonth(time).Kind);
            Assert.Equal(new DateTime(2024, 5, 1), DateTimeUtilities.StartOfMonth(time));
            Assert.Equal(DateTimeUtilities.UnixEpoch.AddSeconds(1.5), DateTimeUtilities.FromUnixTimeMilliseconds(1500));
        }

        [Fact]
        public void TempFileIsCreatedWithTheExtension()
        {
            var path = FileUtilities.GetTempFileName("emf");
            try
            {
                Assert.True(File.Exists(path));
                Assert.Equal(".emf", Path.GetExtension(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
