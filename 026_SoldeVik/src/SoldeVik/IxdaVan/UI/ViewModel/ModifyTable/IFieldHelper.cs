/*
 * Supports field editing: it exposes the view style, refreshes the available field types, and
 * reports through a bool plus an out list which properties a field type supports. It also
 * validates a single property of a field.
 */
using System.Collections.Generic;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    public interface IFieldHelper
    {
        FieldsViewStyle ViewStyle { get; }

        void RefreshAvailableFieldTypes();

        bool GetSupportedFieldPropertyTypes(XtFieldType fieldType, out IEnumerable<FieldPropertyType> supportedFieldPropertyTypes);

        void ValidateFieldProperty(XtFieldDescriptorVM field, FieldPropertyType propertyType);
    }
}
