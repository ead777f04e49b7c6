using System;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Metadata-related panel to edit the coordinate representation
    /// </summary>
    public partial class CoordinateRepresentationPanel : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinateRepresentationPanel"/> class.
        /// </summary>
        public CoordinateRepresentationPanel()
        {
            InitializeComponent();
        }

        #region Public Methods


        public void SetMetadata(PlanarCoordinateInformationData.CoordrepData coordrep)
        {
            if (coordrep == null)
                throw new ArgumentNullException("");

            this.absoluteResolution.Text = coordrep.Absres;
            this.orderResolution.Text = coordrep.Ordres;
        }
        
        public PlanarCoordinateInformationData.CoordrepData GetMetadata()
        {
            return new PlanarCoordinateInformationData.CoordrepData()
            {
                Absres = this.absoluteResolution.Text,
                Ordres = this.orderResolution.Text
            };
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, this.AbsoluteResolutionLabel, absoluteResolution, Resources.LocalizedText57875);
            Gui.InitHelpText(helper, this.OrderResolutionLabel, orderResolution, Resources.LocalizedText63269);
        }

        /// <summary>
        /// Subscribes to various events to detect data change on the respective textbox
        /// </summary>
        /// <param name="handler">The handler to use when binding to events</param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            absoluteResolution.TextChanged += handler;
            orderResolution.TextChanged += handler;
        }
        #endregion
    }
}
