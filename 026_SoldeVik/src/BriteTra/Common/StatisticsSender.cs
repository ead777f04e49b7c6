/*
 * Sends a statistics XML string to the statistics web service. The string is converted to UTF-16
 * bytes, encoded with a CompKey built from the static key, and passed to SaveStatistics, and the
 * service client is disposed afterward.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using ObriNo.Licensing.Core;
using BriteTra.SendStatisticsService;

namespace BriteTra.Common
{
    /// <summary>
    /// Utilities class. Send statistics to the server via web-service.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A1358444-5358-4fe9-A08B-6BCE38EEE330")]
    public sealed class StatisticsSender : IStatisticsSender
    {
        private static readonly byte[] StatisticsKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public StatisticsSender()
        {
        }

        public void Send(string xml)
        {
            // A null string throws before any encoding or service call.
            if (xml == null)
                throw new ArgumentNullException("xml");
            byte[] sourceBytes = Encoding.Unicode.GetBytes(xml);
            CompKey compKey = new CompKey(StatisticsKey);
            byte[] encodedBytes = compKey.Encode(sourceBytes);
            using (var svc = new SoldeVikStatistics())
                svc.SaveStatistics(encodedBytes);
        }
    }
}
