using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils.Properties;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.Utils.AL
{
	/// <summary>
	/// Provides support for manipulating ArcObjects datasets (names). Use this
	/// class to remove datasets, check for the existence of datasets and to 
	/// test and correct the names of datasets. This class also contains
	/// methods to get instances of IDatasetName from which datasets can be
	/// opened.
	/// </summary>
	public static class DatasetUtils
	{
		#region Delete

		/// <summary>
		/// Removes an arbitrary IDataset from the given workspace. This
		/// method calls the Delete method of the IDataset interface.
		/// </summary>
		/// <param name="workspace">An IWorkspace.</param>
		/// <param name="datasetType">An esriDatasetType.</param>
		/// <param name="datasetName">A string that represents a name. This must be
		/// the fully qualified name.</param>
		/// <exception cref="ArgumentNullException">workspace</exception>
		/// <exception cref="InvalidEnumArgumentException">datasetType</exception>
		/// <exception cref="ArgumentOutOfRangeException">datasetType</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.
		/// datasetName</exception>
		/// <remarks>
		/// All exceptions thrown while deleting the dataset are ignored.
		/// </remarks>
		public static void RemoveDataset(IWorkspace workspace, esriDatasetType datasetType, string datasetName)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));

			if (!Enum.IsDefined(typeof(esriDatasetType), datasetType))
				throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.blr("", 62922), (int)datasetType, typeof(esriDatasetType));

			switch (datasetType)
			{
				case esriDatasetType.esriDTAny:
					throw new ArgumentOutOfRangeException(global::IxdaVan.StringLookup.blr("", 62922), datasetType, global::IxdaVan.StringLookup.blr("", 59156));
			}

			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			IDataset dataset = GetDataset(workspace.Datasets[esriDatasetType.esriDTAny], datasetType, datasetName);
			try
			{
				if (null != dataset)
					dataset.Delete();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Irreversibly removes an arbitrary IDataset from the given workspace.
		/// This method does not call IDataset.Delete.
		/// </summary>
		/// <param name="workspace">An IWorkspace.</param>
		/// <param name="datasetType">An esriDatasetType.</param>
		/// <param name="datasetName">A string that represents a name. This can be
		/// the qualified or unqualified name.</param>
		/// <exception cref="ArgumentNullException">workspace</exception>
		/// <exception cref="InvalidEnumArgumentException">datasetType</exception>
		/// <exception cref="ArgumentOutOfRangeException">datasetType</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.</exception>
		/// <exception cref="NotSupportedException">
		/// IFeatureWorkspaceManage is not supported by the <paramref name="workspace"/>.
		/// </exception>
		public static void RemoveDatasetForcibly(IWorkspace workspace, esriDatasetType datasetType, string datasetName)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));

			if (!Enum.IsDefined(typeof(esriDatasetType), datasetType))
				throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.blr("", 62922), (int)datasetType, typeof(esriDatasetType));

			switch (datasetType)
			{
				case esriDatasetType.esriDTAny:
					throw new ArgumentOutOfRangeException(global::IxdaVan.StringLookup.blr("", 62922), datasetType, global::IxdaVan.StringLookup.blr("", 59156));
			}

			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			IFeatureWorkspaceManage workspaceManage = workspace as IFeatureWorkspaceManage;
			if (workspaceManage == null)
				throw new NotSupportedException(string.Format(global::IxdaVan.StringLookup.blr("", 61454)));

			IDatasetName dsName = GetDatasetName(workspace.DatasetNames[esriDatasetType.esriDTAny], datasetType, GetQualifiedDatasetName(workspace, datasetName));
			if (dsName != null)
			{
				workspaceManage.DeleteByName(dsName);
			}
		}

		#endregion

		#region Dataset name validation, correction

		/// <summary>
		/// Checks the given fields against the field schema requirements of the given
		/// workspace and keeps the original alias names of the fields.
		/// </summary>
		/// <param name="workspace">The workspace to which validation must be made.</param>
		/// <param name="fields">The set of fields to be validated.</param>
		public static void CorrectFields(IWorkspace workspace, ref IFields fields)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));
			if (fields == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 59077));

			FieldChecker fieldChecker = new FieldChecker();
			fieldChecker.ValidateWorkspace = workspace;
			fieldChecker.InputWorkspace = workspace;

			IEnumFieldError errors = null;
			IFields ovFields = null;
			fieldChecker.Validate(fields, out errors, out ovFields);

			for (int i = 0; i < ovFields.FieldCount; i++)
				((IFieldEdit)ovFields.get_Field(i)).AliasName_2 = fields.get_Field(i).AliasName;

			fields = ovFields;
		}

		/// <summary>
		/// Checks the names of the specified fields against the rules of shapefiles, personal geodatabases,
		/// file geodatabases and SDE geodatabases, and corrects the fields as necessary.
		/// </summary>
		/// <param name="inputWorkspace">The input workspace.</param>
		/// <param name="outputWorkspace">The output workspace.</param>
		/// <param name="outputTableType">Type of the output table.</param>
		/// <param name="outputFields">The output fields.</param>
		/// <returns>List of information items describing names that were modified.</returns>
		/// <remarks>This method doesn't guarantee that the specified fields are sufficient for the output datasets.
		/// For example, there is no check of the number of fields or that there is at least one nullable field.</remarks>
		public static List<string> CorrectFieldNames(IWorkspace inputWorkspace, IWorkspace outputWorkspace,
			GxTableType outputTableType, ref IFields outputFields)
		{
			ISQLSyntax inputSqlSyntax = inputWorkspace as ISQLSyntax;
			StringBuilder infoListInputFields = new StringBuilder();
			List<string> infos = new List<string>(2);
			foreach (IField field in FieldExtensionMethods.AsEnumerable(outputFields))
			{
				string originalFieldName = field.Name;

				if (inputSqlSyntax != null)
				{
					string dummy1, dummy2, owner, name;
					inputSqlSyntax.ParseColumnName(originalFieldName, out dummy1, out dummy2, out owner, out name);
					if (!string.Equals(originalFieldName, name, StringComparison.InvariantCultureIgnoreCase))
					{
						((IFieldEdit)field).Name_2 = inputSqlSyntax.QualifyColumnName(owner, name);
					}
				}

				if (outputTableType == GxTableType.GxShapefileTableType)
				{
					if (originalFieldName.Length > 10)
					{
						string shortFieldName = FieldExtensionMethods.CutFieldNameForShapefile(originalFieldName);
						if (!string.Equals(originalFieldName, shortFieldName, StringComparison.InvariantCultureIgnoreCase))
						{
							infoListInputFields.AppendLine(string.Format(Resources.LocalizedText14, originalFieldName,
								Resources.LocalizedText20));
							infoListInputFields.AppendLine(string.Format(Resources.LocalizedText15, shortFieldName));
							((IFieldEdit)field).Name_2 = shortFieldName;
						}
					}
				}
				else
				{
					bool isLocalGdb = outputTableType == GxTableType.GxPGDBTableType || outputTableType == GxTableType.GxFGDBTableType;
					if ((outputTableType == GxTableType.GxSDETableType
					     && !FieldExtensionMethods.IsSdeFieldNameValid(originalFieldName))
					    || (isLocalGdb && !FieldExtensionMethods.IsLocalGdbFieldNameValid(originalFieldName)))
					{
						string shortFieldName = FieldExtensionMethods.GenerateUniqueFieldName(originalFieldName, null);
						infoListInputFields.AppendLine(string.Format(Resources.LocalizedText14,
							originalFieldName, string.Format(Resources.LocalizedText18, originalFieldName)));
						infoListInputFields.AppendLine(string.Format(Resources.LocalizedText15, shortFieldName));
						((IFieldEdit)field).Name_2 = shortFieldName;
					}
				}
			}

			if (infoListInputFields.Length > 0)
			{
				infos.Add(Resources.LocalizedText21 + Environment.NewLine + infoListInputFields);
			}

			string otherInfoList;
			CorrectFieldsByChecker(outputWorkspace, ref outputFields, out otherInfoList);
			if (!string.IsNullOrEmpty(otherInfoList))
			{
				infos.Add(Resources.LocalizedText21 + Environment.NewLine +
				          otherInfoList);
			}

			return infos;
		}

		/// <summary>
		/// Applies a FieldChecker to the specified fields.
		/// </summary>
		/// <param name="workspace">The workspace in which the validation takes place.</param>
		/// <param name="fields">The fields to be validated.</param>
		/// <param name="errorMessage">String summarizing the corrections.</param>
		public static void CorrectFieldsByChecker(IWorkspace workspace, ref IFields fields, out string errorMessage)
		{
			FieldChecker fieldChecker = new FieldChecker();
			fieldChecker.ValidateWorkspace = workspace;
			IEnumFieldError fieldErrors;
			IFields correctedFields;
			fieldChecker.Validate(fields, out fieldErrors, out correctedFields);
			
			StringBuilder infoList = new StringBuilder();
			if (fieldErrors != null)
				foreach (IFieldError fieldError in EnumExtensionMethods.AsEnumerable(fieldErrors))
				{
					int fieldIndex = fieldError.FieldIndex;
					string originalFieldName = fields.get_Field(fieldIndex).Name;
					string newFieldName = correctedFields.get_Field(fieldIndex).Name;
					infoList.AppendLine(string.Format(Resources.LocalizedText14,
						originalFieldName,
						FieldExtensionMethods.GetFieldErrorString(fieldError.FieldError)));
					infoList.AppendLine(string.Format(Resources.LocalizedText15, newFieldName));
					((IFieldEdit)fields.get_Field(fieldIndex)).Name_2 = newFieldName;
				}
			
			errorMessage = infoList.ToString();
		}

		/// <summary>
		/// Applies the general rules on tablenames. For instance, tablenames cannot
		/// start with a digit.
		/// </summary>
		/// <param name="workspace">The workspace.</param>
		/// <param name="name">The string you want to correct.</param>
		/// <param name="unqualifyName">Whether to unqualify the name if it
		/// is qualified.</param>
		/// <returns>The corrected string.</returns>
		/// <remarks>
		/// <para>This method accepts an unqualified table name.</para>
		/// <para>If tablenames start with invalid characters, they are renamed
		/// 'tbl' + tablename.</para>
		/// <para>Two specific ArcObjects errors raised while unqualifying the name are ignored.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">workspace</exception>
		/// <exception cref="ArgumentNullException">name</exception>
		public static string CorrectDatasetName(this IWorkspace workspace, string name, bool unqualifyName = true)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));
			if (name == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61101));

			if (unqualifyName)
			{
				try
				{
					name = GetUnqualifiedDatasetName(workspace, name);
				}
				catch (COMException ex)
				{
					if (ex.ErrorCode != unchecked((int)0x80040352) && 
                        ex.ErrorCode != unchecked((int)0x80040652))
						throw;
				}
			}

			if (WorkspaceExtensions.IsShapefileWorkspace(workspace))
			{
				string res;
				FileSystemNameChecker.ValidateFileName(workspace.PathName, name, out res);
				return res;
			}
		
			if (!String.IsNullOrEmpty(name) && !Char.IsLetter(name[0]) && name[0] != '_')
				name = "tbl" + name;

			string correctedDatasetName;
			IFieldChecker fieldChecker = new FieldChecker();
			fieldChecker.ValidateWorkspace = workspace;
			fieldChecker.ValidateTableName(name, out correctedDatasetName);

			return correctedDatasetName;
		}

		#endregion

		#region NameExists

		/// <summary>
		/// Determines whether a dataset with the specified dataset type and name
		/// exists in the given workspace.
		/// </summary>
		/// <param name="workspace">
		/// An IWorkspace that provides access to an arbitrary geodatabase.
		/// </param>
		/// <param name="datasetType">An esriDatasetType.</param>
		/// <param name="datasetName">
		/// A string that represents the qualified or unqualified name of the dataset.
		/// </param>
		/// <returns>true/false depending on the existence of the dataset</returns>
		/// <exception cref="ArgumentNullException">workspace</exception>
		/// <exception cref="InvalidEnumArgumentException">datasetType</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be empty.</exception>
		public static bool NameExists(IWorkspace workspace, esriDatasetType datasetType, string datasetName)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));

			if (!Enum.IsDefined(typeof(esriDatasetType), datasetType))
				throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.blr("", 62922), (int)datasetType, typeof(esriDatasetType));

			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			// Try to use the native method if available
			if (workspace is IWorkspace2 &&
				datasetType != esriDatasetType.esriDTAny)
				return ((IWorkspace2)workspace).get_NameExists(datasetType, datasetName);

			IEnumDataset enumDataset = workspace.Datasets[datasetType];
			if (enumDataset == null)
				return false;

			return GetDataset(enumDataset, datasetType, datasetName) != null;
		}

		/// <summary>
		/// Determines whether a dataset with the specified name exists in the
		/// specified feature dataset.
		/// </summary>
		/// <param name="featureDataset">An IFeatureDataset.</param>
		/// <param name="datasetName">
		/// A string that represents a name. This can be the qualified
		/// or unqualified name.
		/// </param>
		/// <returns>true/false depending on the existence of the dataset</returns>
		/// <exception cref="ArgumentNullException">featureDataset</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.
		/// </exception>
		public static bool NameExists(IFeatureDataset featureDataset, string datasetName)
		{
			if (featureDataset == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 57939));
			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			IEnumDataset enumDataset = featureDataset.Subsets;
			return GetDataset(enumDataset, esriDatasetType.esriDTAny, datasetName) != null;
		}

		/// <summary>
		/// Determines whether a dataset with the specified name exists within
		/// the given enumerator of dataset names.
		/// </summary>
		/// <param name="datasetNames">An IEnumDatasetName.</param>
		/// <param name="qualifiedDatasetName">
		/// A string that represents a qualified name.
		/// </param>
		/// <returns>true/false depending on the existence of the dataset</returns>
		/// <exception cref="ArgumentNullException">datasetNames</exception>
		/// <exception cref="ArgumentNullException">qualifiedDatasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.</exception>
		public static bool NameExists(IEnumDatasetName datasetNames, string qualifiedDatasetName)
		{
			if (datasetNames == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 62609));
			if (qualifiedDatasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 59880));
			if (qualifiedDatasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 59880));

			return GetDatasetName(datasetNames, esriDatasetType.esriDTAny, qualifiedDatasetName) != null;
		}

		/// <summary>
		/// Determines whether a dataset with the specified name exists within
		/// the given enumerator of datasets.
		/// </summary>
		/// <param name="datasets">An IEnumDataset.</param>
		/// <param name="datasetName">
		/// A string that represents a qualified or unqualified name.
		/// </param>
		/// <returns>true/false depending on the existence of the dataset</returns>
		/// <exception cref="ArgumentNullException">datasets</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.</exception>
		public static bool NameExists(IEnumDataset datasets, string datasetName)
		{
			if (datasets == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 63034));
			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			return GetDataset(datasets, esriDatasetType.esriDTAny, datasetName) != null;
		}
		#endregion

		#region GetDataset

		/// <summary>
		/// Gets a dataset with the specified name and type from the
		/// specified workspace.
		/// </summary>
		/// <param name="workspace">An IWorkspace.</param>
		/// <param name="datasetType">An esriDatasetType.</param>
		/// <param name="datasetName">
		/// A string that represents the name of the dataset.
		/// </param>
		/// <returns>An IDataset or <c>null</c>.</returns>
		/// <exception cref="ArgumentNullException">workspace</exception>
		/// <exception cref="InvalidEnumArgumentException">datasetType</exception>
		/// <exception cref="ArgumentOutOfRangeException">datasetType</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.</exception>
		public static IDataset GetDataset(IWorkspace workspace, esriDatasetType datasetType, string datasetName)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));

			if (!Enum.IsDefined(typeof(esriDatasetType), datasetType))
				throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.blr("", 62922), (int)datasetType, typeof(esriDatasetType));

			switch (datasetType)
			{
				case esriDatasetType.esriDTAny:
					throw new ArgumentOutOfRangeException(global::IxdaVan.StringLookup.blr("", 62922), datasetType, global::IxdaVan.StringLookup.blr("", 59156));
			}

			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			IEnumDataset enumDataset = workspace.Datasets[esriDatasetType.esriDTAny];
			return enumDataset == null ? null : GetDataset(enumDataset, datasetType, datasetName);
		}

		/// <summary>
		/// Gets a dataset name of the specified type from the specified workspace.
		/// </summary>
		/// <param name="workspace">An IWorkspace.</param>
		/// <param name="datasetType">An esriDatasetType.</param>
		/// <param name="datasetName">
		/// A string that represents the qualified or unqualified name of the dataset.
		/// </param>
		/// <returns>An IDatasetName or <c>null</c>.</returns>
		/// <exception cref="ArgumentNullException">workspace</exception>
		/// <exception cref="InvalidEnumArgumentException">datasetType</exception>
		/// <exception cref="ArgumentNullException">datasetName</exception>
		/// <exception cref="ArgumentException">Cannot be an empty string.</exception>
		public static IDatasetName GetDatasetName(IWorkspace workspace, esriDatasetType datasetType, string datasetName)
		{
			if (workspace == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58287));

			if (!Enum.IsDefined(typeof(esriDatasetType), datasetType))
				throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.blr("", 62922), (int)datasetType, typeof(esriDatasetType));

			if (datasetName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 61486));
			if (datasetName.Length == 0)
				throw new ArgumentException(global::IxdaVan.StringLookup.blr("", 59222), global::IxdaVan.StringLookup.blr("", 61486));

			IEnumDatasetName enumDatasetName = workspace.DatasetNames[esriDatasetType.esriDTAny];
			return enumDatasetName == null ? null : GetDatasetName(enumDatasetName, datasetType, datasetName);
		}

		private static IDatasetName GetDatasetName(IEnumDatasetName enumDatasetName, esriDatasetType datasetType, string datasetName)
		{
			enumDatasetName.Reset();
			for (IDatasetName curDatasetName = enumDatasetName.Next(); curDatasetName != null; curDatasetName = enumDatasetName.Next())
			{
				if (datasetType == esriDatasetType.esriDTAny || curDatasetName.Type == datasetType)
				{
					if (String.Equals(curDatasetName.Name, datasetName, StringComparison.OrdinalIgnoreCase))
						return curDatasetName;
				}

				IEnumDatasetName subset = EnumChildDatasets(curDatasetName);
				if (subset != null)
				{
					IDatasetName childFeatureClass = GetDatasetName(subset, datasetType, datasetName);
					if (childFeatureClass != null)
						return childFeatureClass;
				}
			}

			return null;
		}

	    [DebuggerHidden]
	    private static IEnumDatasetName EnumChildDatasets(IDatasetName parentDatasetName)
	    {
	        try
	        {
	            return parentDatasetName.SubsetNames;
	        }
	        catch (NotImplementedException)
	        {
	            return null;
	        }
	    }

	    private static IDataset GetDataset(IEnumDataset datasets, esriDatasetType datasetType, string datasetName, bool qualifyName = false)
		{
			datasets.Reset();
			for (IDataset dataset = datasets.Next(); dataset != null; dataset = datasets.Next())
			{
				if (!qualifyName)
				{
					try
					{
						IWorkspace workspace = dataset as IWorkspace;
						if (!(dataset is IWorkspace))
						{
							workspace = dataset.Workspace;
						}

						datasetName = GetQualifiedDatasetName(workspace, datasetName);
						qualifyName = true;
					}
					catch (NotImplementedException)
					{
					}
					catch (COMException)
					{
					}
				}

				if (
					(datasetType == esriDatasetType.esriDTAny || dataset.Type == datasetType) &&
					(string.Equals(dataset.Name, datasetName, StringComparison.OrdinalIgnoreCase))
					)
					return dataset;

				if (dataset.Type == esriDatasetType.esriDTRasterCatalog)
					continue;

				IEnumDataset subset = EnumChildDatasets(dataset);
				if (subset != null)
				{
					IDataset childDataset = GetDataset(subset, datasetType, datasetName, true);
					if (childDataset != null)
						return childDataset;
				}
			}
			return null;
		}

        [DebuggerHidden]
        private static IEnumDataset EnumChildDatasets(IDataset parentDataset)
        {
            try
            {
                return parentDataset.Subsets;
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }

		/// <summary>
		/// Gets the fully qualified dataset name for the specified stand alone dataset.
		/// </summary>
		/// <param name="workspace">Workspace containing the dataset.</param>
		/// <param name="datasetName">Name of the dataset.</param>
		/// <returns>The fully qualified dataset name.</returns>
		/// <remarks>If the dataset name is already fully qualified, this method
		/// does nothing.</remarks>
		public static string GetQualifiedDatasetName(IWorkspace workspace, string datasetName)
		{
			ISQLSyntax sqlSyntax = workspace as ISQLSyntax;
			if (sqlSyntax != null)
			{
				try
				{
					string dbName, owner, table;
					sqlSyntax.ParseTableName(datasetName, out dbName, out owner, out table);
					if (String.IsNullOrEmpty(dbName) || String.IsNullOrEmpty(owner))
					{
						IDatabaseConnectionInfo connectionInfo = workspace as IDatabaseConnectionInfo;
						if (connectionInfo != null)
							datasetName = sqlSyntax.QualifyTableName(
								connectionInfo.ConnectedDatabase,
								connectionInfo.ConnectedUser,
								table);
					}
				}
				catch { }
			}
			return datasetName;
		}

		/// <summary>
		/// Gets the unqualified dataset name for the specified dataset name.
		/// </summary>
		/// <param name="workspace">Workspace containing the dataset.</param>
		/// <param name="datasetName">Name of the dataset.</param>
		/// <returns>The unqualified dataset name.</returns>
		/// <remarks>If the dataset name is already unqualified, this method
		/// does nothing.</remarks>
		public static string GetUnqualifiedDatasetName(IWorkspace workspace, string datasetName)
		{
			ISQLSyntax sqlSyntax = workspace as ISQLSyntax;
			if (sqlSyntax != null)
			{
				string dummy1, dummy2, table;
				sqlSyntax.ParseTableName(datasetName, out dummy1, out dummy2, out table);
				return table;
			}
			return datasetName;
		}

		/// <summary>
		/// Gets the database and owner parts of the specified dataset name.
		/// </summary>
		/// <param name="workspace">Workspace containing the dataset.</param>
		/// <param name="datasetName">Name of the dataset.</param>
		/// <param name="dbName">The database part, or an empty string.</param>
		/// <param name="userName">The owner part, or an empty string.</param>
		public static void GetDatabaseAndUser(IWorkspace workspace, string datasetName, out string dbName, out string userName)
		{
			dbName = userName = string.Empty;
			ISQLSyntax sqlSyntax = workspace as ISQLSyntax;
			if (sqlSyntax != null)
			{
				try
				{
					string dummy;
					sqlSyntax.ParseTableName(datasetName, out dbName, out userName, out dummy);
				}
				catch { }
			}
		}
		#endregion

		#region IDataset extensions

		/// <summary>
		/// Determines whether the dataset is read-only.
		/// </summary>
		/// <param name="dataset">An IDataset.</param>
		/// <returns><c>true</c> if the file access mode, the datafile format or the
		/// containing workspace shows that the dataset is read-only; otherwise,
		/// <c>false</c>.</returns>
		/// <exception cref="ArgumentNullException">dataset</exception>
		[DebuggerHidden]
		public static bool IsReadOnly(this IDataset dataset)
		{
			if (dataset == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58047));

			// the dataset implements IDatasetFileStat
			IDatasetFileStat stat = dataset as IDatasetFileStat;
			if (stat != null)
			{
				try
				{
					if (stat.StatMode == (esriDatasetFileStatAccessMode)4)
						return true;
				}
				catch (NotImplementedException)
				{
				}
			}

			// Try getting the property from the dataset's property set (FGDB datafile only).
			try
			{
				IPropertySet propertySet = dataset.PropertySet;
				if (propertySet != null)
				{
					object datafileFormat = propertySet.GetProperty(global::IxdaVan.StringLookup.blr("", 63459));
					if (Enum.IsDefined(typeof(esriFGDBDatafileFormat), datafileFormat) &&
						(esriFGDBDatafileFormat)datafileFormat == (esriFGDBDatafileFormat)1)
						return true;
				}
			}
			catch (NotImplementedException)
			{
			}
			catch (COMException)
			{
			}

			// Check the workspace as a safe approach.
			try
			{
				IWorkspace workspace = dataset as IWorkspace;
				if (!(dataset is IWorkspace))
				{
					workspace = dataset.Workspace;
				}

				if (WorkspaceExtensions.IsInMemoryWorkspace(workspace))
					return false;

				bool isReadonly;
				if (WorkspaceExtensions.TryGetIsReadonly(workspace, out isReadonly) && isReadonly)
					return true;
				if (WorkspaceExtensions.IsCADWorkspace(workspace))
					return true;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Determines whether this dataset is being edited.
		/// </summary>
		/// <param name="dataset">An IDataset.</param>
		/// <returns>
		/// <c>true</c> if IDatasetEdit.IsBeingEdited is true.
		/// If the given dataset does not cast to IDatasetEdit,
		/// <c>true</c> is returned if the workspace containing the dataset
		/// is being edited; otherwise, <c>false</c> is returned.
		/// </returns>
		/// <exception cref="ArgumentNullException">dataset</exception>
		public static bool IsBeingEdited(this IDataset dataset)
		{
			if (dataset == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("", 58047));

			IDatasetEdit datasetEdit = dataset as IDatasetEdit;
			if (datasetEdit != null)
				return datasetEdit.IsBeingEdited();

			IWorkspace workspace = dataset as IWorkspace;
			if (!(dataset is IWorkspace))
			{
				workspace = dataset.Workspace;
			}

			return workspace != null && WorkspaceExtensions.IsBeingEdited(workspace);
		}

		/// <summary>
		/// Determines whether the specified dataset has more than one schema lock.
		/// Stale empty lock files of shapefile and file geodatabase workspaces are
		/// removed first.
		/// </summary>
		/// <param name="dataset">Dataset whose locks are verified.</param>
		/// <param name="sharingModeChanged">
		/// Indicates that the stale lock files have already been removed.
		/// </param>
		/// <returns><c>true</c> if more than one schema lock is found; otherwise, <c>false</c>.</returns>
		private static bool HasMultipleLocks(this IDataset dataset, bool sharingModeChanged)
		{
			ISchemaLock schemaLock = dataset as ISchemaLock;
			do
			{
				if (schemaLock == null)
					break;

				IEnumSchemaLockInfo enumSchemaLockInfo = null;
				try
				{
					schemaLock.GetCurrentSchemaLocks(out enumSchemaLockInfo);
				}
				catch (COMException ex)
				{
					if (ex.ErrorCode != unchecked((int)0x80040218))
						throw;
				}
				if (enumSchemaLockInfo == null)
					break;

				enumSchemaLockInfo.Reset();
				ISchemaLockInfo info = null;

				// Look for stale lock files in shapefile and file geodatabase workspaces.
				if (!sharingModeChanged)
				{
					try
					{
						IWorkspace workspace = dataset as IWorkspace;
						if (!(dataset is IWorkspace))
						{
							workspace = dataset.Workspace;
						}

						bool isShapefileWorkspace = workspace.Type == esriWorkspaceType.esriFileSystemWorkspace &&
							WorkspaceExtensions.IsShapefileWorkspace(workspace);
						// Test against FGDB workspaces too
						bool isFileGdbWorkspace = workspace.Type == esriWorkspaceType.esriLocalDatabaseWorkspace
							&& WorkspaceExtensions.IsGdbWorkspace(workspace);
						if (isShapefileWorkspace || isFileGdbWorkspace)
						{
							int deletionCount = 0;
							for (info = enumSchemaLockInfo.Next(); info != null; info = enumSchemaLockInfo.Next())
							{
								try
								{
									if (!Directory.Exists(workspace.PathName))
										continue;
									// This is only a heuristic, so always ignore exceptions.
									string lockFile = Path.Combine(workspace.PathName, info.TableName + global::IxdaVan.StringLookup.blr("", 59203) + info.UserName + global::IxdaVan.StringLookup.blr("", 59707));
									if (!File.Exists(lockFile))
										continue;
									FileInfo fileInfo = new FileInfo(lockFile);
									if (fileInfo.Length != 0)
										continue;
									fileInfo.Delete();
									++deletionCount;
								}
								catch (Exception) { }
							}

							if (deletionCount > 0) return HasMultipleLocks(dataset, true);
							else enumSchemaLockInfo.Reset();
						}
					}
					catch (Exception ex)
					{
						SoldeVik.IxdaVan.Logging.Logger.Error(ex, global::IxdaVan.StringLookup.blr("", 59035));
					}
				}

				enumSchemaLockInfo.Reset();
				for (int lockCount = 0; lockCount < 2; lockCount++)
					info = enumSchemaLockInfo.Next();

				return info != null;
			} while (false);

			return false;
		}

		/// <summary>
		/// Determines whether a dataset that is not being edited in the current session
		/// is locked by a lock file in a shapefile or file geodatabase workspace.
		/// Empty lock files are removed first.
		/// </summary>
		/// <param name="dataset">A set of data.</param>
		/// <returns><c>true</c> if a lock file of the dataset exists, <c>false</c> otherwise.</returns>
		public static bool IsBeingEditedOutsideCurrentSession(this IDataset dataset)
		{
			if (dataset.IsBeingEdited())
				return false;

			IWorkspace workspace = dataset as IWorkspace;
			if (!(dataset is IWorkspace))
			{
				workspace = dataset.Workspace;
			}
			
			if (workspace == null)
				return false;

			bool result = false;
			string name = dataset.Name;
			bool isShapefileWorkspace = workspace.Type == esriWorkspaceType.esriFileSystemWorkspace &&
				WorkspaceExtensions.IsShapefileWorkspace(workspace);
			// Test against FGDB workspaces too
			bool isFileGdbWorkspace = workspace.Type == esriWorkspaceType.esriLocalDatabaseWorkspace
				&& WorkspaceExtensions.IsGdbWorkspace(workspace);
			if (isShapefileWorkspace || isFileGdbWorkspace)
			{
				string lockFile = Path.Combine(workspace.PathName, name + (isShapefileWorkspace ? global::IxdaVan.StringLookup.blr("", 63563) : "") + global::IxdaVan.StringLookup.blr("", 60933));
				if (File.Exists(lockFile))
				{
					try
					{
						FileInfo fileInfo = new FileInfo(lockFile);
						if (fileInfo.Length == 0)
						{
							fileInfo.Delete();
						}
					}
					catch {}
				}
				
				result = File.Exists(lockFile);
			}

			return result;
		}

		/// <summary>
		/// Determines whether the IDataset has multiple locks.
		/// </summary>
		/// <param name="dataset">A set of data.</param>
		/// <returns><c>true</c> if the IDataset has multiple locks, <c>false</c> otherwise.</returns>
		public static bool HasMultipleLocks(this IDataset dataset)
		{
			return HasMultipleLocks(dataset, false);
		}

		#endregion

		/// <summary>
		/// Determines if the two IDatasets are the same.
		/// </summary>
		/// <param name="dataset1">An IDataset to compare with dataset2.</param>
		/// <param name="dataset2">An IDataset to compare with dataset1.</param>
		/// <returns>true if two IDatasets are the same; otherwise, false.</returns>
		public static bool Equals(IDataset dataset1, IDataset dataset2)
		{
			if (object.Equals(dataset1, dataset2))
				return true;
			if (dataset1 == null || dataset2 == null)
				return false;

			if (dataset1.Type != dataset2.Type ||
			    !string.Equals(dataset1.Name, dataset2.Name, StringComparison.OrdinalIgnoreCase))
				return false;

			IWorkspace workspace1 = dataset1 as IWorkspace;
			if (!(dataset1 is IWorkspace))
			{
				workspace1 = dataset1.Workspace;
			}

			IWorkspace workspace2 = dataset2 as IWorkspace;
			if (!(dataset2 is IWorkspace))
			{
				workspace2 = dataset2.Workspace;
			}

			IWorkspace workspace = workspace2;
			if (!WorkspaceExtensions.Equals(workspace1, workspace))
				return false;

			if (dataset1.Type == esriDatasetType.esriDTFeatureDataset)
				return true;

			if (dataset1.Type == esriDatasetType.esriDTFeatureClass)
			{
				IFeatureClass featureClass1 = (IFeatureClass)dataset1;
				IFeatureClass featureClass2 = (IFeatureClass)dataset2;
				IFeatureDataset featureDataset1 = featureClass1.FeatureDataset;
				IFeatureDataset featureDataset2 = featureClass2.FeatureDataset;
				if (featureDataset1 != null && featureDataset2 != null)
					return string.Equals(featureDataset1.Name, featureDataset2.Name,
						StringComparison.OrdinalIgnoreCase);

				if (featureDataset1 != null)
					return false;
				return featureDataset2 == null;
			}

			if (dataset1.Type == esriDatasetType.esriDTRasterBand)
			{
				IRasterBand rasterBand1 = (IRasterBand)dataset1;
				IRasterBand rasterBand2 = (IRasterBand)dataset2;
				return Equals((IDataset)rasterBand1.RasterDataset, (IDataset)rasterBand2.RasterDataset);
			}

			return true;
		}

		/// <summary>
		/// Determines if the two IDatasetNames are the same.
		/// </summary>
		/// <param name="datasetName1">An IDatasetName to compare with datasetName2.</param>
		/// <param name="datasetName2">An IDatasetName to compare with datasetName1.</param>
		/// <returns>true if datasetName1 and datasetName2 are equal; otherwise, false.</returns>
		public static bool Equals(IDatasetName datasetName1, IDatasetName datasetName2)
		{
			if (object.Equals(datasetName1, datasetName2))
				return true;
			if (datasetName1 == null || datasetName2 == null)
				return false;

			if (datasetName1.Type != datasetName2.Type ||
				!String.Equals(datasetName1.Name, datasetName2.Name, StringComparison.OrdinalIgnoreCase))
				return false;
			if (!WorkspaceExtensions.Equals(datasetName1.WorkspaceName, datasetName2.WorkspaceName))
				return false;

			if (datasetName1.Type == esriDatasetType.esriDTFeatureDataset)
				return true;

			if (datasetName1.Type == esriDatasetType.esriDTFeatureClass)
			{
				IFeatureClassName featureClassName1 = (IFeatureClassName)datasetName1;
				IFeatureClassName featureClassName2 = (IFeatureClassName)datasetName2;
				IDatasetName featureDatasetName1 = featureClassName1.FeatureDatasetName;
				IDatasetName featureDatasetName2 = featureClassName2.FeatureDatasetName;
				if (featureDatasetName1 != null && featureDatasetName2 != null)
					return String.Equals(featureDatasetName1.Name, featureDatasetName2.Name,
						StringComparison.OrdinalIgnoreCase);
				if (featureDatasetName1 != null)
					return false;
				return featureDatasetName2 == null;
			}

			if (datasetName1.Type == esriDatasetType.esriDTRasterBand)
			{
				IRasterBandName rasterBandName1 = (IRasterBandName)datasetName1;
				IRasterBandName rasterBandName2 = (IRasterBandName)datasetName2;
				return Equals(rasterBandName1.RasterDatasetName, rasterBandName2.RasterDatasetName);
			}

			return true;
		}
	}
}
