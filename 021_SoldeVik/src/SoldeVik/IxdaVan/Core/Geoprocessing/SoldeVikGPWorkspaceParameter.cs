/*
 * Resolves a geoprocessing parameter whose value may be a workspace path or a feature dataset path
 * into ArcObjects name objects and opened objects. NameObject looks up the value's text,
 * WorkspaceName and FeatureDatasetName are typed views of it, and FeatureDataset and Workspace
 * open those names. Workspace also turns plain file paths into shapefile workspaces. Each getter
 * re-reads GpValue, so nothing is cached between calls, and most failures come back as null.
 * PreValidate runs that resolution for a parameter that has not yet been validated.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Provides helper methods for dealing with workspace parameters.
    /// </summary>
    public class SoldeVikGPWorkspaceParameter : SoldeVikGPParameterBase
    {
        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPWorkspaceParameter"/> class.</summary>
        public SoldeVikGPWorkspaceParameter()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPWorkspaceParameter"/> class.</summary>        
        public SoldeVikGPWorkspaceParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPWorkspaceParameter"/> class.</summary>        
        public SoldeVikGPWorkspaceParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPWorkspaceParameter"/> class.</summary>        
        public SoldeVikGPWorkspaceParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            // The composite type lets the tool accept either a feature dataset or a workspace. The
            // value starts as an empty DEWorkspace, so the getters below return null until a path
            // is set.
            GPCompositeDataTypeClass gpCompositeDataTypeClass = new GPCompositeDataTypeClass();
            gpCompositeDataTypeClass.AddDataType((IGPDataType)new DEFeatureDatasetTypeClass());
            gpCompositeDataTypeClass.AddDataType((IGPDataType)new DEWorkspaceTypeClass());
            this.DataType = (IGPDataType)gpCompositeDataTypeClass;
            this.GpValue = new DEWorkspaceClass();
            this.ParameterType = type;
            this.Direction = direction;
        }

        /// <summary>
        /// Gets the name object.
        /// </summary>
        /// <value>The name object.</value>
        public IName NameObject
        {
            get
            {
                IGPValue gpValue = this.GpValue;
                if (gpValue != null && !gpValue.IsEmpty())
                {
                    // An unset or empty value returns null without a lookup; otherwise the full
                    // path text goes to the location lookup, and any exception it throws leaves
                    // nameObject null.
                    string fullName = gpValue.GetAsText();
                    IName nameObject = null;
                    try
                    {
                        nameObject = SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.GetNameObjectFromLocation(fullName);
                    }
                    catch (Exception ex){}
                    return nameObject;
                }
                return (IName)null;
            }
        }

        /// <summary>
        /// Gets the workspace name.
        /// </summary>
        /// <value>The workspace name.</value>
        public IWorkspaceName WorkspaceName => this.NameObject as IWorkspaceName;

        /// <summary>
        /// Gets the feature dataset name.
        /// </summary>
        /// <value>The feature dataset name.</value>
        public IFeatureDatasetName FeatureDatasetName => this.NameObject as IFeatureDatasetName;

        /// <summary>
        /// Gets the feature dataset.
        /// </summary>
        /// <value>The feature dataset.</value>
        public IFeatureDataset FeatureDataset
        {
            get
            {
                // Only a name object that is a feature dataset name is opened; opening errors are
                // swallowed and fall through to null.
                IFeatureDatasetName featureDataset = this.FeatureDatasetName;
                if (featureDataset != null)
                {
                    try
                    {
                        return (IFeatureDataset)((IName)featureDataset).Open();
                    }
                    catch (Exception ex){}
                }
                return (IFeatureDataset)null;
            }
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        /// <value>The workspace.</value>
        public IWorkspace Workspace
        {
            get
            {
                IName nameObject = this.NameObject;
                // Resolution order: a workspace name is opened directly, a plain file name is
                // turned into a shapefile workspace, and otherwise the workspace of the feature
                // dataset, if any, is returned.
                IWorkspaceName workspaceName = nameObject as IWorkspaceName;
                if (workspaceName != null)
                {
                    try
                    {
                        return (IWorkspace)((IName)workspaceName).Open();
                    }
                    catch (Exception ex){}
                }
                else if (nameObject is IFileName)
                {
                    IFileName fileName = nameObject as IFileName;
                    IWorkspaceFactory shapefileWorkspaceFactory = SoldeVik.Utils.AL.WorkspaceExtensions.GetShapefileWorkspaceFactory();
                    // An existing shapefile workspace is named from its directory listing;
                    // otherwise the factory creates one at that path, so reading this property can
                    // create it on disk.
                    if (shapefileWorkspaceFactory.IsWorkspace(fileName.Path))
                    {
                        FileNamesClass directoryNames = new FileNamesClass();
                        directoryNames.LoadFromPath(fileName.Path);
                        workspaceName = shapefileWorkspaceFactory.GetWorkspaceName(fileName.Path, (IFileNames)directoryNames);
                    }
                    else
                        workspaceName = shapefileWorkspaceFactory.Create((string)null, fileName.Path, (IPropertySet)null, 0);
                    // Unlike the workspace-name branch, this open and the create above are not
                    // wrapped in a try, so their failures propagate to the caller.
                    return (IWorkspace)((IName)workspaceName).Open();
                }
                if (this.FeatureDataset != null)
                    return this.FeatureDataset.Workspace;
                return (IWorkspace)null;
            }
        }

        /// <summary>
        /// Updates the dependent parameters of the tool.
        /// </summary>
        /// <param name="paramValues">An IArray of the parameters as <see cref="ESRI.ArcGIS.Geoprocessing.IGPParameter"/>.</param>
        /// <param name="environmentManager">An <see cref="ESRI.ArcGIS.Geoprocessing.IGPEnvironmentManager"/> </param>
        public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
        {
            // Skips the work once the framework has validated this parameter; Index selects this
            // parameter's entry in the tool's parameter array.
            if (((IGPParameter)paramValues.get_Element(this.Index)).HasBeenValidated)
                return;
            // Reading Workspace resolves the current path, which in the file-name case creates the
            // workspace if it does not yet exist; the returned object itself is not kept.
            IWorkspace workspace = this.Workspace;
        }

        /// <summary>
        /// Splits a value into its workspace and its dataset; both outputs start null and stay null
        /// for an empty value or when nothing can be opened.
        /// </summary>
        private static void UnpackGpToDataset(IGPValue inputValue, out IWorkspace workspace, out IDataset dataset)
        {
            workspace = (IWorkspace)null;
            dataset = (IDataset)null;
            if (inputValue.IsEmpty())
                return;
            IDataset openedDataset = SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.OpenDataset(inputValue);
            if (openedDataset == null)
            {
                IWorkspaceFactory shapefileWorkspaceFactory = SoldeVik.Utils.AL.WorkspaceExtensions.GetShapefileWorkspaceFactory();
                string location = inputValue.GetAsText();
                if (shapefileWorkspaceFactory.IsWorkspace(location))
                {
                    // An existing folder workspace fills both outputs, since the opened workspace
                    // is also used as its own dataset.
                    dataset = (IDataset)(workspace = shapefileWorkspaceFactory.OpenFromFile(location, 0));
                }
                else
                {
                    try
                    {
                        IWorkspaceName name;
                        // A missing workspace is created from the split path, for example
                        // "C:\data\out" gives parent "C:\data" and name "out"; creation failures
                        // are logged and leave both outputs null.
                        if ((name = shapefileWorkspaceFactory.Create(System.IO.Path.GetDirectoryName(location), System.IO.Path.GetFileName(location), (IPropertySet)null, 0)) != null)
                            dataset = (IDataset)(workspace = ((IName)name).Open() as IWorkspace);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                }
            }
            else
            {
                dataset = openedDataset;
                try
                {
                    // A dataset that is itself a workspace is its own workspace; otherwise its
                    // containing workspace is asked for.
                    workspace = (openedDataset is IWorkspace ? openedDataset as IWorkspace : openedDataset.Workspace);
                }
                catch (Exception ex)
                {
                    // If reading the workspace throws, the dataset's full name object is opened
                    // instead, and a result that is not a workspace leaves workspace null.
                    if (dataset.FullName != null)
                        workspace = dataset.FullName.Open() as IWorkspace;
                }
            }
        }
    }
}
