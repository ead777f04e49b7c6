/*
 * Mutable record of one statistics entry: product, tool and property identity plus an untyped
 * value.
 */
namespace SoldeVik.IxdaVan.Statistics
{
    public interface IStatisticsValue
    {
        string ProductName { get; set; }
        string ProductVersion { get; set; }
        string ToolName { get; set; }
        string PropertyName { get; set; }
        string PropertyGroup { get; set; }
        object Value { get; set; }
    }
}
