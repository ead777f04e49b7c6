using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Properties;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// The command to restructure a table
    /// </summary>
    [Guid("FA598550-8183-4017-A872-BEB48B21A370")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.RestructureTableCmd")]
    [ComVisible(true)]
    public sealed class RestructureTableCmd : SoldeVikPaidCommand
    {
        #region Constants

        public const string _NAME = "ModifyTable";

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public RestructureTableCmd()
        {
            _name = _NAME;

            _bitmap = ImageManager.GetBitmap(_name);

            _caption = ((TopConfig)Configs.Instance.TableRestructure).Name;
            _message = ((TopConfig)Configs.Instance.TableRestructure).Message;
            _toolTip = ((TopConfig)Configs.Instance.TableRestructure).ToolTip;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the enabled state of the object.Returns true if the object is enabled, false otherwise.
        /// </summary>
        public override bool Enabled
        {
            get { return true; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        protected override void OnCreate()
        {
        }

        /// <summary>
        /// Executes statistics code
        /// </summary>
        protected override void SaveStatistics()
        {
            try
            {
                UsageCounter.TryRecord(this.Name);
                StatisticsRegistry.IncrementValue(this.StatisticsName, StatisticsPropertyType.Click, 1);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Performs the execute method
        /// </summary>
        protected override void DoExecute()
        {
            ShowToolDialog(doc => new XtModifyTableViewModel(null,
                     XtSingleton<XtModifyTableTool>.Instance, doc, null));
        }

        #endregion
    }
}
