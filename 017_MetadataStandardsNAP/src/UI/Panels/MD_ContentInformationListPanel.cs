/*
 * Binds a content information list to the nested list editor. SetMetadata hands the list's Values
 * to the editor inside the panel's begin/end init pair. GetMetadata rebuilds a list from the
 * editor's items. The manager overrides read and write that list. The editor's own init events are
 * forwarded to the same pair, and its content changes go to ControlContentChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Content information list")]
    public partial class MD_ContentInformationListPanel : MetadataPanel
    {
        public MD_ContentInformationListPanel()
        {
            InitializeComponent();
            // Placed after InitializeComponent because the editor it subscribes to is created
            // there.
            SubscribeToEditorChangeData();
        }

        public override Type DataType
        {
            get { return typeof(Metadata.Standards.NAP.AL.MD_ContentInformationList); }
        }

        public override void Cleanup()
        {
            editor.ClearListEditor();
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(Metadata.Standards.NAP.AL.MetadataManager manager)
        {
            return manager.GetMD_ContentInformationList();
        }

        protected override void SetRelatedDataTo(Metadata.Standards.NAP.AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_ContentInformationList(data as Metadata.Standards.NAP.AL.MD_ContentInformationList);
        }

        public override void SetMetadata(AbstractData data)
        {
            Metadata.Standards.NAP.AL.MD_ContentInformationList contentInfos = data as Metadata.Standards.NAP.AL.MD_ContentInformationList;
            // Null or any other data type is ignored, leaving the editor's current contents in
            // place.
            if (contentInfos == null)
                return;

            this.BeginInitMetadata();
            {
                this.editor.Metadata = contentInfos.Values;
            }
            this.EndInitMetadata();
        }

        public override MetadataEditor.Common.AL.Data.AbstractData GetMetadata()
        {
            // A new list is built on each call; an empty editor yields an empty list.
            Metadata.Standards.NAP.AL.MD_ContentInformationList contentInfos = new Metadata.Standards.NAP.AL.MD_ContentInformationList();

            // The foreach casts each item, so anything that is not MD_ContentInformation throws
            // InvalidCastException.
            foreach (Metadata.Standards.NAP.AL.MD_ContentInformation contentInfo in this.editor.Metadata)
            {
                contentInfos.Values.Add(contentInfo);
            }

            return contentInfos;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            // Only the argument is checked; no help topics are registered.
            if (helper == null)
                throw new ArgumentNullException("helper");
        }

        #region Editor Events
        private void SubscribeToEditorChangeData()
        {
            this.editor.SubscribeToChangeData(this.ControlContentChanged);
        }

        private void Editor_BeginInitMetadata(object sender, System.EventArgs e)
        {
            this.BeginInitMetadata();
        }

        private void Editor_EndInitMetadata(object sender, System.EventArgs e)
        {
            this.EndInitMetadata();
        }
        #endregion
    }
}
