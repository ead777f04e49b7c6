/*
 * Registers three content-description types with the list editor base, each paired with two
 * resources and a hidden sub-panel built in InitializeComponent. It also relays the sub-panels'
 * begin/end metadata-initialisation events as its own, so an outer panel sees nested loads.
 */
using System;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class MD_ContentInformationListEditorPanel : MetadataListEditorPanel
    {
        public MD_ContentInformationListEditorPanel()
        {
            // Must run first: it creates the three sub-panels passed below, which would otherwise
            // still be null.
            InitializeComponent();

            this.AddMetadataTypeDescriptor(
                typeof(Metadata.Standards.NAP.AL.MD_CoverageDescription),
                Resources.ceh,
                Resources.ceg,
                this._mdCoverageDescription
            );

            this.AddMetadataTypeDescriptor(
                typeof(Metadata.Standards.NAP.AL.MD_ImageDescription),
                Resources.cgq,
                Resources.cgp,
                this._mdImageDescription
            );

            this.AddMetadataTypeDescriptor(
                typeof(Metadata.Standards.NAP.AL.MD_FeatureCatalogueDescription),
                Resources.cfe,
                Resources.cfd,
                this._mdFeatureCatalogueDescription
            );
        }

        #region Control Events
        /// <summary>
        /// Only the coverage and image sub-panels are wired to these two handlers.
        /// </summary>
        private void InnerControl_BeginInitMetadata(object sender, EventArgs e)
        {
            this.RaiseBeginInitMetadata();
        }

        private void InnerControl_EndInitMetadata(object sender, EventArgs e)
        {
            this.RaiseEndInitMetadata();
        }
        #endregion
    }
}
