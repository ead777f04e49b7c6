/*
 * Numeric parameter with bounds, interval and format. Value is nullable, so it can hold no number.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtNumericParameter : IXtParameter {
        double Minimum { get; set; }
        double Maximum { get; set; }
        string NumericFormat { get; set; }
        double? Value { get; set; }
        double Interval { get; set; }
    }
}
