/*
 * Wraps an ArcGIS ICommandItem so that its identity, text, state and extra tool metadata can be
 * read without null checks, and runs it while recording a usage count. Each property uses
 * null-conditional access. A missing item or command therefore yields null, or false for the
 * checked state and true for the enabled state. Execute counts the click before it runs the item,
 * and it logs any exception instead of passing it on.
 */
using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.Utils
{
    public sealed class CommandItemModel
    {
        private readonly ICommandItem _item;

        public CommandItemModel(ICommandItem item)
        {
            _item = item;
        }

        public UID Uid => _item?.ID;

        public string Name => _item?.Name;

        public string Caption => _item?.Caption;

        public string Category => _item?.Command?.Category;

        public string Description => _item?.Command?.Message;

        public bool IsChecked => _item?.Command?.Checked ?? false;

        public bool IsEnabled => _item?.Command?.Enabled ?? true;

        /// <summary>
        /// Only commands that also implement IXToolsCommand supply tags and video metadata; for all
        /// others these three properties return null.
        /// </summary>
        public string Tags => (_item?.Command as IXToolsCommand)?.Tags;
        public string VideoLink => (_item?.Command as IXToolsCommand)?.VideoLink;
        public string VideoId => (_item?.Command as IXToolsCommand)?.VideoId;

        public void Execute()
        {
            var command = _item?.Command;

            // Without a command there is nothing to run, so no statistics are recorded in this
            // case.
            if (command == null)
                return;

            try
            {
                var xCommand = command as IHasStatisticsName;
                if (xCommand != null)
                {
                    // The count is added before execution, so a click is still counted when the
                    // command then throws.
                    StatisticsRegistry.IncrementValue(xCommand.StatisticsName, StatisticsPropertyType.ClickFromNewMenu, 1);
                }

                // Execution goes through the item rather than through the command object fetched
                // above.
                _item.Execute();
            }
            catch (Exception ex)
            {
                // Failures from either the statistics update or the command end here after
                // logging, so they never reach the caller.
                Logger.Error(ex, "Unable to execut ArcGIS command.");
            }
        }
    }
}
