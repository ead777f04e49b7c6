/*
 * Pairs a geodatabase domain with a workspace so the pair can act as a single value key. Equality
 * uses reference identity of both objects, since `==` on interface types compares references, and
 * the hash is built to agree with it.
 */
using System;


namespace IxdaVan
{
    class DomainWorkspaceKey : IEquatable<DomainWorkspaceKey>
    {
        private ESRI.ArcGIS.Geodatabase.IDomain _fromDomain;
        private ESRI.ArcGIS.Geodatabase.IWorkspace _fromWorkspace;

        public DomainWorkspaceKey(ESRI.ArcGIS.Geodatabase.IDomain fromDomain, ESRI.ArcGIS.Geodatabase.IWorkspace fromWorkspace)
        {
            Domain = fromDomain;
            Workspace = fromWorkspace;
        }

        public ESRI.ArcGIS.Geodatabase.IDomain Domain
        {
            get { return _fromDomain; }
            set { _fromDomain = value; }
        }

        public ESRI.ArcGIS.Geodatabase.IWorkspace Workspace
        {
            get { return _fromWorkspace; }
            set { _fromWorkspace = value; }
        }

        public override bool Equals(object obj)
        {
            DomainWorkspaceKey obj2 = obj as DomainWorkspaceKey;
            if (obj2 == null)
                return false;
            // Both members must be the very same objects; two null members also count as equal.
            return this.Domain == obj2.Domain && this.Workspace == obj2.Workspace;
        }

        /// <summary>
        /// Uses only the domain's hash when a domain is present, so keys sharing a domain but not a
        /// workspace hash alike and Equals tells them apart. Workspace alone decides the hash when
        /// Domain is null.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.Domain != null)
                return this.Domain.GetHashCode();
            if (this.Workspace == null)
                return 0;
            else 
                return this.Workspace.GetHashCode();
        }

        #region IEquatable<DomainWorkspaceKey> Members

        /// <summary>
        /// Same test as the object overload, without the cast.
        /// </summary>
        public bool Equals(DomainWorkspaceKey other)
        {
            if (other == null)
                return false;
            return this.Domain == other.Domain && this.Workspace == other.Workspace;
        }

        #endregion
    }
}
