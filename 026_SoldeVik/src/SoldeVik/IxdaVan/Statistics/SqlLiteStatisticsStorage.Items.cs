using System;

namespace SoldeVik.IxdaVan.Statistics
{
    public partial class SqlLiteStatisticsStorage
    {
        /// <summary>
        /// Adds one statistics row; a whole number or flag goes to IntValue, a real number to DoubleValue, the rest as text.
        /// </summary>
        private static void AddStatisticsItem(StatisticsEntities db, Product product, Tool tool, Property property,
            PropertyGroup propertyGroup, object value, DateTime dateTime)
        {
            var item = new Statistic
            {
                Product = product,
                Tools = tool,
                Properties = property,
                PropertyGroup = propertyGroup,
                DateUTC = dateTime
            };

            if (value is int || value is long || value is bool)
                item.IntValue = Convert.ToInt64(value);
            else if (value is double)
                item.DoubleValue = (double)value;
            else if (value != null)
                item.TextValue = value.ToString();

            db.Statistics.Add(item);
        }
    }
}
