/*
 * Builds and shows Windows toast notifications for finished tools. The overload that takes
 * notification parameters skips a fixed set of tools and maps the run result to a message key. It
 * then picks an icon and a sound from the notification settings, records the sound choice in
 * statistics, and calls the string overload, which fills a toast template and hands it to the
 * notifier. An icon is either the caller's path or a vector tool icon rendered to a 64 by 64
 * temporary image by GetImagePath and SaveImage. A configured sound is used only after its
 * extension and folder checks pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS
{
    /// <summary>
    /// Show notifications in Windows 10 notification centre
    /// </summary>
    public static class ToolNotificationManager
    {


        /// <summary>
        /// Helper class to look up tool icons by icon name
        /// </summary>
        private static readonly ToolNotificationsIconConverter iconConverter = new ToolNotificationsIconConverter();

        /// <summary>
        /// Shows a toast notification
        /// </summary>
        /// <param name="title">Tool name</param>
        /// <param name="resultMessage">Result status message</param>
        /// <param name="message">Notification message</param>
        /// <param name="imagePath">Path to icon image</param>
        /// <param name="soundFile">Path to sound file to play</param>
        /// <param name="silent">Silent notification</param>
        public static void ShowToolNotification(string title, string resultMessage, string message,
            string? imagePath = default, string? soundFile = default, bool silent = default)
        {
            // Passed to CreateToastNotifier as the application user model id that the toast is
            // shown under.
            var launcher = "YOUR_APP_USER_MODEL_ID";

            // Any failure while building or showing the toast is logged and swallowed, so a
            // notification problem never reaches the caller.
            try
            {

                Logger.Info("ui.toolnotification.show");
                // Templates: https://learn.microsoft.com/en-us/windows/apps/design/shell/tiles-and-notifications/adaptive-interactive-toasts
                var template = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText04);

                // Notification title - tool name, result message and text

                var nodes = template.GetElementsByTagName("text");

                // The ToastImageAndText04 template has one image element and three text elements,
                // so indexes 0 to 2 hold the title, the result line and the body text in that
                // order.
                nodes[0].AppendChild(template.CreateTextNode(title));
                nodes[1].AppendChild(template.CreateTextNode(resultMessage));
                nodes[2].AppendChild(template.CreateTextNode(message));

                // With no image path, the template's image element keeps no source.
                if (!string.IsNullOrEmpty(imagePath))
                {
                    // Image path
                    var imageElements = template.GetElementsByTagName("image");
                    ((XmlElement)imageElements[0]).SetAttribute("src", imagePath);
                    ((XmlElement)imageElements[0]).SetAttribute("alt", "image");
                }

                // A sound file wins over the silent flag: when both are given, a src audio element
                // is added and silent is ignored.
                if (!string.IsNullOrEmpty(soundFile))
                {
                    // The audio element must be a child of the root toast element, which this
                    // XPath selects.
                    IXmlNode audioNode = template.SelectSingleNode("//toast");
                    var audioElement = (XmlElement)template.CreateElement("audio");
                    audioElement.SetAttribute("src", "ms-appx:///" + soundFile);
                    audioNode.AppendChild(audioElement);
                }
                else if (silent)
                {
                    // Silent mode
                    IXmlNode audioNode = template.SelectSingleNode("//toast");
                    // With no sound file and silent false, no audio element is added and the toast
                    // plays whatever sound Windows uses by default.
                    var audioElement = (XmlElement)template.CreateElement("audio");
                    audioElement.SetAttribute("silent", "true");
                    audioNode.AppendChild(audioElement);
                }

                // Create a notification and show it
                var notification = new ToastNotification(template);

                // Each logged value is followed by the same end marker, so an empty value still
                // shows as a label directly followed by the marker.
                Logger.Info("notificationTitle: " + title + "Ω");
                Logger.Info("notificationResult: " + resultMessage + "Ω");
                Logger.Info("notificationMessage: " + message + "Ω");
                Logger.Info("notificationImagePath: " + imagePath + "Ω");
                Logger.Info("notificationSound: " + soundFile + "Ω");

                ToastNotificationManager.CreateToastNotifier(launcher).Show(notification);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to display tool notification");
            }
        }

        /// <summary>
        /// Show notification based on notification parameters detected from tool settings
        /// </summary>
        /// <param name="args">Notification parameters</param>
        public static void ShowToolNotification(ToolFinishedNotificationParams args)
        {
            var settings = XtSingleton<NotificationsSettings>.Instance;

            // The tool name is logged before the exclusion check, so excluded tools still appear
            // in the log.
            Logger.Info("notificationTool: " + args.ToolName + "Ω");

            // Exclude tools
            var excludeTools = new HashSet<string> { "MO_AddMetadataFields", "MO_SetTableLink", "MO_CreateMetadataJob", "LC_CreateLayerFile" };
            // Excluded tools return before any statistics are set, so ReleaseProperties is not
            // called for them.
            if (excludeTools.Contains(args.ToolName))
                return;

            // Success, Failure and Error map to their message keys; any other result yields an
            // empty result line.
            var resultMsg = args.Result == RunResultType.Success ? MsgKeys.ToolSucceded :
                args.Result == RunResultType.Failure ? MsgKeys.ToolFailed :
                args.Result == RunResultType.Error ? MsgKeys.ToolFailedWithErrors : "";

            var message = args.Message;

            var light = FileSystemUtils.IsLightThemeUsed();
            // A caller-supplied icon path is used as given, without an existence check.
            var imagePath = args.IconPath;

            if (string.IsNullOrEmpty(args.IconPath))
            {
                imagePath = GetImagePath(args.IconName, light);
                // If the named icon cannot be rendered, the generic tool icon is tried; if that
                // also fails, the path stays null.
                var correctImagePath = imagePath ?? GetImagePath(MsgKeys.tool, light);
                imagePath = correctImagePath;
                // File.Exists returns false for null, so a failed render and a missing file both
                // end as a null image path.
                if (!File.Exists(imagePath))
                    imagePath = null;
            }


            var soundFile = string.Empty;



            // The toast is silent only when sounds are switched off in settings. With sounds on
            // but no valid file for this result, silent stays false and the default toast sound
            // plays.
            var silent = !settings.Sounds.PlaySound;

            if (settings.Sounds.PlaySound)
            {
                // Success uses SuccessSound and Failure uses FailureSound. An Error result, or a
                // result whose sound setting is empty, falls to the else branch and is recorded as
                // no sound.
                if (args.Result == RunResultType.Success && !string.IsNullOrEmpty(settings.Sounds.SuccessSound))
                {
                    var successSound = settings.Sounds.SuccessSound;

                    // If the configured file fails validation, no sound type is recorded for this
                    // run and soundFile stays empty.
                    if (IsSoundFileValid(successSound))
                    {

                        // The statistic is "Default" only when the configured path equals the
                        // default success sound, ignoring case; any other valid path counts as
                        // "Custom".
                        var defaultSound = string.Equals(successSound, NotificationsSettings.GetDefaultSuccessSound(), StringComparison.OrdinalIgnoreCase);
                        global::IxdaVan.StatisticsRegistry.SetValue(Statistics.Tools.ToolsFinished, StatisticsPropertyType.NotificationSoundType, defaultSound ? "Default" : "Custom");

                        soundFile = successSound;
                    }
                }
                else if (args.Result == RunResultType.Failure && !string.IsNullOrEmpty(settings.Sounds.FailureSound))
                {
                    var failureSound = settings.Sounds.FailureSound;

                    if (IsSoundFileValid(failureSound))
                    {
                        var defaultSound = string.Equals(failureSound, NotificationsSettings.GetDefaultFailureSound(), StringComparison.OrdinalIgnoreCase);
                        global::IxdaVan.StatisticsRegistry.SetValue(Statistics.Tools.ToolsFinished, StatisticsPropertyType.NotificationSoundType, defaultSound ? "Default" : "Custom");
                        soundFile = failureSound;
                    }
                }
                else
                {
                    global::IxdaVan.StatisticsRegistry.SetValue(Statistics.Tools.ToolsFinished, StatisticsPropertyType.NotificationSoundType, TelemetryValues.None);
                }
            }
            else
            {
                global::IxdaVan.StatisticsRegistry.SetValue(Statistics.Tools.ToolsFinished, StatisticsPropertyType.NotificationSoundType, TelemetryValues.None);
            }

            // Statistics properties are released only after the toast call returns, and that call
            // does not throw.
            ShowToolNotification(args.ToolDisplayName, resultMsg, message, imagePath, soundFile, silent);

            global::IxdaVan.StatisticsRegistry.ReleaseProperties(Statistics.Tools.ToolsFinished, false);
        }

        /// <summary>
        /// Saves the tool icon image to temporary file
        /// </summary>
        /// <param name="iconName">Name of the PNG icon file (tool icon)</param>
        /// <returns>Path to the temporary image (returns null in case of errors)</returns>
        public static string SaveToolImageToTmp(string iconName)
        {
            // Uses the same fallback order as the notification path: named icon, then the generic
            // tool icon, then null if no file exists.
            var light = FileSystemUtils.IsLightThemeUsed();

            string? imagePath = GetImagePath(iconName, light);
            if (imagePath == null)
            {
                imagePath = GetImagePath(MsgKeys.tool, light);
            }
            // Each call to GetImagePath writes a new temporary file, and nothing here deletes it.
            if (!File.Exists(imagePath))
            {
                imagePath = null;
            }
            return imagePath;
        }



        /// <summary>
        /// Saves tool icon image to temporary file
        /// </summary>
        /// <param name="iconName">Name of the PNG icon file (tool icon)</param>
        /// <param name="isLightTheme">Light theme is used</param>
        /// <returns>Path to the temporary image (returns null in case of errors)</returns>
        private static string? GetImagePath(string iconName, bool isLightTheme)
        {
            try
            {
                // GetTempFileName creates a uniquely named empty file. Only its name is reused
                // here, with the extension replaced, as the target for the rendered icon.
                var imagePath = Path.ChangeExtension(Path.GetTempFileName(), ".jpg");
                Canvas? toolIcon = null;

                string? overridedIconName = GetOverrideIconName(iconName);
                // The converter is asked for the "_Large" variant of the overridden name; a result
                // that is not a Canvas is treated as not found.
                toolIcon = iconConverter.GetToolIcon(overridedIconName + "_Large", isLightTheme) as Canvas;
                if (toolIcon == null)
                    return null;

                var image = new Viewbox();
                image.Width = 64;
                image.Height = 64;
                image.Child = toolIcon;
                // Measure and Arrange lay out the Viewbox off screen. Without this layout pass,
                // RenderTargetBitmap would render an element with no size.
                image.Measure(new Size(64, 64));
                image.Arrange(new Rect(new Size(64, 64)));

                // Scales the icon Canvas to fill 64 by 64 device-independent units, which at 96
                // DPI is 64 by 64 pixels.
                SaveImage(image, 64, 64, imagePath);

                return imagePath;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the icon name to use instead of the specified icon name.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        /// <returns>System.String.</returns>
        private static string? GetOverrideIconName(string iconName)
        {
            // Invalid name
            if (string.IsNullOrEmpty(iconName))
                return iconName;

            // Matching is exact and case-sensitive, so only these lowercase keys are remapped;
            // several split and merge keys share one icon.
            switch (iconName)
            {
                case "selectbylocation": return nameof(XIcons.SelectByLocation);
                case "selectbyattributes": return nameof(XIcons.SelectByAttributes);
                case "spatialjoin": return nameof(XIcons.SpatialJoin);
                case "spliteditline": return nameof(XIcons.MagicSplitEditLine);
                case "spliteditpolygon": return nameof(XIcons.MagicSplitEditPolygon);
                case "spliteditpolyline": return nameof(XIcons.MagicSplitEditPolyline);
                case "splitmergeline": return nameof(XIcons.MagicSplitEditLine);
                case "splitmergepolygon": return nameof(XIcons.MagicSplitEditPolygon);
                case "splitmergepolyline": return nameof(XIcons.MagicSplitEditPolyline);
                case "sqlsearch": return nameof(XIcons.SqlSearch);
                case "apnsplit": return nameof(XIcons.AdvancedPolygonSplitter);
                case "checkmetadata": return nameof(XIcons.CheckMetadata);
                case "generatemetadata": return nameof(XIcons.GenerateMetadata);
                case "layerfileedit": return nameof(XIcons.TILayerFile);
                case "mergemetadata": return nameof(XIcons.MergeMetadata);
                case "promotechildren": return nameof(XIcons.PromoteChildren);
                case "preferences": return nameof(XIcons.ToolPreferences);
                case "preferencesold": return "Prefe‌​rences";
                case "layerfilesave" : return nameof(XIcons.LayerFileSave);
            }

            // Names without a mapping, including null or empty ones, are returned unchanged.
            return iconName;
        }

        /// <summary>
        /// Saves the image.
        /// </summary>
        /// <param name="visual">The visual.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="filePath">The file path.</param>
        public static void SaveImage(Visual visual, int width, int height, string filePath)
        {
            // At 96 DPI one device-independent unit is one pixel, so width and height are both the
            // layout size and the pixel size.
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // File.Create overwrites any existing file at the path, including the empty temp file
            // created earlier.
            using (var stream = File.Create(filePath))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// Determines whether [is sound file valid] [the specified sound file].
        /// </summary>
        /// <param name="path">The sound file.</param>
        /// <returns><c>true</c> if [is sound file valid] [the specified sound file]; otherwise, <c>false</c>.</returns>
        private static bool IsSoundFileValid(string? path)
        {
            // Checks run from cheapest to costliest: blank path, file existence, extension, and
            // last the parent folder.
            if (string.IsNullOrWhiteSpace(path))
                return false;
            if (!File.Exists(path))
                return false;
            if (!HasValidSoundFileExtension(path))
                return false;

            // Directory.GetParent returns null for a root path, which the folder check then
            // rejects.
            var directory = Directory.GetParent(path);
            var directoryPath = directory == null ? null : directory.FullName;
            if (!IsSoundFolderAndFileValid(directoryPath))
                return false;

            return true;
        }

        /// <summary>
        /// Determines whether [is sound folder and file valid] [the specified sound file].
        /// </summary>
        /// <param name="path">The sound file.</param>
        /// <returns><c>true</c> if [is sound folder and file valid] [the specified sound file]; otherwise, <c>false</c>.</returns>
        private static bool IsSoundFolderAndFileValid(string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            // Any folder whose path starts with the default sound folder, compared without case,
            // is accepted without further checks.
            if (path!.StartsWith(NotificationsSettings.GetDefaultSoundFolder(), StringComparison.OrdinalIgnoreCase))
                return true;

            try
            {
                var directory = new DirectoryInfo(path!);
                var isSystemDirectory = (directory.Attributes & FileAttributes.System) != 0;
                var accessControl = directory.GetAccessControl();
                var rules = accessControl.GetAccessRules(true, true, typeof(SecurityIdentifier));

                // Outside the default folder, a folder is accepted only when it carries the System
                // attribute; any exception while reading the folder or its access rules yields
                // false.
                return isSystemDirectory;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Determines whether [has valid sound file extension] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if [has valid sound file extension] [the specified path]; otherwise, <c>false</c>.</returns>
        private static bool HasValidSoundFileExtension(string? path)
        {
            try
            {
                // GetExtension includes the leading dot, so entries in SupportedAudioTypes are
                // compared in that form, ignoring case.
                var extension = Path.GetExtension(path);
                return NotificationsSettings.SupportedAudioTypes.Any(t => string.Equals(t, extension, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                // Any exception from path parsing counts as an unsupported extension.
                return false;
            }
        }
    }
}
