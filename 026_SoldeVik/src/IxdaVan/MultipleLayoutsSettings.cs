using System;
using Microsoft.Win32;
using ConfigStore = SoldeVik.Utils.AL;

namespace IxdaVan
{
  /// <summary>
  /// Registry utils.
  /// </summary>
  internal static class MultipleLayoutsSettings
  {
    #region Constants

    /// <summary>
    /// Конфигурационный ключ Multiple layouts.
    /// </summary>
    internal const string MultipleLayoutsKeyName = "Multiple layouts";

    /// <summary>
    /// Значение конфигурационного ключа Enabled.
    /// </summary>
    private const string EnabledValueName = "Enabled";

    /// <summary>
    /// Registry key holding the "don't show this dialog again" values.
    /// </summary>
    private const string DontShowMeThisDialogAgainKeyName =
        "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DontShowMeThisDialogAgain";

    #endregion Constants

    #region Public static methods

    /// <summary>
    /// Получает или устанавливает значение, указывающее включить Multiple layouts.
    /// </summary>
    /// <value><c>true</c> если включить; иначе, <c>false</c>.</value>
    internal static bool Enabled
    {
      get
      {
        bool configPropertyValue = ConfigStore.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigStore.ConfigurationType.Local, MultipleLayoutsKeyName, EnabledValueName, false);
        return configPropertyValue;
      }

      set
      {
        ConfigStore.ConfigurationManager.SetBooleanConfigPropertyValue(ConfigStore.ConfigurationType.Local, MultipleLayoutsKeyName, EnabledValueName, value);
      }
    }

    /// <summary>
    /// If the value is not zero the message about the Map Logic should be shown.
    /// </summary>
    internal static bool ShowMapLogicMessage
    {
      get
      {
        using (var regKey = Registry.CurrentUser.OpenSubKey(DontShowMeThisDialogAgainKeyName, false))
        {
          if (regKey != null)
          {
            var valueNames = regKey.GetValueNames();
            var index = Array.FindIndex(valueNames,
              valueName => string.Equals(valueName, "{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}",
                StringComparison.OrdinalIgnoreCase));

            return index == -1;
          }
        }

        return true;
      }
      set
      {
        using (var regKey = Registry.CurrentUser.OpenSubKey(DontShowMeThisDialogAgainKeyName, true))
        {
          if (regKey != null)
          {
            if (value)
              regKey.DeleteValue("{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}", false);
            else
              regKey.SetValue("{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}", "no", RegistryValueKind.String);
          }
        }
      }
    }

    #endregion Public static methods
  }
}
