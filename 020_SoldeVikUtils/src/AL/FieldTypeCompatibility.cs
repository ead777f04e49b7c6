/*
 * Serializable enumeration of field-type compatibility outcomes: full, none, reduced precision, or
 * conversion to string.
 */
using System;

namespace SoldeVik.Utils.AL
{
    #region FieldTypeCompatibility
    [Serializable]
    public enum FieldTypeCompatibility
    {
        Full = 0,
        None = 1,
        DecreasePrecision = 2,
        ToString = 3
    }
    #endregion
}
