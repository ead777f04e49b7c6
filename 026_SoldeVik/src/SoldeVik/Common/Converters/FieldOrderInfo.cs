/*
 * Pairs a field name with a sort direction, so one entry describes how a single field takes part
 * in ordering.
 */
using SoldeVik.Utils.Configurator.Configs;

namespace SoldeVik.Common.Converters
{
    public class FieldOrderInfo
    {
        private string fieldName;
        private SortOrder sortOrder;

        public string FieldName
        {
            get { return fieldName; }

            set { fieldName = value; }
        }

        public SortOrder SortOrder
        {
            get { return sortOrder; }

            set { sortOrder = value; }
        }
    }
}
