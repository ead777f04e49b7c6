/*
 * Sends requests for help either to web pages or to a local compiled help file. Callers use the
 * single Instance. ShowHelpTopicById reads a general configuration flag, and when it is on, it
 * looks the numeric help id up in a table of page paths and opens the help root joined with that
 * path. Ids not found in the table, and every id when the flag is off, go on to the local help
 * file, and negative ids stop there without any help shown. HelpFilePath finds that file again on
 * each call, and both file-based entry points show a warning box instead of launching anything
 * when the file is absent.
 */
namespace IxdaVan
{
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.IO;
    using SoldeVik.IxdaVan.Logging;
    using System.Collections.Generic;
    using SoldeVik.Utils.AL;
    using SoldeVik.Common.Extensions;
    using SoldeVik.Common.UI;
    using System.Globalization;

    /// <summary>
    /// Sealed with a private constructor, so the static Instance below is the only object of this
    /// type that can exist.
    /// </summary>
    sealed class HelpService
    {
        const string HelpTitle = "IxdaVan Help";
        const string HelpFileName = "IxdaVan.chm";
        const string WelcomePage = "/Welcome.htm";
        /// <summary>
        /// Root prefix for every web help page. OpenHtmlPage joins it to page paths by plain string
        /// concatenation, with no separator added, so any slash must already be part of one of the
        /// two parts.
        /// </summary>
        readonly string helpRootUrl = HelpLinks.arfy;

