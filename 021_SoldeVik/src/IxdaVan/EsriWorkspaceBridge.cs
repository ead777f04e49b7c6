/*
 * Adapts a native ArcObjects IWorkspace to the IXtWorkspaceBridge contract, answering each member
 * by calling the native workspace or one of its extension helpers. Connection properties are
 * wrapped twice, first in EsriPropertySetBridge and then in PropertySetWrapper. The two collection
 * properties are iterators that walk the native enumerators lazily and yield one bridge per item.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    /// <summary>
    /// This is the standard wrapper to create workspace objects.
    /// </summary>
    internal sealed class EsriWorkspaceBridge : IXtWorkspaceBridge
    {
        #region private variables
        private readonly IWorkspace _workspace;
        #endregion

        #region Constructors
        public EsriWorkspaceBridge(IWorkspace workspace)
        {
            _workspace = workspace;
        }
        #endregion

        #region IXtWorkspaceBridge implemented
        /// <summary>
        /// native esri type. this is the key property when you want to jump back to pure esri world.
        /// </summary>
        public object Workspace
        {
            // Returns the same IWorkspace passed to the constructor, typed as object, so callers
            // can cast back to it.
            get { return _workspace; }
        }

        public IXtPropertySet ConnectionProperties
        {
            get
            {
                var propertySet = WorkspaceConnectionProperty.GetConnectionProperties(_workspace);
                // A null from the helper is passed on as null rather than wrapped as an empty set.
                return propertySet != null ? new PropertySetWrapper(new EsriPropertySetBridge(propertySet)) : null;
            }
        }

        public string PathName
        {
            get
            {
                return _workspace.PathName;
            }
        }

        public XtWorkspaceType Type
        {
            get
            {
                return _workspace.Type.ToXtWorkspaceType();
            }
        }

        public void ExecuteSQL(string sqlStmt)
        {
            _workspace.ExecuteSQL(sqlStmt);
        }

        public bool Exists()
        {
            return _workspace.Exists();
        }

        public bool IsEdited
        {
            get { return _workspace.IsBeingEdited(); }
        }
        public bool IsDirectory()
        {
            return _workspace.IsDirectory();
        }

        public IEnumerable<IXtSpatialReferenceBridge> SpatialReferences
        {
            get
            {
                // Iterator body: nothing runs until enumeration starts. A workspace without
                // spatial reference info, or with no enumerator, yields an empty sequence.
                var srInfos = _workspace as IWorkspaceSpatialReferenceInfo;
                if (srInfos == null)
                    yield break;

                var enumerator = srInfos.SpatialReferenceInfo;
                if (enumerator == null)
                    yield break;

                // Reset makes each enumeration of this property start at the first entry of the
                // native enumerator.
                enumerator.Reset();
                int srid;
                ISpatialReference spatialReference;
                // Next returns null after the last entry, which ends the loop; the id written to
                // srid is not used.
                while (null != (spatialReference = enumerator.Next(out srid)))
                {
                    yield return new SpatialReferenceBridge(spatialReference);
                }
            }
        }
        public IEnumerable<IXtWorkspaceConfiguartionKeywordBridge> ConfigurationKeywords
        {
            get
            {
                bool canGetConfigurationKeywords;
                // Keywords are read only when the helper succeeds and reports true; a failed check
                // or a false answer yields an empty sequence.
                if (_workspace.TryGetCanGetConfigurationKeywords(out canGetConfigurationKeywords) && canGetConfigurationKeywords)
                {
                    var workspaceConfiguration = _workspace as IWorkspaceConfiguration;
                    if (workspaceConfiguration == null) yield break;

                    var enumConfigurationKeyword = workspaceConfiguration.ConfigurationKeywords;
                    if (enumConfigurationKeyword == null) yield break;

                    // As above, Reset restarts the native enumerator, and the first null from Next
                    // ends the sequence.
                    enumConfigurationKeyword.Reset();
                    IConfigurationKeyword configurationKeyword;
                    while (null != (configurationKeyword = enumConfigurationKeyword.Next()))
                    {
                        yield return new ConfigurationKeywordBridge(configurationKeyword);
                    }
                }
             
            }
            
        }
        #endregion
    }
}
