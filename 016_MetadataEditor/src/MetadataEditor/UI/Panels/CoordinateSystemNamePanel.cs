using System;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Metadata-related panel for the coordinate system name object
    /// </summary>
    [MetadataPanel("Coordinate system name")]
    public partial class CoordinateSystemNamePanel : MetadataPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinateSystemNamePanel"/> class.
        /// </summary>
        public CoordinateSystemNamePanel()
        {
            this.InitializeComponent();
            this.SubscribeToChangeData();
        }

        #region MetadataPanel Members
        /// <summary>
        /// Gets the type of data bound to the panel.
        /// </summary>
        /// <value>The type of the data.</value>
        public override Type DataType
        {
            get { return typeof(CoordinateSystemNameData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetCoordinateSystemNameData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetCoordinateSystemNamePanel(data as CoordinateSystemNameData);
        }
        
        /// <summary>
        /// Sets the metadata to the panel
        /// </summary>
        /// <param name="data">The data bound to this panel.</param>
        public override void SetMetadata(AbstractData data)
        {
            // Since this setter can be called from anywhere, we need to check again
            CoordinateSystemNameData csData = data as CoordinateSystemNameData;
            if (csData == null)
                return;

            try
            {
                BeginInitMetadata();

                this.geoField.Text = csData.Geogcsn;
                this.projectionName.Text = csData.Projcsn;
            }
            finally
            {
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Gets the metadata object for this panel
        /// </summary>
        /// <returns>
        /// The metadata object
        /// </returns>
        /// <remarks>Should only be called from MetadataPanelManager</remarks>
        public override AbstractData GetMetadata()
        {
            return new CoordinateSystemNameData()
            {
                Geogcsn = geoField.Text,
                Projcsn =projectionName.Text
            };
        }

        /// <summary>
        /// Initializes the help of each control by registering to <see cref="HelpProvider"/>
        /// </summary>
        /// <param name="helper">The provider to use for displaying help</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, this.pnameLabel, projectionName, Resources.LocalizedText60376);
            Gui.InitHelpText(helper, this.geoLabel, geoField, Resources.LocalizedText62624);
        }
        #endregion

        #region Subscribe to change data events
        /// <summary>
        /// Subscribes to data updates of the text boxes and messages all listeners
        /// </summary>
        private void SubscribeToChangeData()
        {
            geoField.TextChanged += this.ControlContentChanged;
            projectionName.TextChanged += this.ControlContentChanged;
        }
        #endregion
    }
}
