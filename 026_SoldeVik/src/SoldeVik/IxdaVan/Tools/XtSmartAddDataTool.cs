/*
 * Exposes two customizable settings whose getters and setters read and write
 * Configs.Instance.SmartAddData directly. The tool therefore keeps no state of its own, and
 * instances share whatever that configuration holds. The attributes also attach registry key names
 * to the tool and to each property.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Tools
{
    [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableTool(SoldeVik.IxdaVan.Tools.Customization.XtCustomizableToolAttribute.Group.Components, RegistryKey = "SoldeVik_SmartAddDataCmd")]
    public sealed class XtSmartAddDataTool : XtBaseSimpleTool
    {
        public XtSmartAddDataTool() : base(global::IxdaVan.StringLookup.Decrypt("", 59672))
        { }

        #region Configurable Properties

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(RegistryKey = "GxFilters", SpecialCustomizableProperty = SoldeVik.IxdaVan.Tools.Customization.XtSpecialCustomizablePropertyType.SmartAddDataFilters, DefaultValueGetterName = "GetDefaultFilters")]
        public Dictionary<string, IList<string>> Filters
        {
            get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.SmartAddData.Filters; }
            set { SoldeVik.Utils.Configurator.Configs.Configs.Instance.SmartAddData.Filters = value; }
        }

        /// <summary>
        /// Nothing here calls this method; it is referenced only by the string in
        /// DefaultValueGetterName, so renaming it means changing that string too. It returns
        /// DictionaryPropertyDescriptor.DefaultFilters.
        /// </summary>
        private static object GetDefaultFilters()
        {
            return global::IxdaVan.DictionaryPropertyDescriptor.DefaultFilters;
        }

        /// <summary>
        /// Given false, and unlike Filters it sets ApplyOn to OpenOrNewDocument.
        /// </summary>
        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(false, RegistryKey = "ReplaceDefaultAddDataInContextMenu", ApplyOn = SoldeVik.IxdaVan.Tools.Customization.XtCustomizablePropertyApplyOnType.OpenOrNewDocument)]
        public bool ReplaceInTOCContextMenu
        {
            get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.SmartAddData.ReplaceInTOCContextMenu; }
            set { SoldeVik.Utils.Configurator.Configs.Configs.Instance.SmartAddData.ReplaceInTOCContextMenu = value; }
        }

        #endregion
    }
}
