/*
 * Builds one JSON statistics package from a date range, version strings and a stream of statistics
 * values. Each non-null value is fed into a StatisticsPropertyCatalog, whose built result becomes
 * the package items. The package is then serialized with JsonExtensions.ToJson and a looked-up
 * date format. Any exception along the way is logged and turned into an empty string, so callers
 * must treat empty as failure.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    sealed class StatisticsExporter : StatisticsExporterBase
    {
        public string BuildPackageJson(DateTime startDate, DateTime endDate,
                                    string productVersion, string osVersion, String version, IEnumerable<IStatisticsValue> statisticValues)
        {
            string result;

            try
            {
                Logger.Info(StringLookup.Decrypt("", 60413));

                var package = new StatisticsPackage() {
                    ProductName = StringLookup.Decrypt("", 58550),
                    ProductVersion = productVersion,
                    DataBaseSchemaVersion = StringLookup.Decrypt("", 58302),
                    JsonSerializerVersion = StringLookup.Decrypt("", 58302),
                    DateSent = DateTime.Now,
                    StartDate = startDate.ToLocalTime(),
                    EndDate = endDate.ToLocalTime(),
                    ArcGISVersion = version,
                    OSVersion = osVersion
                };

                var propertyCatalog = new StatisticsPropertyCatalog();

                // A null statisticValues throws here, which the catch below turns into an empty
                // result.
                foreach (var item in statisticValues)
                {
                    if (item != null)
                        propertyCatalog.ApplyStatisticsValue(item);
                }

                package.Items = propertyCatalog.BuildToolStatistics();


                var json = package.ToJson(new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings()
                {
                    EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never,
                    DateTimeFormat = new System.Runtime.Serialization.DateTimeFormat(StringLookup.Decrypt("", 60071))
                });

                Logger.Info(StringLookup.Decrypt("", 59111));


                result = json;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, StringLookup.Decrypt("", 61323));
                result = string.Empty;
            }

            return result;

        }
    }
}
