/*
 * Enumerates add-in groups: Default is 0, First is 1, and Last takes the next value, 2.
 */
namespace SoldeVik.Utils.Configurator.Configs.Interfaces
{
    public enum AddInGroup
    {
        Default = 0,
        First = 1,
        Last
    }
}