        /// <summary>
        /// Maps numeric help ids to page paths under helpRootUrl. Only ShowHelpTopicById reads it,
        /// and only when the new-help flag is on. Several ids share one lookup argument, such as
        /// 16648 to 16650, and 342 with 15400, so those ids lead to the same page. The entry for
        /// 13000 uses the same argument as the page OpenHtmlPage opens for an empty path. Keys must
        /// be unique, because a repeated key in a collection initializer throws when the type is
        /// initialized.
        /// </summary>
        Dictionary<int, string> helpPages = new Dictionary<int, string>
        {
            {-2, StringLookup.Decrypt("", 63349)},
            {343, StringLookup.Decrypt("", 60721)},
            {340, StringLookup.Decrypt("", 57703)},
            {342, StringLookup.Decrypt("", 61979)},
            {345, StringLookup.Decrypt("", 58040)},
            {347, StringLookup.Decrypt("", 60686)},
            {348, StringLookup.Decrypt("", 58618)},
            {350, StringLookup.Decrypt("", 59062)},
            {9700, StringLookup.Decrypt("", 59363)},
            {9701, StringLookup.Decrypt("", 63322)},
            {10000, StringLookup.Decrypt("", 62345)},
            {10001, StringLookup.Decrypt("", 61868)},
            {10002, StringLookup.Decrypt("", 61411)},
            {10005, StringLookup.Decrypt("", 62832)},
            {10009, StringLookup.Decrypt("", 59077)},
            {10010, StringLookup.Decrypt("", 58809)},
            {10011, StringLookup.Decrypt("", 59400)},
            {10012, StringLookup.Decrypt("", 59721)},
            {10015, StringLookup.Decrypt("", 59196)},
            {10016, StringLookup.Decrypt("", 60920)},
            {10020, StringLookup.Decrypt("", 61163)},
            {10024, StringLookup.Decrypt("", 63587)},
            {10026, StringLookup.Decrypt("", 57618)},
            {10027, StringLookup.Decrypt("", 63159)},
            {10028, StringLookup.Decrypt("", 62399)},
            {10029, StringLookup.Decrypt("", 63306)},
            {10034, StringLookup.Decrypt("", 58235)},
            {10036, StringLookup.Decrypt("", 60607)},
            {10037, StringLookup.Decrypt("", 59939)},
            {10038, StringLookup.Decrypt("", 60248)},
            {10039, StringLookup.Decrypt("", 62820)},
            {10040, StringLookup.Decrypt("", 59069)},
            {10041, StringLookup.Decrypt("", 61189)},
            {10043, StringLookup.Decrypt("", 59822)},
            {10044, StringLookup.Decrypt("", 61619)},
            {10045, StringLookup.Decrypt("", 58113)},
            {10049, StringLookup.Decrypt("", 59103)},
            {10050, StringLookup.Decrypt("", 62053)},
            {10051, StringLookup.Decrypt("", 59844)},
            {10052, StringLookup.Decrypt("", 60778)},
            {10053, StringLookup.Decrypt("", 59990)},
            {10054, StringLookup.Decrypt("", 59649)},
            {10055, StringLookup.Decrypt("", 58160)},
            {10065, StringLookup.Decrypt("", 59790)},
            {10066, StringLookup.Decrypt("", 60283)},
            {10068, StringLookup.Decrypt("", 61023)},
            {10071, StringLookup.Decrypt("", 63236)},
            {10073, StringLookup.Decrypt("", 59269)},
            {10079, StringLookup.Decrypt("", 61342)},
            {10080, StringLookup.Decrypt("", 58655)},
            {10082, StringLookup.Decrypt("", 57594)},
            {10085, StringLookup.Decrypt("", 62167)},
            {10086, StringLookup.Decrypt("", 62241)},
            {10087, StringLookup.Decrypt("", 58895)},
            {10088, StringLookup.Decrypt("", 58068)},
            {10089, StringLookup.Decrypt("", 63505)},
            {10096, StringLookup.Decrypt("", 60446)},
            {10097, StringLookup.Decrypt("", 58286)},
            {10100, StringLookup.Decrypt("", 63323)},
            {10200, StringLookup.Decrypt("", 58477)},
            {10203, StringLookup.Decrypt("", 59794)},
            {10204, StringLookup.Decrypt("", 61754)},
            {10205, StringLookup.Decrypt("", 62866)},
            {10206, StringLookup.Decrypt("", 62857)},
            {10207, StringLookup.Decrypt("", 57845)},
            {10208, StringLookup.Decrypt("", 60620)},
            {10209, StringLookup.Decrypt("", 58023)},
            {10210, StringLookup.Decrypt("", 58932)},
            {10211, StringLookup.Decrypt("", 58557)},
            {10212, StringLookup.Decrypt("", 58308)},
            {10213, StringLookup.Decrypt("", 63448)},
            {10214, StringLookup.Decrypt("", 61089)},
            {10215, StringLookup.Decrypt("", 63619)},
            {11600, StringLookup.Decrypt("", 62160)},
            {11700, StringLookup.Decrypt("", 58274)},
            {11800, StringLookup.Decrypt("", 58858)},
            {11900, StringLookup.Decrypt("", 62770)},
            {12000, StringLookup.Decrypt("", 61571)},
            {12200, StringLookup.Decrypt("", 60219)},
            {12400, StringLookup.Decrypt("", 58719)},
            {13000, StringLookup.Decrypt("", 57413)},
            {13100, StringLookup.Decrypt("", 62709)},
            {13600, StringLookup.Decrypt("", 63007)},
            {13800, StringLookup.Decrypt("", 58628)},
            {13900, StringLookup.Decrypt("", 59998)},
            {14000, StringLookup.Decrypt("", 57997)},
            {14100, StringLookup.Decrypt("", 60570)},
            {14200, StringLookup.Decrypt("", 59637)},
            {14300, StringLookup.Decrypt("", 59098)},
            {14400, StringLookup.Decrypt("", 61857)},
            {14500, StringLookup.Decrypt("", 61410)},
            {14600, StringLookup.Decrypt("", 58161)},
            {14800, StringLookup.Decrypt("", 62473)},
            {15200, StringLookup.Decrypt("", 58711)},
            {15300, StringLookup.Decrypt("", 58328)},
            {15400, StringLookup.Decrypt("", 61979)},
            {15600, StringLookup.Decrypt("", 60525)},
            {16000, StringLookup.Decrypt("", 59045)},
            {16001, StringLookup.Decrypt("", 59288)},
            {16002, StringLookup.Decrypt("", 63406)},
            {16003, StringLookup.Decrypt("", 60344)},
            {16004, StringLookup.Decrypt("", 61647)},

            {16632, StringLookup.Decrypt("", 58055)},
            {16633, StringLookup.Decrypt("", 60378)},
            {16640, StringLookup.Decrypt("", 58949)},
            {16641, StringLookup.Decrypt("", 60247)},
            {16643, StringLookup.Decrypt("", 62290)},
            {16644, StringLookup.Decrypt("", 57425)},
            {16645, StringLookup.Decrypt("", 57965)},
            {16646, StringLookup.Decrypt("", 62952)},
            {16647, StringLookup.Decrypt("", 58078)},
            {16648, StringLookup.Decrypt("", 62617)},
            {16649, StringLookup.Decrypt("", 62617)},
            {16650, StringLookup.Decrypt("", 62617)},
            {16651, StringLookup.Decrypt("", 61809)},
            {16652, StringLookup.Decrypt("", 61947)},
            {16653, StringLookup.Decrypt("", 58407)},
            {16655, StringLookup.Decrypt("", 62952)},
            {16656, StringLookup.Decrypt("", 60827)},
            {16657, StringLookup.Decrypt("", 62489)},
            {16658, StringLookup.Decrypt("", 61582)},
            {16660, StringLookup.Decrypt("", 60203)},
            {16661, StringLookup.Decrypt("", 63591)},
            {16662, StringLookup.Decrypt("", 57393)},
            {16663, StringLookup.Decrypt("", 62129)},
            {16664, StringLookup.Decrypt("", 63577)},
            {16665, StringLookup.Decrypt("", 60443)},
            {16666, StringLookup.Decrypt("", 60640)},
            {16667, StringLookup.Decrypt("", 62631)},
            {16668, StringLookup.Decrypt("", 62359)},
            {16669, StringLookup.Decrypt("", 62252)},
            {16670, StringLookup.Decrypt("", 61176)},
            {16671, StringLookup.Decrypt("", 60037)},
            {16672, StringLookup.Decrypt("", 62075)},
            {16673, StringLookup.Decrypt("", 61068)},
            {16675, StringLookup.Decrypt("", 59626)},
            {16676, StringLookup.Decrypt("", 60556)},
            {16677, StringLookup.Decrypt("", 62118)},
            {16678, StringLookup.Decrypt("", 59508)},
            {16679, StringLookup.Decrypt("", 61997)},
            {16680, StringLookup.Decrypt("", 59972)},
            {16681, StringLookup.Decrypt("", 63421)},
            {16682, StringLookup.Decrypt("", 63493)},
            {16683, StringLookup.Decrypt("", 59449)},
            {16684, StringLookup.Decrypt("", 60489)},
            {16686, StringLookup.Decrypt("", 59015)},
            {16687, StringLookup.Decrypt("", 59888)},
            {16688, StringLookup.Decrypt("", 61122)},
            {16689, StringLookup.Decrypt("", 62535)},
            {16690, StringLookup.Decrypt("", 60094)},
            {16691, StringLookup.Decrypt("", 57869)},
            {16692, StringLookup.Decrypt("", 57647)},
            {16693, StringLookup.Decrypt("", 61244)},
            {16694, StringLookup.Decrypt("", 63232)},
            {16695, StringLookup.Decrypt("", 62686)},
            {16696, StringLookup.Decrypt("", 62585)},
            {16697, StringLookup.Decrypt("", 59440)},
            {16698, StringLookup.Decrypt("", 63356)},
            {16699, StringLookup.Decrypt("", 61958)},
            {16700, StringLookup.Decrypt("", 61813)},
            {16701, StringLookup.Decrypt("", 61355)},
            {16702, StringLookup.Decrypt("", 63480)},
            {16703, StringLookup.Decrypt("", 60061)},
            {16704, StringLookup.Decrypt("", 61630)},
            {16705, StringLookup.Decrypt("", 57382)},
            {16706, StringLookup.Decrypt("", 59992)},
            {16707, StringLookup.Decrypt("", 61670)},
            {16708, StringLookup.Decrypt("", 58220)},
            {16709, StringLookup.Decrypt("", 60753)},
            {16710, StringLookup.Decrypt("", 60335)},
            {16711, StringLookup.Decrypt("", 58597)},
            {16712, StringLookup.Decrypt("", 63572)},
            {16713, StringLookup.Decrypt("", 62642)},
            {16714, StringLookup.Decrypt("", 62572)},
            {16715, StringLookup.Decrypt("", 59860)},
            {16716, StringLookup.Decrypt("", 61903)},
            {16718, StringLookup.Decrypt("", 60453)},
            {16719, StringLookup.Decrypt("", 61485)},
            {16720, StringLookup.Decrypt("", 60647)},
            {16721, StringLookup.Decrypt("", 60457)}
        };

