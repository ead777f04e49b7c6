/*
 * Serializable edit modes for a field property, explicitly numbered from 0 to 3.
 */
using System;

namespace SoldeVik.IxdaVan.UI.View
{
    [Serializable]
    public enum FieldPropertyEditMode
    {
        Number = 0,
        Text = 1,
        Flag = 2,
        List = 3
    }
}
