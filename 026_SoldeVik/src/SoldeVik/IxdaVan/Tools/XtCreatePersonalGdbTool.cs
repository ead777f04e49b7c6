/*
 * Builds a personal geodatabase (.mdb) from an output folder and a name, as a geoprocessing tool
 * with two text inputs and one derived workspace output. MakePersonalGdbPath turns folder and name
 * into a path, and all the steps below call it. UpdateParameters uses it to show the output path,
 * ValidateFileGdb uses it to warn about an existing item, and Execute uses it to delete that item
 * and create the workspace there. The tool also refuses to run in the background when an edit is
 * in progress or when the flag tested in CanBeExecutedInBackground is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;
using WorkspaceExtensions = SoldeVik.Utils.AL.WorkspaceExtensions;

namespace SoldeVik.IxdaVan.Tools
{
    internal class XtCreatePersonalGdbTool : XtBaseTool
    {
        /// <summary>
        /// Used both to strip a typed ".mdb" suffix, compared case-insensitively, and to append the
        /// extension, so the result always ends in exactly one added ".mdb".
        /// </summary>
        private const string FilePgdbExtension = ".mdb";

        public XtCreatePersonalGdbTool()
            : base("CreatePersonalGdbTool", Resources.LocalizedText253)
        {
        }

        #region IXtPrototype Members

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // An active edit session rules out a background run no matter what the flag says; only
            // when no edit is in progress does the flag check decide.
            if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                return false;

            return global::IxdaVan.NullableFlagChecks.IsFlagNotSet();
        }

        public override IXtParameters ConstructParameters()
        {
            XtParameters parameters = new XtParameters();

            // The names "OutFolder", "OutName" and "OutGdb" are the keys the other methods use to
            // look up parameters, so they must stay in step with those lookups.
            XtDirectoryParameter param1 = new XtDirectoryParameter(Name, "OutFolder", XtParameterType.SingleBasicValue, XtParameterDirection.Input);
            parameters.Add(param1);

            XtStringValueParameter param2 = new XtStringValueParameter(Name, "OutName", XtParameterType.SingleBasicValue, XtParameterDirection.Input, null);
            parameters.Add(param2);

            XtFeatureLayerParameter param3 = new XtFeatureLayerParameter(Name, "OutGdb", XtParameterType.EsriParameter, XtParameterDirection.Output);
            IGPParameterEdit3 paramEdit3 = param3.GpParameterEdit;
            // The empty workspace value gives UpdateParameters an IDataElement to cast to and set
            // the derived catalog path on.
            paramEdit3.DataType = new DEWorkspaceTypeClass();
            paramEdit3.Value = new DEWorkspaceClass() as IGPValue;
            parameters.Add(param3);

            return parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            // The derived path is set after the base update so it reflects the current input
            // values.
            base.UpdateParameters(parameters, gpEnvManager);

            IGPValue paramValue = parameters["OutGdb"].GpParameter.GpValue;
            IGPValue paramPath = parameters["OutFolder"].GpParameter.GpValue;
            IGPValue paramName = parameters["OutName"].GpParameter.GpValue;

            // Both inputs are needed to form a path; if either is empty, the output is cleared so
            // no stale path is shown.
            if (paramPath.IsEmpty() || paramName.IsEmpty())
            {
                paramValue.Empty();
                return;
            }

            IDataElement dataElement = paramValue as IDataElement;

            if (dataElement != null)
            {
                dataElement.CatalogPath = MakePersonalGdbPath(paramPath.GetAsText(),
                                                            paramName.GetAsText());
                return;
            }

            // A value that is not a data element cannot hold a catalog path, so it is cleared.
            paramValue.Empty();
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
                                                                       IXtParameters parameters,
                                                                       XtGpEnvManager gpEnvManager = null,
                                                                       bool invokedFromGpTool = false)
        {
            string paramName = param.Name;

            switch (paramName)
            {
                case "OutFolder":
                case "OutName":
                    // Either input changes the target path, so both run the existence check; a
                    // warning is added and the run is not blocked.
                    result.AddError(ValidateFileGdb(param, parameters), XtErrorType.WarningNotValid);
                    break;
            }

            return result;
        }


        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                   XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            IGPValue paramPath = parameters["OutFolder"].GpParameter.GpValue;
            IGPValue paramName = parameters["OutName"].GpParameter.GpValue;

            string pgdbPath = MakePersonalGdbPath(paramPath.GetAsText(),
                                                paramName.GetAsText());

            // Delete file 
            IDataElement dataElement = new DEWorkspaceClass() { CatalogPath = pgdbPath };
            // An existing item at the target path is removed first, so the creation below does not
            // run into it.
            GpUtils.DeleteDataElement(dataElement);

            WorkspaceExtensions.CreateWorkspace(WorkspaceExtensions.GetPersonalGdbWorkspaceFactory(),
                                                pgdbPath, null, 0);
        }

        private string ValidateFileGdb(IXtParameter param, IXtParameters parameters)
        {
            IGPValue paramPath = parameters["OutFolder"].GpParameter.GpValue;
            IGPValue paramName = parameters["OutName"].GpParameter.GpValue;

            string pgdbPath = MakePersonalGdbPath(paramPath.GetAsText(),
                                                paramName.GetAsText());

            IDataElement dataElement = new DEWorkspaceClass() { CatalogPath = pgdbPath };

            // A message built from the localized format and the full path is returned when the
            // item already exists; otherwise an empty string is returned.
            if (GpUtilities.Exists((IGPValue)dataElement))
                return String.Format(Resources.LocalizedText304, pgdbPath);

            return String.Empty;
        }

        /// <summary>
        /// For example, "D:\Work " and "parcels.MDB" become "D:\Work" and "parcels.MDB"; the
        /// case-insensitive check strips ".MDB", and the method returns "D:\Work\parcels.mdb". Only
        /// one trailing ".mdb" is removed.
        /// </summary>
        private static string MakePersonalGdbPath(string directory, string fileName)
        {
            // trim whitespace
            directory = directory.Trim();
            fileName = fileName.Trim();

            // remove '.mdb': 
            // if user chooses the directory but does not specify the file name
            // the fileName will have '.mdb' at the end, which is the suffix in the dialog, set by default in the tool dll.
            if (fileName.EndsWith(FilePgdbExtension, StringComparison.InvariantCultureIgnoreCase))
                fileName = fileName.Remove(fileName.Length - FilePgdbExtension.Length);

            // If the trimmed name is rooted, Path.Combine returns it without the directory, and
            // the extension is still appended.
            return Path.Combine(directory, fileName + FilePgdbExtension);
        }

        #endregion
    }
}
