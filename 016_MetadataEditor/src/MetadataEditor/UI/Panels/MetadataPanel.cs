/*
 * Links the shared panel base to this editor's metadata manager. The sealed overrides cast the
 * general manager and forward it to overloads that subclasses override.
 */
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.AL;

namespace MetadataEditor.UI.Panels
{
    public class MetadataPanel : Common.UI.MetadataPanelBase
    {
        /// <summary>
        /// The cast throws InvalidCastException if the manager is not an AL.MetadataManager.
        /// </summary>
        public sealed override Common.AL.Data.AbstractData GetRelatedDataFrom(MetadataManagerBase manager)
        {
            return GetRelatedDataFrom((AL.MetadataManager)manager);
        }

        public sealed override void SetRelatedDataTo(MetadataManagerBase manager, AbstractData data)
        {
            SetRelatedDataTo((AL.MetadataManager)manager, data);
        }

        /// <summary>
        /// Returns null by default, for panels that have no related data.
        /// </summary>
        protected virtual AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return null;
        }

        protected virtual void SetRelatedDataTo(AL.MetadataManager manager, AbstractData data)
        {
        }
    }
}
