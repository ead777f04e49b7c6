/*
 * Holds the notification options of a pseudo tool registered under the ToolNotifications key, in
 * one group for which tools show notifications and one for sounds. The sound properties get their
 * defaults and their list of choices from static methods that the attributes name by string. Every
 * path is rooted in the Windows Media folder with the "C:" text removed. A failure while building
 * a default path is logged and becomes an empty string.
 */
namespace SoldeVik.IxdaVan.Tools
{
    #region Imports

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using SoldeVik.IxdaVan.Tools.Customization;
    using SoldeVik.IxdaVan.Logging;

    #endregion

    [XtCustomizableTool(
        XtCustomizableToolAttribute.Group.General,
        RegistryKey = "ToolNotifications"
    )]
    internal sealed class NotificationsSettings : XtGeneralPseudoTool
    {
        #region Constants

        public const string TOOL_NAME = "ToolNotifications";

        #endregion

        #region Constructors

        public NotificationsSettings()
            : base(TOOL_NAME)
        {
        }

        public NotificationsSettings(string pseudoToolName)
            : base(TOOL_NAME)
        {
        }

        #endregion

        #region Static Methods

        public static string GetDefaultSoundFolder()
        {
            // Every "C:" in the Windows path is removed, so "C:\Windows" becomes "\Windows" and
            // the result is "\Windows\Media".
            string windir = Environment.GetFolderPath(Environment.SpecialFolder.Windows).Replace("C:", "");
            return Path.Combine(windir, "Media");
        }

        public static string GetDefaultSuccessSound()
        {
            return GetDefaultSuccessSoundInternal();
        }
        /// <summary>
        /// SuccessSound names this method as its default getter, so renaming it means changing that
        /// string too. Any exception from building the path is logged and yields an empty string
        /// instead of propagating.
        /// </summary>
        private static string GetDefaultSuccessSoundInternal()
        {
            try
            {
                return Path.Combine(GetDefaultSoundFolder(), "tada.wav");
            }
            catch(Exception ex)
            {
                Logger.Error(ex, "Error getting default success sound");
                return "";
            }
        }

        public static string GetDefaultFailureSound()
        {
            return GetDefaultFailureSoundInternal();
        }
        /// <summary>
        /// FailureSound names this method as its default getter, and it handles errors the same way
        /// as the success sound getter.
        /// </summary>
        private static string GetDefaultFailureSoundInternal()
        {
            try
            {
                return Path.Combine(GetDefaultSoundFolder(), "chimes.wav");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error getting default failure sound");
                return "";
            }
        }

        /// <summary>
        /// Builds the choices for both sound properties. Each supported extension is searched
        /// through the Media folder and all its subfolders, the combined list is sorted, and "C:"
        /// is stripped from each path so entries match the defaults. Returns null, not an empty
        /// array, when the folder does not exist.
        /// </summary>
        private static string[] GetSoundFiles()
        {
            string winFolder = GetDefaultSoundFolder();

            if (!Directory.Exists(winFolder))
            {
                return null;
            }

            List<string> files = new List<string>();
            SearchOption searchOption = SearchOption.AllDirectories;

            for (int i = 0; i < SupportedAudioTypes.Length; i++)
            {
                string ext = SupportedAudioTypes[i];
                files.AddRange(Directory.EnumerateFiles(winFolder, "*" + ext, searchOption));
            }
            files.Sort();

            return files.Select(x => x.Replace("C:", "")).ToArray();
        }

        #endregion

        #region Nested Types

        public sealed class ShowSettings
        {
            [XtCustomizableProperty(
                inToolSettings: true,
                DefaultValue = true
            )]
            public bool ForIxdaVanTools { get; set; }

            [XtCustomizableProperty(
                inToolSettings: true,
                DefaultValue = false
            )]
            public bool ForGeoprocessingTools { get; set; }
        }

        public sealed class SoundSettings
        {
            [XtCustomizableProperty(
                inToolSettings: true,
                DefaultValue = true
            )]
            public bool PlaySound { get; set; }

            /// <summary>
            /// The getter names are plain strings, so they must stay in step with the private
            /// static method names above.
            /// </summary>
            [XtCustomizableProperty(
                null,
                DefaultValueGetterName = "GetDefaultSuccessSoundInternal",
                ValuesGetterName = "GetSoundFiles"
            )]
            public string SuccessSound { get; set; }

            [XtCustomizableProperty(
                null,
                DefaultValueGetterName = "GetDefaultFailureSoundInternal",
                ValuesGetterName = "GetSoundFiles"
            )]
            public string FailureSound { get; set; }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// GetSoundFiles searches these in order, one pass per extension, so adding an entry widens
        /// the list of selectable sounds.
        /// </summary>
        public static string[] SupportedAudioTypes = new[]
        {
            ".wav", ".mid", ".midi", ".rmi", ".aiff", ".au",
        };

        #endregion

        #region Instance Properties

        [XtCustomizableProperty(
            null
        )]
        public ShowSettings Show { get; set; }

        [XtCustomizableProperty(
            null
        )]
        public SoundSettings Sounds { get; set; }

        #endregion
    }
}
