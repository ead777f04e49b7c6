// Part 026, BriteTra: the CSV export of a table stays behind its licence check.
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
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            var executor = new ExportAttributesToCsvFileExecutor
            {
                DataSource = new ExportAttributesDataSource(new MemoryTable(MemoryTable.Field("NAME")).Add("a")),
                FileName = file,
                SourceName = "t"
            };
            Assert.ThrowsAny<Exception>(() => executor.Execute());
            Assert.False(File.Exists(file));
        }
    }
}
