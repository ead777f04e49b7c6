/*
 * Holds a finished tool's name, display name, icon name, icon path, run result and message. All
 * values are set once in the constructor and can only be read afterward.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using SoldeVik.IxdaVan.Core.Enums;

    public sealed class ToolFinishedNotificationParams 
    {
        private readonly string _toolName;
        private readonly string _toolDisplayName;
        private readonly string _iconName;
        private readonly string _iconPath;

        private readonly string _message;
        private readonly RunResultType _result;

        /// <summary>
        /// Values are stored as given, with no null checks; in the parameter list, result comes
        /// before message.
        /// </summary>
        public ToolFinishedNotificationParams(string toolName,
            string toolDisplayName, 
            string iconName, 
            string iconPath,
            RunResultType result,
            string message)
        {
            _toolName = toolName;
            _toolDisplayName = toolDisplayName;
            _iconName = iconName;
            _iconPath = iconPath;
            _message = message;
            _result = result;
        }

        public string ToolName => _toolName;

        public string ToolDisplayName => _toolDisplayName;

        public string IconName => _iconName;

        public string IconPath => _iconPath;

        public string Message => _message;

        public RunResultType Result => _result;
    }
}
