using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Used to select whether the Auto Save Restore action is to Restore the backup, Replace with backup or
    /// neither (i.e. No Action).
    /// </summary>
    [Serializable]
    public enum AutoSaveRestoreActionType { Restore, Replace, No }
} // namespace
