/*
 * Numbers field properties 1 to 10 with None = 0, without descriptions or a Serializable
 * attribute.
 */
using System;

namespace SoldeVik.Utils.Configurator.Configs
{
    public enum FieldPropertyType
    {
        None = 0,
        Name = 1,
        Alias = 2,
        Type = 3,
        Length = 4,
        Decimals = 5,
        Scale = 6,
        Default = 7,
        Editable = 8,
        Required = 9,
        Nullable = 10
    }
}
