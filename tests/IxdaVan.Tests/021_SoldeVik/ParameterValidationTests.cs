// Part 021: a tool's file parameter validated by its rules (XtParameterValidator).
using System.IO;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using Xunit;

namespace IxdaVan.Tests.Core
{
    public class ParameterValidationTests
    {
        private static IXtValidationResult Validate(string path)
        {
            var parameter = new XtFileParameter("Export2Text", "out_file");
            parameter.GpParameter.AddType("txt");
            parameter.FullName = path;
            return XtParameterValidator.Validate(parameter);
        }

        [Fact]
        public void InputFileIsCheckedForExistenceAndExtension()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string good = Path.Combine(dir, "points.txt"), wrongType = Path.Combine(dir, "points.csv");
            File.WriteAllText(good, "x;y");
            File.WriteAllText(wrongType, "x;y");

            Assert.False(Validate(good).HasErrors);
            Assert.True(Validate(Path.Combine(dir, "missing.txt")).HasError(XtErrorType.UnknownError));
            Assert.True(Validate(wrongType).HasError(XtErrorType.UnknownError));
            Assert.False(Validate("").HasErrors);
        }
    }
}
