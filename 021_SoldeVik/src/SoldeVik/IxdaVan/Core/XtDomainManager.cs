/*
 * Defines the shared base for domain managers, where every public operation checks its guards
 * before handing off to a matching protected abstract Do method that a subclass supplies. Each
 * entry point first rejects use after disposal. Entry points that change domains also reject a
 * read-only manager, then validate null and enum arguments. Disposal only flips a flag that all
 * later guarded calls test. Filters exposes an ArcGIS Catalog workspace filter that callers can
 * use when browsing for a workspace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ESRI.ArcGIS.Catalog;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    public abstract class XtDomainManager : IDisposable
    {
        private readonly ObservableCollection<string> workspacePathes;

        protected XtDomainManager()
        {
        }

        /// <summary>
        /// Passes false so that a subclass override can tell it is running from the finalizer
        /// rather than from an explicit Dispose call.
        /// </summary>
        ~XtDomainManager()
        {
            Dispose(false);
        }

        public DomainNameValidator NameValidator { get; protected set; }

        public string Owner { get; protected set; }

        public virtual string Database { get; protected set; }

        public virtual IXtWorkspace Workspace { get; set; }

        public bool IsReadOnly { get; protected set; }

        public virtual ObservableCollection<string> WorkspacePathes
        {
            get
            {
                return workspacePathes;
            }
        }

        public abstract IEnumerable<XtDomain> Domains { get; }

        public bool HasChanges
        {
            get
            {
                VerifyNotDisposed();
                // A read-only manager always reports no changes and never calls DoHasChanges.
                return !IsReadOnly && DoHasChanges();
            }
        }

        protected bool IsDisposed { get; private set; }

        public void Add(XtDomain domain)
        {
            VerifyNotDisposed();
            VerifyNotReadonly();
            if (domain == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹϥʹ΅ϷͿͽ·Ͱ", 62038));
            }

            // Duplicate names are found through GetDomain, so a domain whose Name is null fails
            // here with GetDomain's ArgumentNullException before DoAdd runs.
            if (GetDomain(domain.Name) != null)
            {
                throw new InvalidOperationException(global::IxdaVan.StringLookup.GetMessage("ϊϣϥϪψϹϲϯϘϸ˲˥˶˦˭˸˦˷ϹͳͿͺͺ̱̩͜е", 61604));
            }

            DoAdd(domain);
        }

        public XtDomain AddNewDomain(XtDomainType domainType, string domainName = null)
        {
            VerifyNotDisposed();
            VerifyNotReadonly();
            // Enum.IsDefined rejects any integer cast to XtDomainType that matches no declared
            // member, so subclasses only ever receive named values.
            if (!Enum.IsDefined(typeof(XtDomainType), domainType))
            {
                throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.GetMessage("Γ΅΄ΩμϣϟϸϮϲϹϤϹ͇ͱ͖͇ͧͪͮ͠ϸϱΙϲϹϡϧϤϮϹ", 62623), (int)domainType, typeof(XtDomainType));
            }

            return DoAddNew(domainType, domainName);
        }

        /// <summary>
        /// Unlike AddNewDomain, this does not call VerifyNotReadonly, so a read-only manager can
        /// still produce a domain through DoCreateNew.
        /// </summary>
        public XtDomain CreateNewDomain(XtDomainType domainType, string domainName = null)
        {
            VerifyNotDisposed();
            if (!Enum.IsDefined(typeof(XtDomainType), domainType))
            {
                throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.GetMessage("Γ΅΄ΩμϣϟϸϮϲϹϤϹ͇ͱ͖͇ͧͪͮ͠ϸϱΙϲϹϡϧϤϮϹ", 62623), (int)domainType, typeof(XtDomainType));
            }

            return DoCreateNew(domainType, domainName);
        }

        public bool CanRename(XtDomain domain)
        {
            VerifyNotDisposed();
            if (domain == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹϥʹ΅ϷͿͽ·Ͱ", 62038));
            }

            // The null check runs even on a read-only manager, so a null domain throws rather than
            // returning false.
            return !IsReadOnly && DoCanRename(domain);
        }

        public bool CanDelete(XtDomain domain)
        {
            // Unlike the other checks, disposal here yields false instead of
            // ObjectDisposedException, so callers can test deletability without guarding against
            // disposal.
            if (IsDisposed)
            {
                return false;
            }

            if (domain == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹϥʹ΅ϷͿͽ·Ͱ", 62038));
            }

            return !IsReadOnly && DoCanDelete(domain);
        }

        public void Delete(XtDomain domain)
        {
            VerifyNotDisposed();
            VerifyNotReadonly();
            if (domain == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹϥʹ΅ϷͿͽ·Ͱ", 62038));
            }

            // Checks DoCanDelete directly rather than CanDelete, because the disposed and
            // read-only cases have already thrown above.
            if (!DoCanDelete(domain))
            {
                throw new InvalidOperationException(global::IxdaVan.StringLookup.GetMessage("ψΌ˲˯˳̨͚͋ϻ̈́ͺ͇Ε", 59432));
            }

            DoDelete(domain);
        }

        public XtDomain GetDomain(string domainName)
        {
            VerifyNotDisposed();
            // Only null is rejected; an empty name is passed on to DoGetDomain unchanged.
            if (domainName == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹ΄ϼ̓ͻͽ·Ͱ", 57739));
            }

            return DoGetDomain(domainName);
        }

        public IEnumerable<XtDomain> GetDomains(XtFieldType fieldType)
        {
            VerifyNotDisposed();
            if (!Enum.IsDefined(typeof(XtFieldType), fieldType))
            {
                throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.GetMessage("˺΄ϹϹ΀ϾΰϨ͍͙͙̀ͬͫͬͻͱ΀ϪϨˆˁ˲˯", 61781), (int)fieldType, typeof(XtFieldType));
            }

            // Where is deferred, so the Domains filter runs each time the result is enumerated.
            // The disposal check applies only at the moment of this call, not during later
            // enumeration.
            return Domains.Where(b => b.FieldType == fieldType);
        }

        public IEnumerable<Dataset> FindUsage(XtDomain domain, IXtMahappCancelTracker tracker)
        {
            VerifyNotDisposed();
            if (domain == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹϥʹ΅ϷͿͽ·Ͱ", 62038));
            }

            // The tracker is forwarded without a null check, so how a null tracker is handled
            // depends on the subclass.
            return DoFindUsage(domain, tracker);
        }

        public abstract string GenerateValidDomainName(string template = null);

        public abstract TaskScheduler GetTaskScheduler();

        public void ApplyChanges(IXtMahappCancelTracker tracker)
        {
            VerifyNotDisposed();
            VerifyNotReadonly();
            // Runs after both guards, so DoApplyChanges never sees a disposed or read-only
            // manager.
            DoApplyChanges(tracker);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit dispose stops the finalizer from calling
            // Dispose(false) a second time.
            GC.SuppressFinalize(this);
        }

        public bool IsCreatedByOwner(XtDomain domain)
        {
            VerifyNotDisposed();
            if (domain == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("Ήϫ˱ϧϺϤϹϥʹ΅ϷͿͽ·Ͱ", 62038));
            }

            return DoIsCreatedByOwner(domain);
        }

        protected abstract bool DoIsCreatedByOwner(XtDomain domain);

        protected abstract void DoAdd(XtDomain domain);

        protected abstract XtDomain DoAddNew(XtDomainType domainType, string domainName = null);

        protected abstract XtDomain DoCreateNew(XtDomainType domainType, string domainName = null);

        protected abstract bool DoCanRename(XtDomain domain);

        protected abstract bool DoCanDelete(XtDomain domain);

        protected abstract void DoDelete(XtDomain domain);

        protected abstract XtDomain DoGetDomain(string domainName);

        protected abstract IEnumerable<Dataset> DoFindUsage(XtDomain domain, IXtMahappCancelTracker tracker);

        protected abstract void DoApplyChanges(IXtMahappCancelTracker tracker);

        protected abstract bool DoHasChanges();

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are harmless because the flag is set only once. Overrides should call
            // this base method so that IsDisposed becomes true.
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        protected void VerifyNotDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(global::IxdaVan.StringLookup.GetMessage("ΡΫΥΥϲϬΪϱϹϷϹ", 61677));
            }
        }

        protected void VerifyNotReadonly()
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException(global::IxdaVan.StringLookup.GetMessage("Θϭ˰ϯϬϳϫϹϺϷϲϹ͇ϡϱͥϣϫͱϩϷϱϹϮͶͥ΅", 62544));
            }
        }

        public IEnumerable Filters
        {
            // Each read allocates a new one-element array holding a fresh workspace filter, so
            // callers never share filter instances.
            get { return new IGxObjectFilter[] {new GxFilterWorkspacesClass()}; }
        }
    }
}
