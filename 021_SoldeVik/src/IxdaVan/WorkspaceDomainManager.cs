/*
 * Keeps an in-memory, editable set of attribute domains for one geodatabase workspace and writes
 * the edits back on request. The constructor picks and opens the workspace, and the Workspace
 * setter loads its domains into _domains, which maps each model to the name it holds in the
 * workspace. DoAdd, DoDelete and the create methods change only this cache and
 * _deletedDomainNames. DoHasChanges compares the cache with the live domains. DoApplyChanges
 * pushes deletions, then property updates under a schema lock, then new domains, and gathers COM
 * failures into one AggregateException. Work on the cache and on the shared workspace object is
 * marshalled onto the dispatcher thread that built the manager, while OpenWorkspace opens a
 * separate workspace object from packaged names when called from another thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Threading;
using SoldeVik.IxdaVan.Logging;
namespace IxdaVan
{
    internal sealed partial class WorkspaceDomainManager : XtDomainManager
    {
        private const string DOMAIN = "Domain";
        /// <summary>
        /// Names, as stored in the workspace, of saved domains that were removed from the cache but
        /// not yet deleted there; DoDeleteDomains drains this set on apply.
        /// </summary>
        private HashSet<string> _deletedDomainNames = new HashSet<string>();
        /// <summary>
        /// Maps each domain model to the name it had when it was added. For loaded domains that is
        /// the workspace name, so a model renamed in memory can still be paired with its workspace
        /// domain. Null means not loaded yet, and EnsureDomainsUptodate refills it.
        /// </summary>
        private Dictionary<XtDomain, string> _domains;
        /// <summary>
        /// Packaged full name of the chosen workspace, made in the constructor and unpacked by
        /// OpenWorkspace to open a separate workspace object on a non-dispatcher thread.
        /// </summary>
        private object _packedNames;
        /// <summary>
        /// Dispatcher of the creating thread; methods that touch _domains or the bridged workspace
        /// check it and re-invoke themselves there.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private IEnumerable<IWorkspaceName> _workNames;
        /// <summary>
        /// Built on the first read of WorkspacePathes and reused after that.
        /// </summary>
        private ObservableCollection<string> _workPathes;
        private IXtWorkspace _workspace;
        public WorkspaceDomainManager(
            IEnumerable<IWorkspaceName> workNames, IEnumerable<string> domainNames,
            IWorkspaceName workFactoryName = null)
        {
            if (workNames == null) throw new ArgumentNullException("workNames");
            _workNames = workNames;
            _dispatcher = Dispatcher.CurrentDispatcher;
            IWorkspace workspace = null;
            // A factory name is preferred only when its path is valid and its factory is the
            // Access, SDE or SQL geodatabase factory; any other factory falls back to scanning
            // workNames.
            if (workFactoryName != null && SoldeVik.Utils.AL.WorkspaceConnectionProperty.HasValidPath(workFactoryName))
            {
                string progId = workFactoryName.WorkspaceFactoryProgID;
                if ((progId.Contains("esriDataSourcesGDB.AccessWorkspaceFactory") ||
                     progId.Contains("esriDataSourcesGDB.SdeWorkspaceFactory") ||
                     progId.Contains("esriDataSourcesGDB.SqlWorkspaceFactory")))
                {
                    IName factoryName = workFactoryName as IName;
                    // The as-casts turn a name that is not an IName, or one that opens to
                    // something other than an IWorkspace, into null, so the fallback below runs.
                    workspace = (factoryName == null ? null : factoryName.Open()) as IWorkspace;
                }
            }
            if (workspace == null)
            {
                // Where and Select are lazy, so FirstOrDefault opens candidates one at a time and
                // stops at the first one that opens to a workspace supporting IWorkspaceDomains;
                // later names are never opened.
                IWorkspace name = _workNames.Where(
                    x => SoldeVik.Utils.AL.WorkspaceConnectionProperty.HasValidPath(x)).Select(
                    x => (x is IName ? ((IName) x).Open() : null) as IWorkspace).FirstOrDefault(x => x is IWorkspaceDomains);
                // With no usable workspace the constructor ends here, leaving the Workspace
                // backing field and _packedNames null.
                if (name == null)
                    return;
                workspace=name;
            }
            // Assigning Workspace runs its setter, which drops the cache, derives IsReadOnly,
            // NameValidator and Owner, and loads the domains; the lines below then set the same
            // three values again from the opened workspace.
            Workspace = new BridgedWorkspace(new EsriWorkspaceBridge(workspace));
                IDataset dataset = (IDataset) workspace;
                IsReadOnly = SoldeVik.Utils.AL.DatasetUtils.IsReadOnly(dataset);
                NameValidator = new SqlNameValidator(workspace);
                // Only a remote database workspace that exposes connection info gets an Owner, the
                // connected user; other workspace types keep the null Owner the setter left.
                switch (workspace.Type)
                {
                    case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                        IDatabaseConnectionInfo info = workspace as IDatabaseConnectionInfo;
                        if (info != null)
                        {
                            Owner = info.ConnectedUser;
                        }
                        break;
                    default:
                        break;
                }
                // The workspace's full name is packaged so that a thread other than the dispatcher
                // can unpack it and open its own workspace object; see OpenWorkspace(out bool).
                NameFactory nameFactory = new NameFactory();
                NamesEnumeratorClass enumerator = new NamesEnumeratorClass();
                enumerator.Add(((IDataset) workspace).FullName);
                _packedNames = nameFactory.PackageNames((IEnumName) enumerator);
        }
        /// <summary>
        /// Loads the cache if needed and returns the cached models themselves. The sequence is lazy
        /// over the live dictionary, so changing the cache while a caller enumerates it throws.
        /// </summary>
        public override IEnumerable<XtDomain> Domains
        {
            get
            {
                EnsureDomainsUptodate();
                return _domains.Select(entry => entry.Key);
            }
        }
        /// <summary>
        /// Built once from _workNames. A path already seen through GetPathName is skipped, blank
        /// folder strings are dropped, and a bare volume such as "C:" gets a trailing separator and
        /// becomes "C:\".
        /// </summary>
        public override ObservableCollection<string> WorkspacePathes
        {
            get
            {
                HashSet<string> registry;
                if (_workPathes == null)
                {
                    _workPathes = new ObservableCollection<string>();
                    registry = new HashSet<string>();
                    foreach (IWorkspaceName workName in _workNames)
                    {
                        string workPath = WorkspaceUtils.GetPathName(workName);
                        // Duplicates are detected by GetPathName, while the stored text comes from
                        // ToStringLikeFolder, so two names with the same path give one entry even
                        // if their folder strings differ.
                        if (!registry.Add(workPath)) continue;
                        string workNamePath = WorkspaceUtils.ToStringLikeFolder(workName);
                        if (string.IsNullOrWhiteSpace(workNamePath))
                            continue;
                        if (workNamePath.Length > 0 &&
                            workNamePath[workNamePath.Length - 1] == Path.VolumeSeparatorChar)
                            workNamePath = workNamePath + Path.DirectorySeparatorChar;
                        _workPathes.Add(workNamePath);
                    }
                }
                return _workPathes;
            }
        }
        /// <summary>
        /// Folder-like text of the bridged workspace, or null when there is no workspace, no bridge
        /// or no IWorkspace behind it.
        /// </summary>
        public override string Database
        {
            get
            {
                IXtWorkspace workspace = Workspace;
                if (workspace == null)
                    return null;
                IXtWorkspaceBridge bridge = workspace.Bridge;
                var featureWorkspace = bridge == null ? null : bridge.Workspace as IWorkspace;
                return featureWorkspace == null ? null : WorkspaceUtils.ToStringLikeFolder(featureWorkspace);
            }
        }
        public override IXtWorkspace Workspace
        {
            get { return _workspace; }
            set
            {
                // Assigning the same instance does nothing and the cache survives; any other
                // value, null included, drops the cache and Owner and reloads.
                if (_workspace == value) return;
                _workspace = value;
                // Nulling the cache makes EnsureDomainsUptodate below reload it from the new
                // workspace; names queued in _deletedDomainNames are kept.
                _domains = null;
                Owner = null;
                IXtWorkspace workspace = _workspace;
                IWorkspace ws = workspace == null
                                    ? null
                                    : workspace.Bridge == null
                                          ? null
                                          : workspace.Bridge.Workspace as IWorkspace;
                // When the new value has no IWorkspace behind it, IsReadOnly and NameValidator
                // keep their previous values and Owner stays null.
                if (ws!= null)
                {
                    IDataset dataset = (IDataset) ws;
                    IsReadOnly = SoldeVik.Utils.AL.DatasetUtils.IsReadOnly(dataset);
                    NameValidator = new SqlNameValidator(ws);
                    switch (ws.Type)
                    {
                        case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                            IDatabaseConnectionInfo info = ws as IDatabaseConnectionInfo;
                            if (info != null)
                            {
                                Owner = info.ConnectedUser;
                            }
                            break;
                        default:
                            break;
                    }
                }
                // Reloads _domains from the new workspace at once; with no workspace the cache
                // becomes an empty dictionary.
                EnsureDomainsUptodate();
            }
        }
        /// <summary>
        /// Returns the first name that passes NameValidator and matches no cached domain. The
        /// current candidate is validated first; on a clash a counter suffix is appended to the
        /// original template and the result is validated again. Example: with "Roads" and "Roads_1"
        /// taken, the loop tries "Roads", then "Roads_1", and returns "Roads_2". A null or
        /// whitespace template starts from "NewDomain".
        /// </summary>
        public override string GenerateValidDomainName(string template = null)
        {
            if (string.IsNullOrWhiteSpace(template))
                template = "NewDomain";
            string s = template;
            int guard = 0;
            while (true)
            {
                // Validate runs only when the candidate fails IsValid; without a validator names
                // are checked only for clashes.
                if (NameValidator != null && !NameValidator.IsValid(s))
                    s = NameValidator.Validate(s);
                // DoGetDomain compares with ==, so the clash test is ordinal and case-sensitive
                // against the models' current names.
                if (DoGetDomain(s) == null)
                    break;
                s = template + "_" + (++guard).ToString(NumberFormatInfo.InvariantInfo);
            }
            return s;
        }
        /// <summary>
        /// Each call returns a new scheduler constructed for the STA apartment state, so callers
        /// never share one.
        /// </summary>
        public override System.Threading.Tasks.TaskScheduler GetTaskScheduler()
        {
            return new SingleThreadTaskScheduler(ApartmentState.STA);
        }
        /// <summary>
        /// True when deletions are pending, when any cached domain is unsaved (negative Id), or
        /// when a cached domain created by Owner differs from its workspace copy in name, field
        /// type, kind, split or merge policy, description, codes or bounds. Domains of other owners
        /// are never compared, and a cached domain that is no longer in the workspace does not
        /// count.
        /// </summary>
        protected override bool DoHasChanges()
        {
            bool result = false;
            // Off the dispatcher thread the method re-runs itself there and returns that result,
            // since the cache and the bridged workspace are read on that thread.
            if (!_dispatcher.CheckAccess())
                return _dispatcher.Invoke(new Func<bool>(DoHasChanges));
            EnsureDomainsUptodate();
            if (_deletedDomainNames.Count > 0)
                return true;
            // Keyed by the stored workspace name (entry.Value), so a model renamed in memory still
            // pairs with its workspace domain, and EqualsName below then reports the rename.
            Dictionary<string, XtDomain> domains = new Dictionary<string, XtDomain>(StringComparer.Ordinal);
            foreach (var entry in _domains)
            {
                if (entry.Key.Id < 0)
                    return true;
                if (IsCreatedByOwner(entry.Key.Owner))
                    domains.Add(entry.Value, entry.Key);
            }
            if (domains.Count > 0)
            {
                var workspace = Workspace;
                var bridge = workspace == null ? null : workspace.Bridge;
                var workspaceDomains = bridge == null ? null : bridge.Workspace as IWorkspaceDomains2;
                var currentDomains = EnumerateDomains(workspaceDomains == null ? null : workspaceDomains.Domains);
                // The checks stop at the first difference; EqualsDetails repeats the kind check
                // before it compares codes or range bounds.
                foreach (
                    var domain in currentDomains.Where(d => IsCreatedByOwner(d.Owner)))
                {
                    XtDomain model;
                    if (!domains.TryGetValue(domain.Name, out model))
                        continue;
                    if (!EqualsName(model, domain))
                    {
                        result = true;
                        break;
                    }
                    if (!EqualsFieldType(model, domain))
                    {
                        result = true;
                        break;
                    }
                    if (!EqualsType(model, domain))
                    {
                        result = true;
                        break;
                    }
                    if (!EqualsSplitPolicy(model, domain))
                    {
                        result = true;
                        break;
                    }
                    if (!EqualsMergePolicy(model, domain))
                    {
                        result = true;
                        break;
                    }
                    if (!EqualsDescription(model, domain))
                    {
                        result = true;
                        break;
                    }
                    if (!EqualsDetails(model, domain))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The base class's ownership test; see IsCreatedByOwner for how blank owners match.
        /// </summary>
        protected override bool DoIsCreatedByOwner(XtDomain domain)
        {
            return IsCreatedByOwner(domain.Owner);
        }
        /// <summary>
        /// An unsaved domain (negative Id) is stamped with the current Owner so that the owner
        /// filters treat it as editable. The stored value is the name at this moment, and
        /// Dictionary.Add throws if the same model instance is added twice.
        /// </summary>
        protected override void DoAdd(XtDomain domain)
        {
            if (domain.Id < 0)
            {domain.Owner = Owner;}
            _domains.Add(domain, domain.Name);
        }
        /// <summary>
        /// The created model goes straight into the cache and reaches the workspace only through a
        /// later DoApplyChanges.
        /// </summary>
        protected override XtDomain DoAddNew(XtDomainType domainType, string domainName = null)
        {
            var result = DoCreateNew(domainType, domainName);
            DoAdd(result);
            return result;
        }
        /// <summary>
        /// Only coded-value and range kinds are supported; any other kind throws ArgumentException
        /// before a name is generated.
        /// </summary>
        protected override XtDomain DoCreateNew(XtDomainType domainType, string domainName = null)
        {
            XtDomain result;
            switch (domainType)
            {
                case XtDomainType.CodedValue:
                    result = new XtCodedValueDomain();
                    break;
                case XtDomainType.Range:
                    result = new XtRangeDomain();
                    break;
                default:
                    throw new ArgumentException(ArgumentErrorStrings.InvalidDomainKind, StringLookup.GetMessage("", 62623));
            }
            result.Name = GenerateValidDomainName(domainName);
            // Owner is stamped here as well, so a created model passes IsCreatedByOwner even
            // before it is added.
            result.Owner = Owner;
            return result;
        }
        /// <summary>
        /// Unsaved domains can always be renamed. Saved ones can be renamed only when Owner created
        /// them and the workspace supports IWorkspaceDomains3, whose AlterDomainWithName
        /// DoUpdateDomains uses for renames; anything else returns false.
        /// </summary>
        protected override bool DoCanRename(XtDomain domain)
        {
            if (domain.Id < 0)
                return true;
            if (IsCreatedByOwner(domain.Owner))
                return OpenWorkspace(workspace => workspace is IWorkspaceDomains3);
            return false;
        }
        /// <summary>
        /// Unsaved domains can always be deleted; saved ones need Owner's ownership and the
        /// workspace's own CanDeleteDomain answer, asked on a workspace opened for the current
        /// thread.
        /// </summary>
        protected override bool DoCanDelete(XtDomain domain)
        {
            if (domain.Id < 0)
                return true;
            if (!IsCreatedByOwner(domain.Owner))
                return false;
            // The delegate requires the workspace to implement IWorkspaceDomains2; the cast throws
            // InvalidCastException otherwise.
            return OpenWorkspace(workspace => ((IWorkspaceDomains2)workspace).get_CanDeleteDomain(domain.Name));
        }
        /// <summary>
        /// Removes the model from the cache only. A saved domain is queued under its stored
        /// workspace name for DoDeleteDomains; an unsaved one is just dropped. A model not in the
        /// cache is ignored.
        /// </summary>
        protected override void DoDelete(XtDomain domain)
        {
            EnsureDomainsUptodate();
            string name;
            if (!_domains.TryGetValue(domain, out name))
                return;
            _domains.Remove(domain);
            if (domain.Id >= 0)
                _deletedDomainNames.Add(name);
        }
        /// <summary>
        /// Matches on the models' current names, so a renamed domain is found by its new name and
        /// not by its workspace name; the first match wins.
        /// </summary>
        protected override XtDomain DoGetDomain(string domainName)
        {
            EnsureDomainsUptodate();
            return _domains.Select(entry => entry.Key).FirstOrDefault(domain => domain.Name == domainName);
        }
        /// <summary>
        /// Runs the search on the dispatcher thread and blocks the caller until it finishes.
        /// </summary>
        protected override IEnumerable<Dataset> DoFindUsage(
            XtDomain domain, IXtMahappCancelTracker tracker)
        {
            if (!_dispatcher.CheckAccess())
                return (IEnumerable<Dataset>) _dispatcher.Invoke(
                    new Func<XtDomain, IXtMahappCancelTracker, IEnumerable<Dataset>>(DoFindUsageImpl), domain, tracker);
            return DoFindUsageImpl(domain, tracker);
        }
        /// <summary>
        /// Writes the cache back in three steps: pending deletions, changes to saved domains, then
        /// new domains. Nothing is written for a read-only workspace or when cancellation was
        /// already requested.
        /// </summary>
        protected override void DoApplyChanges(IXtMahappCancelTracker tracker)
        {
            if (!_dispatcher.CheckAccess())
            {
                _dispatcher.Invoke(new Action<IXtMahappCancelTracker>(DoApplyChanges), tracker);
                return;
            }
            if (IsReadOnly)
                return;
            if (IsCancellationRequested(tracker))
                return;
            var workspace = Workspace;
            var bridge = workspace == null ? null : workspace.Bridge;
            var workspaceDomains = bridge == null ? null : bridge.Workspace as IWorkspaceDomains2;
            // COM failures from the three steps are gathered here and thrown together at the end,
            // so one failing domain does not stop the rest. An AddCode failure that no retry can
            // fix is rethrown from DoUpdateDomains instead, which also skips DoAddDomains.
            var transientErrors = new List<Exception>();
            DoDeleteDomains(workspaceDomains, tracker, transientErrors);
            // With an empty cache there is nothing to update or add, but the queued deletions
            // above still run.
            if (_domains != null && _domains.Count > 0)
            {
                DoUpdateDomains(workspaceDomains, tracker, transientErrors);
                DoAddDomains(workspaceDomains, tracker, transientErrors);
            }
            if (transientErrors.Count > 0)
                throw new AggregateException(transientErrors);
        }
        /// <summary>
        /// Releases the cache, the deletion queue and the packaged name once, and only when
        /// disposing explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                _domains = null;
                _deletedDomainNames = null;
                _packedNames = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Name rule built from the workspace's SQL syntax: the characters it reports as invalid,
        /// except slash, backslash, hyphen, comma and space, which stay allowed in domain names.
        /// </summary>
        private sealed class SqlNameValidator : DomainNameValidator
        {
            private readonly char[] _invalid;
            public SqlNameValidator(IWorkspace workspace)
            {
                ISQLSyntax sqlSyntax = workspace as ISQLSyntax;
                if (sqlSyntax != null)
                {
                    string invalid = sqlSyntax.GetInvalidCharacters();
                    // The returned string is read as a sequence of characters, and Except also
                    // removes duplicate characters.
                    _invalid = invalid.Except(new[] { '/', '\\', '-', ',', ' ' }).ToArray();
                }
                else
                {
                    // Without ISQLSyntax nothing is forbidden, so IsValid accepts any non-empty
                    // name.
                    _invalid = new char[0];
                }
            }
            public override bool IsValid(string name)
            {
                // Null or empty names are never valid.
                return !string.IsNullOrEmpty(name) && name.IndexOfAny(_invalid) < 0;
            }
            public override string Validate(string name)
            {
                if (name == null) throw new ArgumentNullException("name");
                // Strips every forbidden character and keeps the rest in order; unlike IsValid, it
                // throws on null.
                return string.Join(string.Empty, name.Where(c => !_invalid.Contains(c)));
            }
        }
        /// <summary>
        /// Holds an exclusive schema lock for the length of a using block. When the caller reports
        /// the object as already exclusively locked, the scope neither takes nor releases anything;
        /// otherwise it tries to take the lock and, on dispose, drops back to a shared lock only if
        /// it took it.
        /// </summary>
        private class SchemaLockScope : IDisposable
        {
            private readonly ISchemaLock _schemaLock;
            /// <summary>
            /// True only when this scope itself obtained the exclusive lock, and that decides
            /// whether Dispose downgrades it.
            /// </summary>
            private readonly bool _wasLocked;
            private bool _isDisposed;
            private bool _isLockFailed;
            public SchemaLockScope(ISchemaLock schemaLock, bool wasLocked)
            {
                _schemaLock = schemaLock;
                if (_schemaLock != null && !wasLocked)
                {
                    try
                    {
                        _schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                        _wasLocked = true;
                    }
                    catch (COMException)
                    {
                        // Any exception from the upgrade, COM or not, is kept from the caller and
                        // turned into LockUnavailable, which callers read before editing.
                        LockUnavailable = true;
                    }
                    catch (Exception)
                    {
                        LockUnavailable = true;
                    }
                }
            }
            public bool LockUnavailable
            {
                get { return _isLockFailed; }
                private set { _isLockFailed = value; }
            }
            /// <summary>
            /// Explicit interface implementation, so it runs through using or an IDisposable cast.
            /// Errors while downgrading are swallowed, and a second call does nothing.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (_isDisposed)
                    return;
                ISchemaLock schemaLock = _schemaLock;
                if (schemaLock != null)
                {
                    if (_wasLocked)
                    {
                        try
                        {
                            schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                        }
                        catch
                        {
                        }
                    }
                }
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// Copies an ArcObjects domain into a model: the common properties for both kinds, then the
        /// code list in the workspace's order for coded-value domains, or the two bounds for range
        /// domains. Any other domain kind throws ArgumentException.
        /// </summary>
        internal static XtDomain ToXtDomain(IDomain value)
        {
            ICodedValueDomain x = value as ICodedValueDomain;
            if (x != null)
            {
                int valueCount = x.CodeCount;
                XtCodedValueDomain workDomain = new XtCodedValueDomain
                                                    {
                                                        FieldType = XtFieldUtils.ToXtFieldType(value.FieldType),
                                                        Id = value.DomainID,
                                                        Name = value.Name,
                                                        Description = value.Description,
                                                        Owner = value.Owner,
                                                        MergePolicy = MergePolicyConversions.ToDomainMergePolicy(value.MergePolicy),
                                                        SplitPolicy = SplitPolicyConversions.ToDomainSplitPolicy(value.SplitPolicy)
                                                    };
                for (int value1 = 0; value1 < valueCount; value1++)
                {
                    // Code i keeps its index, which EqualsCodedValue relies on when it compares
                    // position by position.
                    workDomain.Add(x.get_Value(value1), x.get_Name(value1));
                }
                return workDomain;
            }
            IRangeDomain y = value as IRangeDomain;
            if (y != null)
            {
                XtRangeDomain valueCount = new XtRangeDomain
                                               {
                                                   FieldType = XtFieldUtils.ToXtFieldType(value.FieldType),
                                                   Id = value.DomainID,
                                                   Name = value.Name,
                                                   Description = value.Description,
                                                   Owner = value.Owner,
                                                   MergePolicy = MergePolicyConversions.ToDomainMergePolicy(value.MergePolicy),
                                                   SplitPolicy = SplitPolicyConversions.ToDomainSplitPolicy(value.SplitPolicy)
                                               };
                object setToValue;
                // A bound that TryChangeType cannot convert to the model's field type is left at
                // the model's default; the same out variable serves both bounds.
                if (valueCount.TryChangeType(y.MinValue, out setToValue))
                    valueCount.MinValue = setToValue;
                if (valueCount.TryChangeType(y.MaxValue, out setToValue))
                    valueCount.MaxValue = setToValue;
                return valueCount;
            }
            throw new ArgumentException(ArgumentErrorStrings.InvalidDomainKind, "value");
        }
        /// <summary>
        /// Builds a new ArcObjects domain from a model, copying the codes in order or the two
        /// bounds, then name, description, field type and policies. Id and Owner are not copied;
        /// DoAddDomains sets Owner itself. Kinds other than coded-value and range throw.
        /// </summary>
        public static IDomain ToEsriDomain(XtDomain domain)
        {
            IDomain result = null;
            switch (domain.Type)
            {
                case XtDomainType.CodedValue:
                    {
                        XtCodedValueDomain source = (XtCodedValueDomain)domain;
                        CodedValueDomainClass target = new CodedValueDomainClass();
                        int count = source.Count;
                        for (int index = 0; index < count; index++)
                        {
                            target.AddCode(source.GetValue(index), source.GetName(index));
                        }
                        result = target;
                    }
                    break;
                case XtDomainType.Range:
                    {
                        XtRangeDomain source = (XtRangeDomain)domain;
                        RangeDomainClass target = new RangeDomainClass {MinValue = source.MinValue, MaxValue = source.MaxValue};
                        result = target;
                    }
                    break;
                default:
                    throw new Exception(ExceptionErrorStrings.DomainIsNotConvertableToESRIDomain);
            }
            // The common properties are set after the kind-specific part, once result is known to
            // be non-null.
            result.Name = domain.Name;
            result.Description = domain.Description;
            result.FieldType = XtFieldUtils.ToEsriFieldType(domain.FieldType);
            result.MergePolicy = MergePolicyConversions.ToEsriMergePolicy(domain.MergePolicy);
            result.SplitPolicy = SplitPolicyConversions.ToEsriSplitPolicy(domain.SplitPolicy);
            return result;
        }
        /// <summary>
        /// Multi-line description of a domain for log entries: name, kind, field type and, when
        /// present, owner. A domain of esriDTString kind gets the unknown-domain label, and any
        /// other unlisted kind gets a null label.
        /// </summary>
        private static string ToString(IDomain domain)
        {
            string type;
            switch (domain.Type)
            {
                case esriDomainType.esriDTCodedValue:
                    type = ExceptionErrorStrings.CodedValueDomain;
                    break;
                case esriDomainType.esriDTRange:
                    type = ExceptionErrorStrings.RangeDomain;
                    break;
                case esriDomainType.esriDTString:
                    type = ExceptionErrorStrings.UnknownDomain;
                    break;
                default:
                    type = null;
                    break;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(StringLookup.GetMessage("", 63385), domain.Name);
            sb.Append(Environment.NewLine).AppendFormat(StringLookup.GetMessage("", 59699), type);
            sb.Append(Environment.NewLine).AppendFormat(StringLookup.GetMessage("", 61621), ReflectionUtils.GetEnumDisplayName(XtFieldUtils.ToXtFieldType(domain.FieldType)));
            if (!string.IsNullOrEmpty(domain.Owner))
                sb.Append(Environment.NewLine).AppendFormat(StringLookup.GetMessage("", 63050), domain.Owner);
            return sb.ToString();
        }
        /// <summary>
        /// A null tracker means no cancellation.
        /// </summary>
        private static bool IsCancellationRequested(IXtMahappCancelTracker cancelTracker)
        {
            return cancelTracker != null && cancelTracker.IsCanceled;
        }
        private static bool EqualsFieldType(XtDomain model, IDomain domain)
        {
            return model.FieldType == XtFieldUtils.ToXtFieldType(domain.FieldType);
        }
        /// <summary>
        /// Kinds must match first; coded-value domains then compare every code and range domains
        /// both bounds. A model kind outside those two compares as equal here, though EqualsType
        /// has already returned false for it.
        /// </summary>
        private static bool EqualsDetails(XtDomain model, IDomain domain)
        {
            if (!EqualsType(model, domain))
                return false;
            switch (model.Type)
            {
                case XtDomainType.CodedValue:
                    return EqualsCodedValue((XtCodedValueDomain)model,(ICodedValueDomain) domain);
                case XtDomainType.Range:
                    XtRangeDomain rangeModel = (XtRangeDomain)model;
                    IRangeDomain rangeDomain = (IRangeDomain)domain;
                    return EqualsMinValue(rangeModel, rangeDomain) && EqualsMaxValue(rangeModel, rangeDomain);
            }
            return true;
        }
        /// <summary>
        /// A workspace bound that cannot be converted to the model's field type counts as
        /// different, so DoUpdateDomains rewrites it from the model.
        /// </summary>
        private static bool EqualsMinValue(XtRangeDomain model, IRangeDomain domain)
        {
            object setToValue;
            if (!model.TryChangeType(domain.MinValue, out setToValue))
                return false;
            return model.Comparer.Compare(model.MinValue, setToValue) == 0;
        }
        private static bool EqualsMaxValue(XtRangeDomain model, IRangeDomain domain)
        {
            object setToValue;
            if (!model.TryChangeType(domain.MaxValue, out setToValue))
                return false;
            return model.Comparer.Compare(model.MaxValue, setToValue) == 0;
        }
        /// <summary>
        /// A model kind other than coded-value or range never matches.
        /// </summary>
        private static bool EqualsType(XtDomain model, IDomain domain)
        {
            switch (model.Type)
            {
                case XtDomainType.CodedValue:
                    return domain.Type == esriDomainType.esriDTCodedValue;
                case XtDomainType.Range:
                    return domain.Type == esriDomainType.esriDTRange;
            }
            return false;
        }
        /// <summary>
        /// Counts must match, then each position is compared from last to first, so order matters:
        /// model 1:"A", 2:"B" against workspace 2:"B", 1:"A" fails at index 1. A workspace value
        /// that TryChangeType cannot convert is not counted as different, so only its name is
        /// compared.
        /// </summary>
        private static bool EqualsCodedValue(XtCodedValueDomain model, ICodedValueDomain domain)
        {
            int codedValueCount = domain.CodeCount;
            int modelValueCount = model.Count;
            if (codedValueCount != modelValueCount)
                return false;
            for (int i = codedValueCount - 1; i >= 0; --i)
            {
                object setToValue;
                if (model.TryChangeType(domain.get_Value(i), out setToValue) &&
                    model.Comparer.Compare(model.GetValue(i), setToValue) != 0)
                    return false;
                // Names compare ordinally, so a change of case counts as a difference.
                if (!string.Equals(model.GetName(i), domain.get_Name(i), StringComparison.Ordinal))
                    return false;
            }

            return true;
        }
        private static bool EqualsDescription(XtDomain model, IDomain domain)
        {
            return string.Equals(model.Description, domain.Description, StringComparison.Ordinal);
        }
        private static bool EqualsMergePolicy(XtDomain model, IDomain domain)
        {
            return model.MergePolicy == MergePolicyConversions.ToDomainMergePolicy(domain.MergePolicy);
        }
        private static bool EqualsName(XtDomain model, IDomain domain)
        {
            return string.Equals(model.Name, domain.Name, StringComparison.Ordinal);
        }
        private static bool EqualsSplitPolicy(XtDomain model, IDomain domain)
        {
            return model.SplitPolicy == SplitPolicyConversions.ToDomainSplitPolicy(domain.SplitPolicy);
        }
        /// <summary>
        /// On the dispatcher thread it hands back the shared bridged workspace and sets close to
        /// false so that it is not released. On any other thread it unpacks _packedNames and opens
        /// a fresh workspace object, and sets close to true so that the caller releases it.
        /// </summary>
        private IWorkspace OpenWorkspace(out bool close)
        {
            bool nonDispatchThread = !_dispatcher.CheckAccess();
            if (nonDispatchThread)
            {
                close = true;
                ESRI.ArcGIS.esriSystem.NameFactoryClass nameFactory = new ESRI.ArcGIS.esriSystem.NameFactoryClass();
                // UnpackageNames takes the package by ref, so the field itself is passed.
                IEnumName enumnames = nameFactory.UnpackageNames(ref _packedNames);
                enumnames.Reset();
                return (IWorkspace) enumnames.Next().Open();
            }
            close = false;
            var x = Workspace;
            return x == null ? null : x.Bridge != null ? x.Bridge.Workspace as IWorkspace : null;
        }
        /// <summary>
        /// Runs valueReceiver on a workspace suited to the current thread and returns its answer. A
        /// workspace opened for this call alone is released in finally, even if valueReceiver
        /// throws; the shared one is left alone.
        /// </summary>
        private bool OpenWorkspace(Func<IWorkspace, bool> valueReceiver)
        {
            bool close = false;
            IWorkspace workspace = null;
            try
            {
                workspace = OpenWorkspace(out close);
                return valueReceiver(workspace);
            }
            finally
            {
                if (close)
                {
                    // Only runtime callable wrappers are released; ReleaseComObject drops this
                    // wrapper's reference count.
                    if (workspace != null && Marshal.IsComObject(workspace))
                        Marshal.ReleaseComObject(workspace);
                }
            }
        }
        /// <summary>
        /// Decides whether an edit may go ahead. A null schemaLock throws. With no lock information
        /// it allows the edit. If an exclusive lock exists, isExclusivelyLocked becomes true and
        /// the answer is whether that lock's user passes IsCreatedByOwner; with only shared locks
        /// the edit is allowed.
        /// </summary>
        private bool CanLockSchema(ISchemaLock schemaLock, out bool isExclusivelyLocked)
        {
            if (schemaLock == null)
                throw new ArgumentNullException(StringLookup.GetMessage("", 59270));
            isExclusivelyLocked = false;
            IEnumSchemaLockInfo lockInfos = GetCurrentSchemaLocks(schemaLock);
            if (lockInfos == null)
                return true;
            lockInfos.Reset();
            ISchemaLockInfo lockInfo;
            while ((lockInfo = lockInfos.Next()) != null)
            {
                // The first exclusive lock found decides the answer; shared locks are skipped.
                if (lockInfo.SchemaLockType == esriSchemaLock.esriExclusiveSchemaLock)
                {
                    isExclusivelyLocked = true;
                    return IsCreatedByOwner(lockInfo.UserName);
                }
            }
            return true;
        }
        /// <summary>
        /// A lock source that does not implement the query yields null instead of an exception;
        /// DebuggerStepThrough keeps the debugger from stepping into this wrapper.
        /// </summary>
        [DebuggerStepThrough]
        private static IEnumSchemaLockInfo GetCurrentSchemaLocks(ISchemaLock schemaLock)
        {
            IEnumSchemaLockInfo lockInfos = null;
            try
            {
                schemaLock.GetCurrentSchemaLocks(out lockInfos);
            }
            catch (NotImplementedException)
            {
            }
            return lockInfos;
        }
        /// <summary>
        /// Drains _deletedDomainNames against the workspace. A queued name that no longer matches
        /// an owned workspace domain is dropped. A match is deleted when the workspace allows it;
        /// if it refuses, or a COM error occurs, the workspace domain is read back into the cache
        /// so that the model shows it again. Cancellation returns at once and leaves the
        /// unprocessed names queued for the next apply.
        /// </summary>
        private void DoDeleteDomains(IWorkspaceDomains2 workspaceDomains, 
            IXtMahappCancelTracker tracker, ICollection<Exception> errors)
        {
            if (_deletedDomainNames.Count <= 0)
                return;
            if (IsCancellationRequested(tracker))
                return;
            IDomain domain;
            // Only domains created by Owner are candidates, keyed by workspace name; ToDictionary
            // throws if two of them share a name.
            IDictionary<string, IDomain> workDomains = EnumerateDomains(workspaceDomains == null ? null : workspaceDomains.Domains)
                .Where(d => IsCreatedByOwner(d.Owner)).ToDictionary(d => d.Name);
            if (IsCancellationRequested(tracker))
                return;
            // A snapshot, because the loop removes names from the set it came from.
            string[] deletedDomainNames = _deletedDomainNames.ToArray();
            int index = 0;
            while (index < deletedDomainNames.Length)
            {
                string name = deletedDomainNames[index];
                if (IsCancellationRequested(tracker))
                    return;
                if (!workDomains.TryGetValue(name, out domain))
                {
                    // The domain is already gone from the workspace or belongs to another owner,
                    // so nothing is left to delete.
                    _deletedDomainNames.Remove(name);
                }
                else
                {
                    if (IsCancellationRequested(tracker))
                        return;
                    // Stays false when deletion is refused as well as when it fails, and in both
                    // cases the domain returns to the cache.
                    bool suppressError = false;
                    try
                    {
                        if (workspaceDomains != null && workspaceDomains.get_CanDeleteDomain(domain.Name))
                        {
                            // Deleted by name; the name leaves both the lookup and the queue only
                            // after DeleteDomain succeeds.
                            workspaceDomains.DeleteDomain(domain.Name);
                            workDomains.Remove(name);
                            _deletedDomainNames.Remove(name);
                            suppressError = true;
                        }
                    }
                    catch (COMException ce)
                    {
                        Logger.Error(ce, "Delete domain {0} ", ToString(domain));
                        AddException(ce, domain, errors);
                    }
                    // The model removed by DoDelete does not come back; a fresh model read from
                    // the workspace takes its place.
                    if (!suppressError)
                        DoAdd(ToXtDomain(domain));
                }
                index++;
            }
            // Reached only when the loop finished without cancellation; by then every queued name
            // was deleted, dropped or returned to the cache.
            _deletedDomainNames.Clear();
        }
        /// <summary>
        /// Copies edits of saved, owned models onto their workspace domains, matched by stored
        /// workspace name. Inside a schema lock scope it changes, in order, name, description,
        /// merge and split policy, and, when kind and field type still match, the range bounds or
        /// the whole code list. If anything changed, the domain is altered in the workspace and its
        /// model is replaced by a fresh read.
        /// </summary>
        private void DoUpdateDomains(IWorkspaceDomains2 workspaceDomains, IXtMahappCancelTracker tracker, ICollection<Exception> errors)
        {
            if (IsCancellationRequested(tracker))
                return;
            // Snapshot keyed by stored workspace name, so lookups stay valid while _domains is
            // changed below.
            Dictionary<string, XtDomain> persistedDomains = _domains.Where(entry => entry.Key.Id >= 0 && IsCreatedByOwner(entry.Key.Owner)).ToDictionary(entry => entry.Value, entry => entry.Key);

            if (IsCancellationRequested(tracker))
                return;
            foreach (IDomain domain1 in EnumerateDomains(workspaceDomains == null ? null : workspaceDomains.Domains).Where(d => IsCreatedByOwner(d.Owner)))
            {
                if (IsCancellationRequested(tracker))
                    return;
                XtDomain model;
                if (!persistedDomains.TryGetValue(domain1.Name, out model))
                    continue;
                // Kept because domain1.Name may be overwritten below, and AlterDomainWithName
                // needs the old name.
                string previousName = domain1.Name;
                bool nameAltered = false;
                int alterationCount = 0;
                // A null scope (no ISchemaLock, or an exclusive lock held by another user) or an
                // unavailable lock leaves alterationCount at zero, so the domain is skipped and no
                // error is recorded.
                using (SchemaLockScope working = GetWorkspaceSchemaWhileWorking(domain1 as ISchemaLock))
                {
                    if (working != null && !working.LockUnavailable)
                    {
                        if (!EqualsName(model, domain1))
                        {
                            domain1.Name = model.Name;
                            nameAltered = true;
                            ++alterationCount;
                        }
                        if (!EqualsDescription(model, domain1))
                        {
                            domain1.Description = model.Description;
                            ++alterationCount;
                        }
                        if (!EqualsMergePolicy(model, domain1))
                        {
                            domain1.MergePolicy = MergePolicyConversions.ToEsriMergePolicy(model.MergePolicy);
                            ++alterationCount;
                        }
                        if (!EqualsSplitPolicy(model, domain1))
                        {
                            domain1.SplitPolicy = SplitPolicyConversions.ToEsriSplitPolicy(model.SplitPolicy);
                            ++alterationCount;
                        }

                        // A change of kind or field type is never written; only when both still
                        // match are bounds or codes compared.
                        if ((EqualsType(model, domain1) &&
                             EqualsFieldType(model, domain1)))
                        {
                            if (model.Type == XtDomainType.Range &&
                                domain1.Type == esriDomainType.esriDTRange)
                            {

                                if (IsCancellationRequested(tracker))
                                    return;
                                IRangeDomain target = (IRangeDomain)domain1;
                                XtRangeDomain source = (XtRangeDomain)model;
                                if (!EqualsMinValue(source, target))
                                {
                                    target.MinValue = source.MinValue;
                                    ++alterationCount;
                                }
                                if (!EqualsMaxValue(source, target))
                                {
                                    target.MaxValue = source.MaxValue;
                                    ++alterationCount;
                                }
                            }
                            else if ((model.Type == XtDomainType.CodedValue &&
                                      domain1.Type == esriDomainType.esriDTCodedValue))
                            {
                                if (IsCancellationRequested(tracker))
                                    return;
                                ICodedValueDomain target = (ICodedValueDomain)domain1;
                                XtCodedValueDomain source = (XtCodedValueDomain)model;
                                if (!EqualsCodedValue(source, target))
                                {
                                    if (IsCancellationRequested(tracker))
                                        return;
                                    // Codes are removed back to front by value and then re-added
                                    // in the model's order, so a reordered list is rewritten
                                    // whole.
                                    for (int i = target.CodeCount - 1; i >= 0; --i)
                                    {
                                        target.DeleteCode(target.get_Value(i));
                                        if (IsCancellationRequested(tracker))
                                            return;
                                    }
                                    for (int i = 0, count = source.Count; i < count; ++i)
                                    {
                                        object value = source.GetValue(i);
                                        string name = source.GetName(i);
                                        try
                                        {
                                            target.AddCode(value, name);
                                        }
                                        catch (COMException ex)
                                        {
                                            Logger.Error(ex, "AddCode {0} {1} {2}", value, name, ToString(domain1));
                                            // This is the code that AddException maps at case 18
                                            // (-2147209215 + 18). For small integer, integer and
                                            // single fields the value is retried as each listed
                                            // type in turn, and the first type AddCode accepts is
                                            // kept; a small integer field, for example, tries
                                            // Int32, then Int64, Single and Double.
                                            if (ex.ErrorCode == -2147209197)
                                            {
                                                TypeCode[] conversions;
                                                switch (domain1.FieldType)
                                                {
                                                    case esriFieldType.esriFieldTypeSmallInteger:
                                                        conversions = new[]
                                                        {
                                                            TypeCode.Int32, TypeCode.Int64, TypeCode.Single,
                                                            TypeCode.Double
                                                        };
                                                        break;
                                                    case esriFieldType.esriFieldTypeInteger:
                                                        conversions = new[]
                                                        {
                                                            TypeCode.Int64, TypeCode.Single, TypeCode.Double
                                                        };
                                                        break;
                                                    case esriFieldType.esriFieldTypeSingle:
                                                        conversions = new[] {TypeCode.Double};
                                                        break;
                                                    default:
                                                        conversions = null;
                                                        break;
                                                }
                                                if (conversions != null)
                                                {
                                                    bool converted = false;
                                                    TypeCode[] convs = conversions;
                                                    for (int i1 = 0; i1 < convs.Length; i1++)
                                                    {
                                                        TypeCode type = convs[i1];
                                                        try
                                                        {
                                                            target.AddCode(Convert.ChangeType(value, type), name);
                                                            converted = true;
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    // continue moves on to the model's next code.
                                                    if (converted)
                                                        continue;
                                                }
                                            }
                                            // When no retry succeeds, the error is recorded and
                                            // rethrown, which leaves DoUpdateDomains and skips the
                                            // remaining domains and DoAddDomains; the using block
                                            // still downgrades the lock.
                                            AddException(ex, domain1, errors);
                                            throw;
                                        }
                                        if (IsCancellationRequested(tracker))
                                            return;
                                    }
                                    // The whole rewritten code list counts as one alteration.
                                    ++alterationCount;
                                }
                            }
                        }
                    }
                }
                // Runs after the scope has been disposed. A rename needs IWorkspaceDomains3 and
                // the previous workspace name, and AlterDomain is then called for every change.
                // The model is swapped for a fresh read under the new name, so its stored name, Id
                // and owner match the workspace, and the old model instance leaves the cache.
                if (alterationCount > 0)
                    try
                    {
                        if (nameAltered)
                            ((IWorkspaceDomains3)workspaceDomains).AlterDomainWithName(domain1, previousName);
                        workspaceDomains.AlterDomain(domain1);
                        _domains.Remove(model);
                        DoAdd(model = ToXtDomain(workspaceDomains.get_DomainByName(domain1.Name)));
                    }
                    catch (COMException ce)
                    {
                        // A failed alter is recorded and the model stays cached with its edits, so
                        // DoHasChanges still reports them.
                        Logger.Error(ce, "alter {0}", ToString(domain1));
                        AddException(ce, domain1, errors);
                    }
            }
        }
        /// <summary>
        /// Writes every unsaved model (negative Id) to the workspace with the current Owner, then
        /// replaces it in the cache with a fresh read of the added domain by name. The list is
        /// built first because the loop changes _domains. A model whose AddDomain call fails stays
        /// cached with its negative Id and is tried again on the next apply.
        /// </summary>
        private void DoAddDomains(IWorkspaceDomains2 workspaceDomains, IXtMahappCancelTracker tracker,
            ICollection<Exception> errors)
        {
            if (IsCancellationRequested(tracker))
                return;
            foreach (var workDomain in _domains.Where(entry => entry.Key.Id < 0).Select(entry => entry.Key).ToList())
            {
                if (IsCancellationRequested(tracker))
                    return;
                IDomain domain = ToEsriDomain(workDomain);
                // Owner is set on the new domain so that IsCreatedByOwner treats it as editable
                // once it is read back.
                domain.Owner = Owner;
                try
                {
                    workDomain.Id = workspaceDomains.AddDomain(domain);
                    workDomain.Owner = domain.Owner;
                    _domains.Remove(workDomain);
                    XtDomain addedDomain = ToXtDomain(workspaceDomains.get_DomainByName(domain.Name));
                    DoAdd(addedDomain);
                }
                catch (COMException ce)
                {
                    Logger.Error(ce, "ToDomain {0}", ToString(domain));
                    AddException(ce, domain, errors);
                }
            }
        }
        /// <summary>
        /// Adds exactly one exception to errors, wrapping the COM error. The switch indexes
        /// consecutive error codes counted from -2147209215, so case 0 is -2147209215 and case 3 is
        /// -2147209212. Each known code gets a localized message naming the domain and, for some
        /// codes, its owner, field type or kind. Case 9 and codes outside 0 to 23 leave the message
        /// null, so the wrapper gets the default Exception message.
        /// </summary>
        private void AddException(COMException ex, IDomain domain, ICollection<Exception> errors)
        {
            string message = null;
            string fieldType;
            switch (ex.ErrorCode + 2147209215)
            {
                case 0:
                    message = string.Format(StringLookup.GetMessage("", 59122), domain.Name);
                    break;
                case 1:
                    message = string.Format(StringLookup.GetMessage("", 60293), domain.Name);
                    break;
                case 2:
                    message = string.Format(StringLookup.GetMessage("", 58314), domain.Name);
                    break;
                case 3:
                    message = string.Format(StringLookup.GetMessage("", 58882), domain.Name);
                    break;
                case 4:
                    message = string.Format(StringLookup.GetMessage("", 63287), domain.Name);
                    break;
                case 5:
                    // This message uses the domain's own owner, while case 12 below uses the
                    // manager's Owner.
                    message = string.Format(StringLookup.GetMessage("", 59670), domain.Name, domain.Owner);
                    break;
                case 6:
                    fieldType = ReflectionUtils.GetEnumDisplayName(XtFieldUtils.ToXtFieldType(domain.FieldType));
                    message = string.Format(StringLookup.GetMessage("", 62907), domain.Name, fieldType);
                    break;
                case 7:
                    message = string.Format(StringLookup.GetMessage("", 59996), domain.Name);
                    break;
                case 8:
                    message = string.Format(StringLookup.GetMessage("", 63709), domain.Name);
                    break;
                case 9:
                    break;
                case 10:
                    message = string.Format(StringLookup.GetMessage("", 62308), domain.Name);
                    break;
                case 11:
                    fieldType = ReflectionUtils.GetEnumDisplayName(XtFieldUtils.ToXtFieldType(domain.FieldType));
                    message = string.Format(StringLookup.GetMessage("", 57485), domain.Name, fieldType);
                    break;
                case 12:
                    message = string.Format(StringLookup.GetMessage("", 59924), domain.Name, Owner);
                    break;
                case 13:
                    message = string.Format(StringLookup.GetMessage("", 57992), domain.Name);
                    break;
                case 14:
                    message = string.Format(StringLookup.GetMessage("", 57604), domain.Name);
                    break;
                case 15:
                    string type;
                    switch (domain.Type)
                    {
                        case esriDomainType.esriDTCodedValue:
                            type = ReflectionUtils.GetEnumDisplayName(XtDomainType.CodedValue);
                            break;
                        case esriDomainType.esriDTRange:
                            type = ReflectionUtils.GetEnumDisplayName(XtDomainType.Range);
                            break;
                        case esriDomainType.esriDTString:
                            type = ExceptionErrorStrings.UnknownDomain;
                            break;
                        default:
                            type = null;
                            break;
                    }
                    message = string.Format(StringLookup.GetMessage("", 61611), domain.Name, type);
                    break;
                case 16:
                    message = string.Format(StringLookup.GetMessage("", 60651), domain.Name);
                    break;
                case 17:
                    message = string.Format(StringLookup.GetMessage("", 57422), domain.Name);
                    break;
                case 18:
                    message = string.Format(StringLookup.GetMessage("", 63033), domain.Name);
                    break;
                case 19:
                    fieldType = ReflectionUtils.GetEnumDisplayName(XtFieldUtils.ToXtFieldType(domain.FieldType));
                    message = string.Format(StringLookup.GetMessage("", 59873), fieldType, domain.Name);
                    break;
                case 20:
                    message = string.Format(StringLookup.GetMessage("", 58338), domain.Name);
                    break;
                case 21:
                    message = string.Format(StringLookup.GetMessage("", 63029), domain.Name);
                    break;
                case 22:
                    message = string.Format(StringLookup.GetMessage("", 58172), domain.Name);
                    break;
                case 23:
                    message = string.Format(StringLookup.GetMessage("", 58141), domain.Name);
                    break;
                default:
                    break;
            }
            errors.Add(new Exception(message, ex));
        }
        /// <summary>
        /// Loads the cache once per workspace on the dispatcher thread. A non-null _domains is kept
        /// as it is, so domains changed in the workspace by others show up only after the Workspace
        /// setter assigns a different value. All domains are loaded, other owners' included, each
        /// keyed by its workspace name.
        /// </summary>
        private void EnsureDomainsUptodate()
        {
            if (!_dispatcher.CheckAccess())
            {
                // Blocks until the load has run on the dispatcher thread.
                _dispatcher.Invoke(new Action(EnsureDomainsUptodate));
                return;
            }
            if (_domains == null)
            {
                _domains = new Dictionary<XtDomain, string>();
                var workspace = Workspace;
                var bridge = workspace == null ? null : workspace.Bridge;
                var workspaceDomains = bridge == null ? null : bridge.Workspace as IWorkspaceDomains2;
                var workspaceDomains1 = workspaceDomains == null ? null : workspaceDomains.Domains;
                // Each loaded model carries the workspace's DomainID and owner, and DoAdd stamps
                // Owner only on models with a negative Id.
                foreach (
                    XtDomain domain in
                        EnumerateDomains(workspaceDomains1).Select(ToXtDomain))
                    DoAdd(domain);
            }
        }
        /// <summary>
        /// Null and empty count as the same blank owner, so a blank domain owner matches a blank
        /// Owner. Otherwise string.Equals compares ordinally and case-sensitively, so "gis" does
        /// not match "GIS". When Owner is null, as this class leaves it for workspaces other than
        /// remote databases, only blank-owned domains count as created by Owner.
        /// </summary>
        private bool IsCreatedByOwner(string value)
        {
            if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(Owner))
                return true;
            return string.Equals(value, Owner);
        }
        /// <summary>
        /// Returns null when the domain has no ISchemaLock or when CanLockSchema refuses; otherwise
        /// a scope that knows whether an exclusive lock already exists.
        /// </summary>
        private SchemaLockScope GetWorkspaceSchemaWhileWorking(ISchemaLock schemaLock)
        {
            if (schemaLock == null)
                return null;
            bool wasLocked;
            if (CanLockSchema(schemaLock, out wasLocked))
                return new SchemaLockScope(schemaLock, wasLocked);
            return null;
        }
        /// <summary>
        /// Lazy: Reset runs only when enumeration starts, and a null source yields nothing.
        /// </summary>
        private static IEnumerable<IDomain> EnumerateDomains(IEnumDomain domains)
        {
            if (domains != null)
            {
                domains.Reset();
                IDomain domain;
                while ((domain = domains.Next()) != null)
                {
                    yield return domain;
                }
            }
        }
        /// <summary>
        /// The tables and feature classes of the workspace whose fields use the domain, each with those fields.
        /// </summary>
        private IEnumerable<Dataset> DoFindUsageImpl(XtDomain domain, IXtMahappCancelTracker tracker)
        {
            // Fields are matched against the domain's stored workspace name, not its current model
            // name, so a rename that has not been applied still finds the fields. No workspace, or
            // a model missing from the cache, gives an empty list.
            var result = new List<Dataset>();
            IXtWorkspace workspace = Workspace;
            var ws = workspace == null || workspace.Bridge == null ? null : workspace.Bridge.Workspace as IWorkspace;
            string domainName;
            EnsureDomainsUptodate();
            if (ws == null || !_domains.TryGetValue(domain, out domainName))
                return result;
            foreach (IDatasetName datasetName in EnumerateDatasetNames(ws.get_DatasetNames(esriDatasetType.esriDTAny), tracker))
            {
                // Every name is opened. Names that do not open as ITable are skipped, and only
                // datasets with at least one matching field are returned.
                var table = ((IName)datasetName).Open() as ITable;
                if (table == null)
                    continue;
                IFields fields = table.Fields;
                var dataset = new Dataset { Name = datasetName.Name };
                // Domain names are compared with ==, so the match is ordinal and case-sensitive.
                foreach (IField field in Enumerable.Range(0, fields.FieldCount).Select(fields.get_Field)
                    .Where(f => f.Domain != null && f.Domain.Name == domainName))
                    dataset.Fields.Add(new Field { Name = field.Name });
                if (dataset.Fields.Count > 0)
                    result.Add(dataset);
            }
            return result;
        }
        /// <summary>
        /// Depth-first walk: each name is yielded before its subset names, which are walked
        /// recursively except for feature classes, tables and raster bands. An error reading
        /// SubsetNames is swallowed and that branch is skipped. Cancellation stops the walk at the
        /// next name, nested levels included.
        /// </summary>
        private static IEnumerable<IDatasetName> EnumerateDatasetNames(IEnumDatasetName datasetNames, IXtMahappCancelTracker tracker)
        {
            if (datasetNames != null)
            {
                datasetNames.Reset();
                IDatasetName datasetName;
                while ((datasetName = datasetNames.Next()) != null)
                {
                    if (IsCancellationRequested(tracker))
                    {
                        yield break;
                    }
                    yield return datasetName;
                    // The type is checked after the name is yielded, so a consumer sees a
                    // container before its children.
                    esriDatasetType datasetType = datasetName.Type;
                    if (datasetType == esriDatasetType.esriDTFeatureClass ||
                        datasetType == esriDatasetType.esriDTTable ||
                        datasetType == esriDatasetType.esriDTRasterBand)
                        continue;
                    IEnumDatasetName datasetNames1 = null;
                    try
                    {
                        datasetNames1 = datasetName.SubsetNames;
                    }
                    catch
                    {
                    }
                    if (datasetNames1 == null)
                        continue;
                    foreach (IDatasetName subName in EnumerateDatasetNames(datasetNames1, tracker))
                    {
                        yield return subName;
                    }
                }
            }
        }
        /// <summary>
        /// Lazy walk over a dataset enumerator that stops once cancellation is requested; a null
        /// source yields nothing.
        /// </summary>
        private static IEnumerable<IDataset> EnumerateDatasets(IEnumDataset datasets, IXtMahappCancelTracker tracker)
        {
            if (datasets != null)
            {
                datasets.Reset();
                IDataset dataset;
                while ((dataset = datasets.Next()) != null)
                {
                    if (IsCancellationRequested(tracker))
                    {
                        yield break;
                    }
                    yield return dataset;
                }
            }
        }
        /// <summary>
        /// Yields the dataset names of the mosaic dataset's boundary, catalog, stereo table and
        /// seamline, in that order. Any part that is not a dataset or has no dataset name is
        /// skipped, so the result has at most four names.
        /// </summary>
        private static IEnumerable<IDatasetName> EnumerateAssociatedRasters(IMosaicDataset dataset)
        {
            IDatasetName name;
            IDataset df;
            if ((df = dataset.Boundary as IDataset) != null && (name = df.FullName as IDatasetName) != null)
                yield return name;
            if ((df = dataset.Catalog as IDataset) != null && (name = df.FullName as IDatasetName) != null)
                yield return name;
            if ((df = dataset.StereoTable as IDataset) != null && (name = df.FullName as IDatasetName) != null)
                yield return name;
            if ((df = dataset.Seamline as IDataset) != null && (name = df.FullName as IDatasetName) != null)
                yield return name;
        }
    }
}
