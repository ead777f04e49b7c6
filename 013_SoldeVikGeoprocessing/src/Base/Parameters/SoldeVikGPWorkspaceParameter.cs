/*
 * Resolves a geoprocessing parameter value to an open workspace, accepting a dataset or a
 * workspace and, when the value opens as neither, a path that is opened or created through the
 * shapefile workspace factory. PreValidate does the resolving and caches the result, which the
 * Workspace property exposes and Validate checks, so both reflect the last PreValidate call. The
 * filter methods narrow the accepted types by editing the dataset and workspace domains that the
 * constructor places at fixed positions in a composite domain.
 */
namespace SoldeVik.Geoprocessing.Base.Parameters
{
    using System;
    using System.IO;
    using System.Linq;

    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;

    using SoldeVik.Geoprocessing.Properties;
    using SoldeVik.Utils.AL;
    using SoldeVik.Utils.Logging;

    public class SoldeVikGPWorkspaceParameter : SoldeVikGPParameterBase
    {
        #region Fields

        /// <summary>
        /// Null until PreValidate resolves a value, and reset to null at the start of each
        /// resolving pass, so a failed pass leaves no stale workspace.
        /// </summary>
        private IWorkspace _workspace;

        #endregion

        public SoldeVikGPWorkspaceParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPWorkspaceParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPWorkspaceParameter(
            string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            // Index 0 is the dataset domain and index 1 the workspace domain; the filter methods
            // rely on this order.
            IGPCompositeDomain domain = new GPCompositeDomainClass();
            domain.AddDomain(new GPDatasetDomainClass());
            domain.AddDomain(new GPWorkspaceDomainClass());
            this.Domain = (IGPDomain)domain;

            IGPCompositeDataType dataType = new GPCompositeDataTypeClass();
            dataType.AddDataType(new DEDatasetTypeClass());
            dataType.AddDataType(new DEWorkspaceTypeClass());
            this.DataType = (IGPDataType)dataType;

            this.ParameterType = type;

            this.Direction = direction;
        }

        public IWorkspace Workspace
        {
            get
            {
                return this._workspace;
            }
        }

        #region IGP Type Implementation

        public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
        {
            IGPParameter parameter = (IGPParameter)paramValues.get_Element(this.Index);

            // Resolving is skipped only when the value is unchanged and a workspace is already
            // cached, so an earlier failure is retried on every pass.
            if (parameter.HasBeenValidated && this._workspace != null)
            {
                return;
            }

            this._workspace = null;

            IGPValue workspaceValue = SoldeVikGPParameterBase.GpUtilities.UnpackGPValue(parameter);

            if (workspaceValue.IsEmpty())
            {
                return;
            }

            IDataset workspaceDataset = SoldeVikGPParameterBase.GpUtilities.OpenDataset(workspaceValue);

            // No dataset opened from the value, so its text is treated as a path: opened if the
            // factory recognises it as a workspace, otherwise created.
            if (workspaceDataset == null)
            {
                IWorkspaceFactory factory = WorkspaceExtensions.GetShapefileWorkspaceFactory();
                string dirOrFile = workspaceValue.GetAsText();

                if (factory.IsWorkspace(dirOrFile))
                {
                    this._workspace = factory.OpenFromFile(dirOrFile, 0);
                }
                else
                {
                    try
                    {
                        // The path is split into parent folder and last segment, so C:\data\out
                        // creates a workspace named out inside C:\data; any exception is logged as
                        // a warning and leaves _workspace null.
                        IWorkspaceName newWorkspace = factory.Create(Path.GetDirectoryName(dirOrFile), Path.GetFileName(dirOrFile), null, 0);
                        if (newWorkspace != null)
                        {
                            this._workspace = ((IName)newWorkspace).Open() as IWorkspace;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                }
            }
            else
            {
                try
                {
                    // A value that is itself a workspace is used directly; otherwise the
                    // containing workspace is taken, and if that throws, the dataset's full name
                    // is opened instead.
                    this._workspace = (workspaceDataset as IWorkspace) ?? workspaceDataset.Workspace;
                }
                catch (Exception)
                {
                    if (workspaceDataset.FullName != null)
                    {
                        this._workspace = workspaceDataset.FullName.Open() as IWorkspace;
                    }
                }
            }
        }

        public override void Validate(IArray paramValues, IGPEnvironmentManager environmentManager, IGPMessages messages)
        {
            // Optional parameters never get an error, even when no workspace was resolved.
            if (this.ParameterType == esriGPParameterType.esriGPParameterTypeOptional)
            {
                return;
            }

            IWorkspace workspace = this._workspace;

            if (workspace == null)
            {
                IGPValue value = this.GpValue;

                // The message names the text of this.GpValue, not of the entry in paramValues, and
                // uses an empty string when there is no value.
                string dsName = value != null && !value.IsEmpty() ? value.GetAsText() : string.Empty;

                messages.ReplaceError(
                    this.Index, 
                    0, 
                    string.Format(Resources.SoldeVikGP_Param_Workspace_Invalid, this.DisplayName, string.Format(Resources.SoldeVikGP_Param_Workspace_FileInfo, dsName)));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds an allowed dataset type to the domain at index 0; the three methods below edit the
        /// dataset or workspace type lists the same way.
        /// </summary>
        public void AddDatasetTypeFilter(esriDatasetType type)
        {
            var domain = this.Domain as IGPCompositeDomain;
            var datasetDomain = domain.get_Domain(0) as IGPDatasetDomain;

            datasetDomain.AddType(type);
        }

        public void RemoveDatasetTypeFilter(esriDatasetType type)
        {
            var domain = this.Domain as IGPCompositeDomain;
            var datasetDomain = domain.get_Domain(0) as IGPDatasetDomain;

            datasetDomain.DeleteType(type);
        }

        public void AddWorkspaceTypeFilter(esriWorkspaceType type)
        {
            var domain = this.Domain as IGPCompositeDomain;
            var workspaceDomain = domain.get_Domain(1) as IGPWorkspaceDomain;

            workspaceDomain.AddType(type);
        }

        public void RemoveWorkspaceTypeFilter(esriWorkspaceType type)
        {
            var domain = this.Domain as IGPCompositeDomain;
            var workspaceDomain = domain.get_Domain(1) as IGPWorkspaceDomain;

            workspaceDomain.DeleteType(type);
        }

        #endregion
    }
}
