/*
 * Holds one table state for the host application, creating it at Startup and dropping it at
 * Shutdown. When the host persists the extension, Load reads that state from a variant stream and
 * Save writes it to one. ISourceProvider hands out the same state object. IDescriptionProvider
 * uses it to build an attribute table manager on first request and then caches that manager. Load,
 * Save and both providers expect Startup to have created the state with an application present.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.AttributeInfo.Persistence
{
    using System;

    using ESRI.ArcGIS.Framework;

    using AttributeTable;

    [ComVisible(true)]
    [ProgId("SoldeVik.AttributeInfo.Persistence.AttributeGridPersistenceExtension")]
    [Guid("93e1502b-5c2d-40ce-9e55-332dc4f09e73")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class AttributeGridPersistenceExtension : SoldeVik.Common.Extensions.SoldeVikBaseExtension, IPersistVariant, ISourceProvider, IDescriptionProvider
    {
        /// <summary>
        /// Set only when Startup finds an application, and cleared by Shutdown. Load, Save and both
        /// providers share it.
        /// </summary>
        private TableState _persistedAppState;

        /// <summary>
        /// Built lazily by the Description getter and null until then.
        /// </summary>
        private AttributeTableManager _attributeGridWindow;

        public AttributeGridPersistenceExtension()
        {
        }

        public override string Name
        {
            get
            {
                return ResourceLoader.LookupString(11083);
            }
        }

        public override void Startup()
        {
            if (this.Application == null)
            {
                return;
            }
            this._persistedAppState = new TableState();
        }

        public override void Shutdown()
        {
            this._persistedAppState = null;
        }

        #region IPersistVariant Members

        public void Load(IVariantStream stream)
        {
            try 
            {
                this._persistedAppState.ReadState(stream);
            }
            finally 
            {
                // Released in finally so the COM reference drops even if reading the state throws.
                Marshal.ReleaseComObject(stream); 
            }
        }

        public void Save(IVariantStream stream)
        {
            try
            {
                this._persistedAppState.WriteState(stream);
            }
            finally
            {
                Marshal.ReleaseComObject(stream);
            }

        }

        public UID ID
        {
            get { return AttributeGridPersistenceExtension.PersistenceUid; }
        }

        internal static UID PersistenceUid
        {
            get
            {
                // A new UID is built on each call.
                var uid = new UIDClass();
                // The class's own Guid attribute, formatted with a looked-up format string,
                // identifies the persisted data.
                uid.Value = typeof(AttributeGridPersistenceExtension).GUID.ToString(ResourceLoader.LookupString(12334));
                return uid;
            }
        }

        #endregion

        TableState ISourceProvider.Source
        {
            get
            {
                return this._persistedAppState;
            }
        }

        AttributeTableManager IDescriptionProvider.Description
        {
            get
            {
                var grid = this._attributeGridWindow;
                // Each loop runs at most once, so together they act as nested checks. The manager
                // is built only when none is cached, an application exists and the state has been
                // created.
                while (grid == null)
                {
                    IApplication application = this.Application;
                    while (application != null)
                    {
                        if (this._persistedAppState != null)
                        {
                            this._attributeGridWindow = AttributeTableManager.GetInstance(this.Application, this._persistedAppState);
                            break;
                        }
                        break;
                    }
                    break;
                }
                // Returns null when the application or the state is missing, so a later call tries
                // again.
                return this._attributeGridWindow;
            }
        }


    }
}