        /// <summary>
        /// Built once when the type is initialized, so every caller shares one table and one root
        /// URL.
        /// </summary>
        static readonly HelpService instance = new HelpService();

        HelpService()
        { }

        public static HelpService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Worked out again on each access, so a help file added or removed while the program runs
        /// is noticed on the next request.
        /// </summary>
        public string HelpFilePath
        {
            get
            {
                // The localized lookup is tried first. Only a FileNotFoundException leads to the
                // fallbacks below, and any other exception reaches the caller.
                try
                {
                    return LocalizationManager.GetLocalizedFilePath(StringLookup.Decrypt("", 61032));
                }
                catch (FileNotFoundException ex)
                {
                    Logger.Error(ex);
                    // The first fallback is the same file name in the application directory.
                    var filePath = Path.Combine(ConfigurationManager.APP_DIRECTORY, StringLookup.Decrypt("", 61032));

                    // When that file is missing too, the bare name is returned as a relative path.
                    // The File.Exists checks in the callers then resolve it against the current
                    // working directory, and the warning box is shown if it is not there either.
                    return File.Exists(filePath)
                        ? filePath
                        : StringLookup.Decrypt("", 61032);
                }
            }
        }

        /// <summary>
        /// Opens the help file through WinForms help with the given navigator and keyword, with
        /// control as the parent. Unlike ShowHelpTopicById, it never looks at the web page table.
        /// </summary>
        internal void ShowHelp(Control control, HelpNavigator helpNavigator, string keyword)
        {
            var helpFilePath = HelpFilePath;

            // Without this check, Help.ShowHelp would be given a path that does not exist. The
            // message names the expected file name rather than the path that was tried.
            if (!File.Exists(helpFilePath))
            {
                MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Resources.LocalizedString64, StringLookup.Decrypt("", 61032)),
                    Resources.LocalizedString94,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            Help.ShowHelp(control, helpFilePath, helpNavigator, keyword);
        }

