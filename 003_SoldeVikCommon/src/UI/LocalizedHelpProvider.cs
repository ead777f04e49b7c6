using System.Windows.Forms;

namespace SoldeVik.Common.UI
{
    /// <summary>
    /// Shows the suite's help file, whose path the common resources give in the user's language, for a window:
    /// a topic by its number, or any page the help navigator names.
    /// </summary>
    public sealed class LocalizedHelpProvider
    {
        private static readonly LocalizedHelpProvider instance = new LocalizedHelpProvider();

        private LocalizedHelpProvider()
        {
        }

        public static LocalizedHelpProvider Instance
        {
            get { return instance; }
        }

        public string HelpFilePath
        {
            get { return Resources.SoldeVikCommonHelpFullPath; }
        }

        public void ShowTopic(Control parent, int topicId)
        {
            ShowHelp(parent, HelpNavigator.TopicId, topicId.ToString());
        }

        public void ShowHelp(Control parent, HelpNavigator navigator, object parameter)
        {
            Help.ShowHelp(parent, HelpFilePath, navigator, parameter);
        }
    }
}
