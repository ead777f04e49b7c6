// Part 026, BriteTra: the CSV exports (plain and with coordinates) of a table stay behind its licence check.
using System;
using System.IO;
using BriteTra.Executors;
using IxdaVan.Tests.SoldeVikCommon;
using Xunit;

namespace IxdaVan.Tests.BriteTra
{
    public class CsvExportTests
    {
        [Fact]
        public void WithoutALicenceTheExportIsRefusedAndWritesNoFile()
        {
            foreach (var executor in new ExportAttributesToCsvFileExecutor[] { new ExportAttributesToCsvFileExecutor(), new ExportAdditionalAttributesToCsvFileExecutor() })
            {
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
                executor.DataSource = new ExportAttributesDataSource(new MemoryTable(MemoryTable.Field("NAME")).Add("a"));
                executor.FileName = file;
                executor.SourceName = "t";
                Assert.ThrowsAny<Exception>(() => executor.Execute());
                Assert.False(File.Exists(file));
            }
        }
    }
}