        /// <summary>
        /// Opens one topic of the help file by launching an external program with a formatted
        /// argument line. It uses the same existence check and warning as ShowHelp.
        /// </summary>
        void ShowHelpTopic(string helpId)
        {
            var helpFilePath = HelpFilePath;

            if (!File.Exists(helpFilePath))
            {
                MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Resources.LocalizedString64, StringLookup.Decrypt("", 61032)),
                    Resources.LocalizedString94,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The format string gets the topic id as argument 0 and the resolved file path as
            // argument 1, so it must place both in the order the launched program expects.
            var arguments = string.Format(StringLookup.Decrypt("", 63063), helpId, helpFilePath);

            // UseShellExecute makes the shell resolve the program name given in FileName. The call
            // does not wait for the process, and the process object it returns is not kept.
            System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = true,
                FileName = StringLookup.Decrypt("", 61848)
            });
        }

        /// <summary>
        /// A null or empty path opens a fixed default page under the same root. Any other value is
        /// added to the root exactly as given.
        /// </summary>
        void OpenHtmlPage(string htmlPage)
        {
            var rootDir = this.helpRootUrl;
            if (string.IsNullOrEmpty(htmlPage))
            {
                Process.Start(rootDir + StringLookup.Decrypt("", 57413));
                return;
            }

            // Process.Start with a single string goes through the shell, so the combined URL opens
            // in whatever program is registered for it.
            Process.Start(rootDir + htmlPage);
        }

        /// <summary>
        /// Reaches either the web page table or the help file, depending on configuration. For
        /// example, with the flag at its default of 1, id 10000 is found and its page opens. Id
        /// 9999 is not in the table, so it is logged and then opened as help file topic "9999".
        /// With the flag set to 0, id 343 goes straight to topic "343".
        /// </summary>
        public void ShowHelpTopicById(Control parentForm, int helpId)
        {
            // A missing setting counts as 1, so new help is on unless the configuration sets the
            // value to 0. Any non-zero value, negative ones included, turns it on.
            var useNewHelp = SoldeVik.Utils.AL.ConfigurationManager.GetInt32ConfigPropertyValue(
                SoldeVik.Utils.AL.ConfigurationType.General,
                StringLookup.Decrypt("", 59546),
                StringLookup.Decrypt("", 59880),
                1) != 0;

            if (useNewHelp)
            {
                string htmlPage;
                // A hit returns at once, so a mapped id never reaches the help file path below.
                if (helpPages.TryGetValue(helpId, out htmlPage))
                {
                    OpenHtmlPage(htmlPage);
                    return;
                }

                // A missing mapping is only logged at info level. Control then drops through to
                // the help file instead of showing the default web page.
                Logger.Info(StringLookup.Decrypt("", 61834), helpId);
            }

            // Negative ids have no help file topic. For example, id -2 opens its mapped page when
            // new help is on, but with the flag at 0 it returns here and shows nothing.
            if (helpId < 0)
                return;

            // Only ids of zero or more get here, so the text passed to the topic format is always
            // plain digits.
            ShowHelpTopic(helpId.ToString());
        }
    }
}
