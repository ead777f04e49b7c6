/*
 * Kinds of grid actions, from full updates to context-menu paste.
 */
namespace SoldeVik.AttributeInfo.Independent.Enums
{
    internal enum ActionType
    {
        UpdatingFull = 0,
        ChangeSelectedRows = 1,
        ChangeShowingMode = 2,
        DeleteRows = 3,
        ChangeColumnOrder = 4,
        ContextMenuPaste = 5,
    }
}
