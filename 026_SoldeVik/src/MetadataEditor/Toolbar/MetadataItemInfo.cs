/*
 * Pairs an item with its IMetadata so the metadata XML can be read, written and resynchronized.
 * When no metadata is passed in, it comes from MetadataStylesheetManager, and the display name is
 * always taken from the item. All XML access goes through XmlPropertySet, which returns null
 * instead of throwing for some failures, so XmlContents, IsNew and OverwriteSyncAttribute fall
 * back to an empty string, false or doing nothing. SaveData writes the edited XML and then runs
 * the ESRI and custom synchronizers, while Initialize runs an overwrite synchronization once for
 * metadata that is new.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using MetadataEditor.UI.Forms;
using MetadataEditor.Common.AL;
using MetadataEditor.Toolbar.Extensions;

namespace MetadataEditor.Toolbar
{
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using IxdaVan;

    /// <summary>
    /// Represents an item together with its metadata.
    /// </summary>
    public class MetadataItemInfo : ItemInfo
    {
        private IMetadata _metadata;
        /// <summary>
        /// Both synchronizers are optional, and SaveData skips whichever one is null.
        /// </summary>
        private MetadataSynchronizeExtension _synchronizer;
        private CustomSynchronizer _customSynchronizer;

        /// <exception cref="ArgumentNullException">item is null (Nothing in Visual Basic).</exception>
        public MetadataItemInfo(object item) :
            this(item, MetadataStylesheetManager.GetLayerMetadata(item))
        {
        }

        /// <exception cref="ArgumentNullException">item or metadata is null (Nothing in Visual Basic).</exception>
        public MetadataItemInfo(object item, IMetadata metadata) :
            this(item, metadata, null)
        {
        }

        /// <exception cref="ArgumentNullException">item or metadata is null (Nothing in Visual Basic).</exception>
        public MetadataItemInfo(object item,
                                IMetadata metadata,
                                KeyValuePair<object, string>? groupWithName) : base(item, groupWithName)
        {
            if (metadata == null)
                throw new ArgumentNullException("metadata");

            Metadata = metadata;
            // Name rejects null, so GetLayerName must return a non-null string or construction
            // throws.
            Name = MetadataStylesheetManager.GetLayerName(Item);
        }

        public bool ReadOnly
        {
            get { return MetadataEditCheck.IsMetadataEditable(Metadata); }
        }

        public IMetadata Metadata
        {
            [DebuggerStepThrough]
            get { return _metadata; }
            private set { _metadata = value; }
        }

        public bool OverwriteSyncAttribute
        {
            // Reports false when no XML property set can be obtained.
            get { return XmlPropertySet?.OverwriteSyncAttribute ?? false; }
            set
            {
                var xmlPropertySet = XmlPropertySet;

                if (xmlPropertySet != null)
                    xmlPropertySet.OverwriteSyncAttribute = value;
            }
        }

        public string XmlContents
        {
            [DebuggerStepThrough]
            get
            {
                // Yields an empty string instead of null when there is no XML property set.
                return XmlPropertySet?.GetXml(string.Empty) ?? string.Empty;
            }
            [DebuggerStepThrough]
            set
            {
                // Null is rejected even though a missing property set would otherwise make the
                // setter a silent no-op.
                if (value == null)
                    throw new ArgumentNullException("value");

                var xmlPropertySet = XmlPropertySet;

                if (xmlPropertySet != null)
                {
                    xmlPropertySet.SetXml(value);
                    // The edited set is handed back through the Metadata setter, so the metadata
                    // object receives the new XML.
                    Metadata.Metadata = (IPropertySet)xmlPropertySet;
                }
            }
        }        

        public bool IsNew => XmlPropertySet?.IsNew ?? false;

        public IXmlPropertySet2 XmlPropertySet
        {
            [DebuggerStepThrough]
            get
            {
                try
                {
                    if (Metadata != null)
                        return Metadata.Metadata as IXmlPropertySet2;
                }
                catch (NotImplementedException) { }
                catch (NotSupportedException)
                { }
                catch (COMException ex)
                {
                    // Only a COM error with this one HRESULT is treated as "no XML property set";
                    // any other COMException propagates to the caller.
                    if (ex.ErrorCode != unchecked((int)0x80040203))
                        throw;
                }

                return null;
            }
        }

        public MetadataSynchronizeExtension Synchronizer
        {
            [DebuggerStepThrough]
            get { return _synchronizer; }
            set { _synchronizer = value; }
        }

        public CustomSynchronizer CustomSynchronizer
        {
            get { return _customSynchronizer; }
            set { _customSynchronizer = value; }
        }

        public void SaveData(object sender, MetadataSavingEventArgs e)
        {
            string xmlData = e.Metadata;

            // This goes through the XmlContents setter, so a null e.Metadata throws before any
            // synchronization runs.
            XmlContents = xmlData;

            var synchronizer = Synchronizer;
            IDictionary<string, bool> isActivePane = null;

            if (synchronizer != null)
            {
                // Auto synchronization is switched off around the forced sync, and the dictionary
                // it returns is passed back so TurnOnAutoSynchronization can restore the earlier
                // state.
                isActivePane = Synchronizer.TurnOffAutoSynchronization();

                Metadata.Synchronize(esriMetadataSyncAction.esriMSAAlways, 0);

                Synchronizer.TurnOnAutoSynchronization(isActivePane);
            }

            if (CustomSynchronizer != null)
            {
                // The custom synchronizer runs after the ESRI sync, so it works on an already
                // synchronized property set, which is then written back.
                IPropertySet metadata = Metadata.Metadata;

                CustomSynchronizer.Synchronize(Item, metadata);

                Metadata.Metadata = metadata;
            }
        }

        public void Initialize(MetadataManagerBase metadataManager)
        {
            bool isNew = IsNew;

            // Only metadata reported as new is synchronized, with overwrite, and then passed to
            // the custom synchronizer; existing metadata is left untouched.
            if (isNew)
            {
                Metadata.Synchronize(esriMetadataSyncAction.esriMSAOverwrite, 0);
                IPropertySet metadata = Metadata.Metadata;
                
                if (CustomSynchronizer != null)
                    CustomSynchronizer.Synchronize(Item, metadata);
                
                Metadata.Metadata = metadata;
            }
        }
    }
}
