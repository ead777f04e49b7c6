// Part 026: the suite's licence (SoldeVik.Common.Licensing.License) and the protection's licence that it reads.
using System;
using System.Collections.Generic;
using System.Reflection;
using ObriNo.Licensing.Core;
using Xunit;
using SuiteLicense = SoldeVik.Common.Licensing.License;

namespace IxdaVan.Tests.SoldeVikCommonLicensing
{
    public class LicenseTests
    {
        // A protection record holding licence fields by their numbers (1 user, 2 expiration date, 9 type,
        // 11 use expiration date, 12 host id, 13 host id needed, 15 maintenance end, 17 usage type, 18 extra days).
        private sealed class Record : ILicenseRecord
        {
            public readonly Dictionary<int, object> Values = new Dictionary<int, object>();
            public object ReadValue(int index) => Values[index];
            public Guid GetId() => Guid.Empty;
            public bool IsValid() => true;
            public void Write(string name, byte[] data, ILicenseStore store) { }
            public byte[] Encrypt(byte[] data) => data;
            public byte[] GetKey() => new byte[0];
            public bool IsExpired() => false;
            public bool Equals(ILicenseRecord other) => ReferenceEquals(this, other);
            public LicenseStatus GetStatus(string name) => throw new KeyNotFoundException();
            public LicenseMode GetMode() => default(LicenseMode);
            public object ReadText(string name) => null;
        }

        private static License Open(LicenseType type, DateTime? expires, LicenseUsageType? usage = null, Action<Record> more = null)
        {
            var record = new Record();
            record.Values[9] = (int)type;
            if (expires != null)
            {
                record.Values[2] = expires.Value;
                record.Values[11] = true;
            }
            if (usage != null)
                record.Values[17] = (int)usage.Value;
            more?.Invoke(record);
            return (License)System.Activator.CreateInstance(typeof(License), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { record, new ProtectionInfo(), LicenseState.Active }, null);
        }

        [Fact]
        public void WithoutAnInstalledLicenceNoCheckPassesAndNothingIsRead()
        {
            foreach (var license in new[] { SuiteLicense.TimeLimitedLicense, SuiteLicense.GpTimeLimitedLicense })
            {
                Assert.Null(license.Lic);
                Assert.False(license.Check());
                Assert.False(license.Check(freeLicense: true));
                Assert.False(license.Trial);
                Assert.Equal(0, license.DaysLeft);
                Assert.Null(license.ExpirationDate);
                Assert.False(license.CanUninstallCurrentLicense());
            }
        }

        [Fact]
        public void DaysLeftRunToTheExpirationDateAndAnExpiredLicenceHasNone()
        {
            var running = Open(LicenseType.Trial, DateTime.UtcNow.AddDays(10));
            Assert.InRange(running.DaysLeft.Value.TotalDays, 9.9, 10);
            Assert.Equal(LicenseUsageType.Perpetual, running.UsageType);
            Assert.False(running.Expired);

            var expired = Open(LicenseType.Trial, DateTime.UtcNow.AddDays(-1), more: r => r.Values[18] = 3);
            Assert.Equal(TimeSpan.Zero, expired.DaysLeft);
            Assert.True(expired.Expired);
            Assert.InRange(expired.ExtraDaysLeftByUsageType.Value.TotalDays, 1.9, 2);

            Assert.Null(Open(LicenseType.Single, null).DaysLeft);
            Assert.False(Open(LicenseType.Single, null).Expired);
        }

        [Fact]
        public void ASubscriptionRunsToItsMaintenanceEndAndADemoIsOneByDefault()
        {
            var subscription = Open(LicenseType.Single, DateTime.UtcNow.AddDays(100), LicenseUsageType.Subscription,
                r => r.Values[15] = DateTime.UtcNow.AddDays(-2));
            Assert.Equal(TimeSpan.Zero, subscription.DaysLeftByUsageType);
            Assert.True(subscription.Expired);

            Assert.Equal(LicenseUsageType.Subscription, Open(LicenseType.Demo, null).UsageType);
            Assert.Equal(TimeSpan.Zero, Open(LicenseType.Single, null, LicenseUsageType.None).DaysLeftByUsageType);
        }

        [Fact]
        public void ALicenceBoundToAnotherHostHasNoDaysLeft()
        {
            var license = Open(LicenseType.Single, DateTime.UtcNow.AddDays(10), more: r =>
            {
                r.Values[13] = true;
                r.Values[12] = Environment.MachineName.GetHashCode() + 1;
            });

            Assert.Equal(TimeSpan.Zero, license.DaysLeft);
            Assert.True(license.Expired);
        }

        [Fact]
        public void UpdatingALicenceAsksTheActivationServiceWhichRefuses()
        {
            var license = Open(LicenseType.Single, DateTime.UtcNow.AddDays(10));

            var refusal = Assert.ThrowsAny<Exception>(() => license.Update());
            Assert.Equal("IxdaVan.ActivationException", refusal.GetType().FullName);
            Assert.Equal("Connection error", refusal.Message);
        }
    }
}
