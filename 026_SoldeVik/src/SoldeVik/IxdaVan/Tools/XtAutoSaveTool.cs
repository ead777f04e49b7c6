/*
 * Exposes ArcMap auto-save settings (on/off flag, period in minutes, target folder) as
 * customizable tool properties. Each property holds no state of its own and reads or writes the
 * shared configuration instance directly. The folder is checked by writing and removing a probe
 * file.
 */
using System;
using System.IO;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "Auto Save MXD")]
    internal sealed class XtAutoSaveTool : XtBaseSimpleTool
    {
        public XtAutoSaveTool()
            : base(I18n.GetString("ArcMap.Tool.AutoSaveMxd.Caption"))
        {
        }

        [XtCustomizableProperty(false, RegistryKey = "AutoSaveEnabled")]
        public bool EnableAutoSave
        {
            get { return Configurator.Configs.Configs.Instance.AutoSave.EnableAutoSave; }
            set { Configurator.Configs.Configs.Instance.AutoSave.EnableAutoSave = value; }
        }

        [XtCustomizableProperty(10, RegistryKey = "Period", Min = 1)]
        public int PeriodInMinutes
        {
            get { return Configurator.Configs.Configs.Instance.AutoSave.PeriodInMinutes; }
            set { Configurator.Configs.Configs.Instance.AutoSave.PeriodInMinutes = value; }
        }

        [XtCustomizableProperty("", RegistryKey = "Directory",
                                SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.Directory,
                                ValidatorName = "ValidateFolder")]
        public string Folder
        {
            get { return Configurator.Configs.Configs.Instance.AutoSave.Folder; }
            set { Configurator.Configs.Configs.Instance.AutoSave.Folder = value; }
        }

        /// <summary>
        /// Returns null to accept the value or a localized message to reject it. It is bound only
        /// through the ValidatorName string, so a rename must update that string too.
        /// </summary>
        private static string ValidateFolder(object folder)
        {
            var path = folder as string;
            // A non-string value gives a null path, which is accepted just like an empty one.
            if (string.IsNullOrEmpty(path))
                return null;
            try
            {
                string file = Path.Combine(path, Path.GetRandomFileName());
                // The stream must be disposed before deleting, or the still-open probe file would
                // make Delete throw and the folder would be rejected.
                using(File.Create(file))
                {
                }
                File.Delete(file);
                return null;
            }
            catch (Exception)
            {
                return I18n.GetString("Msg.InvalidFolderMessage");
            }
        }
    }
}
