/*
 * Exposes two customizable update-notification settings whose getters and setters read and write
 * the shared Configs.Instance.UpdateNotification object directly, so changes apply immediately.
 * Each attribute supplies a registry key and a value, true or 14.
 */
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "Update Notification")]
    internal sealed class XtUpdateNotificationTool : XtBaseSimpleTool
    {
        #region Constructors

        public XtUpdateNotificationTool()
            : base(Name) { }

        #endregion

        #region Properties

        [XtCustomizableProperty(true, RegistryKey = "CheckNewVersionEnabled")]
        public bool EnableNewVersionCheck {
            get { return Configs.Instance.UpdateNotification.EnableNewVersionCheck; }
            set { Configs.Instance.UpdateNotification.EnableNewVersionCheck = value; }
        }

        /// <summary>
        /// The attribute sets Min = 1 for this value.
        /// </summary>
        [XtCustomizableProperty(14, RegistryKey = "Period", Min = 1)]
        public int CheckPeriod {
            get { return Configs.Instance.UpdateNotification.CheckPeriod; }
            set { Configs.Instance.UpdateNotification.CheckPeriod = value; }
        }

        #endregion
    }
}
