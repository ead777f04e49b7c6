/*
 * Passes a tool, its run result and the length of the run to event handlers, through settable
 * properties that the raiser fills in.
 */
namespace IxdaVan
{
    #region Namespaces

    using System;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.Core.Enums;

    #endregion

    /// <summary>
    ///     IxdaVan tool run event arguments
    /// </summary>
    internal sealed class ToolRunEventArgs : EventArgs
    {
        /// <summary>
        /// Until set, these fields hold null, the enum's zero value and TimeSpan.Zero.
        /// </summary>
        private IXtTool _tool;
        private RunResultType _result;
        private TimeSpan _duration;

        public IXtTool Tool
        {
            get { return _tool; }
            set { _tool = value; }
        }

        public RunResultType Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public TimeSpan Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }
    }
}
