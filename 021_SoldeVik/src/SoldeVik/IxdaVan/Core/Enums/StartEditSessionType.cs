/*
 * Gives three start-edit-session options: open all, continue with the current session, or do
 * nothing. Each is tagged with localized name and description keys from EnumRes.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum StartEditSessionType
    {
        /// <summary>
        /// OpenAll is value 0, so it is the choice an unassigned field falls back to.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "StartEditSessionType_OpenAll"), DescriptionLocalizable(typeof(EnumRes), "StartEditSessionType_OpenAll_Description")]
        OpenAll,
        [DisplayNameLocalizable(typeof(EnumRes), "StartEditSessionType_ContinueWithCurrent"), DescriptionLocalizable(typeof(EnumRes), "StartEditSessionType_ContinueWithCurrent_Description")]
        ContinueWithCurrent,
        [DisplayNameLocalizable(typeof(EnumRes), "StartEditSessionType_DoNothing"), DescriptionLocalizable(typeof(EnumRes), "StartEditSessionType_DoNothing_Description")]
        DoNothing
    }
}
