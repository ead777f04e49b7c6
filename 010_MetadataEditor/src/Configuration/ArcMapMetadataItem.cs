/*
 * Wraps one item and its IMetadata so the editor can read and write the metadata as XML and keep
 * it synchronized. XML access goes through the IXmlPropertySet2 view of the metadata property set,
 * and each write assigns the set back to IMetadata.Metadata. OnMetadataSaving stores the XML that
 * the editor saves. It then runs the extension's forced synchronization with auto-synchronization
 * paused, then lets the custom synchronizer adjust the result. SynchronizeTo runs the creation
 * synchronization only while the metadata is still new.
 */
namespace Configuration
{
    using System;
    using System.Collections.Generic;

    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;

    using MetadataEditor.Common.AL;
    using MetadataEditor.Toolbar.ArcMap;
    using MetadataEditor.Toolbar.Extensions;
    using MetadataEditor.UI.Forms;

    internal class ArcMapMetadataItem : ItemInfo
    {
        #region Fields

        private IMetadata _metadata;

        private MetadataSynchronizeExtension _synchronizeExtension;

        private CustomSynchronizer _synchronizer;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// A null metadata throws ArgumentNullException, so the one-argument constructor also
        /// throws when MetadataHelper.GetMetadata finds none for the item.
        /// </summary>
        public ArcMapMetadataItem( object item, IMetadata metadata )
            : base( item )
        {
            if (metadata == null)
                throw new ArgumentNullException( ResourceLoader.GetCachedString( 35891 ) );

            this.Metadata = metadata;
            this.Name = MetadataHelper.GetName( this.Item );
        }

        public ArcMapMetadataItem( object item )
            : this( item, MetadataHelper.GetMetadata( item ) )
        {
        }

        #endregion

        #region Public properties

        public bool HasMetadataSync {
            get => MetadataEditChecker.CanEdit( this.Metadata );
        }

        /// <value>
        /// Возвращает или задает ссылку на интерфейс <see cref="ESRI.ArcGIS.Geodatabase.IMetadata"/>, связанный с текущим объектом.
        /// </value>
        public IMetadata Metadata {
            get => this._metadata;
            private set => this._metadata = value;
        }

        public bool OverwriteSync {
            // Reads false and ignores writes when there is no XML property set.
            get => this.XmlPropertySet?.OverwriteSyncAttribute ?? false;
            set {
                var propertySet = this.XmlPropertySet;
                if (propertySet != null)
                    propertySet.OverwriteSyncAttribute = value;
            }
        }

        public string MetadataXml {
            // Yields an empty string, never null, when Metadata is absent or its property set is
            // not an IXmlPropertySet2.
            get => this.XmlPropertySet?.GetXml( ResourceLoader.GetCachedString( 35898 ) ) ?? string.Empty;
            set {
                if (value == null) {
                    throw new ArgumentNullException( ResourceLoader.GetCachedString( 35896 ) );
                }

                var xmlPropertySet = this.XmlPropertySet;
                if (xmlPropertySet != null) {
                    xmlPropertySet.SetXml( value );
                    // The edited set is assigned back through IMetadata.Metadata so the metadata
                    // object receives the change. With no XML property set, the new value is
                    // dropped without an error.
                    this.Metadata.Metadata = (IPropertySet)xmlPropertySet;
                }
            }
        }

        public bool IsNewMetadata {
            get => this.XmlPropertySet?.IsNew ?? false;
        }

        public IXmlPropertySet2 XmlPropertySet {
            get => this.Metadata == null ? null : this.Metadata.Metadata as IXmlPropertySet2;
        }

        public MetadataSynchronizeExtension SynchronizeExtension {
            get => this._synchronizeExtension;
            set => this._synchronizeExtension = value;
        }

        public CustomSynchronizer CustomSynchronizerInstance {
            get => this._synchronizer;
            set => this._synchronizer = value;
        }

        #endregion

        #region Public methods

        public void OnMetadataSaving( object sender, MetadataSavingEventArgs e )
        {
            var metaXml = e.Metadata;
            this.MetadataXml = metaXml;
            var syncExtension = this.SynchronizeExtension;
            if (syncExtension != null) {
                // Auto-synchronization is paused while the forced synchronization runs. It is then
                // restored from the returned map of updater states.
                IDictionary<string, bool> disabledUpdaters = this.SynchronizeExtension.TurnOffAutoSynchronization();
                this.Metadata.Synchronize( esriMetadataSyncAction.esriMSAAlways, 0 );
                this.SynchronizeExtension.TurnOnAutoSynchronization( disabledUpdaters );
            }

            // Runs after the extension's synchronization, so the custom synchronizer sees that
            // output and can adjust it before the set is written back.
            if (this.CustomSynchronizerInstance != null) {
                IPropertySet metadata = this.Metadata.Metadata;
                this.CustomSynchronizerInstance.Synchronize( this.Item, metadata );
                this.Metadata.Metadata = metadata;
            }
        }

        internal void SynchronizeTo( MetadataManagerBase metadataManager )
        {
            bool isNew = this.IsNewMetadata;
            // Existing metadata is left unchanged. Only new metadata gets the creation
            // synchronization and then the custom synchronizer, in that order.
            if (isNew) {
                var metadata = this.Metadata;
                metadata.Synchronize( esriMetadataSyncAction.esriMSACreated, 0 );

                IPropertySet metadata2 = this.Metadata.Metadata;
                if (this.CustomSynchronizerInstance != null) {
                    this.CustomSynchronizerInstance.Synchronize( this.Item, metadata2 );
                }

                this.Metadata.Metadata = metadata2;
            }
        }

        #endregion
    }
}
