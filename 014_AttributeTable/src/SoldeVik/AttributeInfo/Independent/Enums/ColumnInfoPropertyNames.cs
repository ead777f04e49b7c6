/*
 * Names of column properties, from alias to read-only state.
 */
namespace SoldeVik.AttributeInfo.Independent.Enums
{
    public enum ColumnInfoPropertyNames
    {
        FieldAlias = 0,
        IndexDisplayed = 1,
        IsEditable = 2,
        IsNullable = 3,
        Visible = 4,
        Highlighted = 5,
        ComboBoxItemList = 6,
        Readonly = 7,
    }
}
