using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;

using BriteTra.Executors;

namespace SoldeVik.Geoprocessing
{
	/// <summary>
	/// Represents the wrapping of the "Export Attribute Table To HTML File" tool function
	/// to use it as a geoprocessing function.
	/// </summary>
	public sealed class GpExport2HtmlFunction : SoldeVikGPFunctionBase
	{
		private SoldeVikGPBooleanParameter _pgoOpenAfter;
		private SoldeVikGPFileParameter _pgoFile;
		private SoldeVikGPAttributeTableParameter _pgoTable;
		private SoldeVikGPFieldsListParameter _pgoFields;
		private SoldeVikGPCollectionParameter _pgoStylesheet;
		private SoldeVikGPBooleanParameter _pgoNames;

		#region Overridden Functions

		/// <summary>
		/// Gets the unique name of the GP function.
		/// </summary>
		public override string Name
		{
			// Unique tool name, kept separate from the localized display name.
			get { return "exportattributestohtml"; }
		}
		/// <summary>
		/// Gets the displayed name of the GP function.
		/// </summary>
		public override string DisplayName
		{
			get { return Resources.rl; }
		}
		/// <summary>
		/// Gets the category name of the GP function.
		/// </summary>
		public override string Category
		{
			get { return Resources.ps; }
		}
		/// <summary>
		/// Gets the ID of the help topic.
		/// </summary>
		public override int HelpContext
		{
			get { return 31002; }
		}

		/// <summary>
		/// Retrieves the parameter array of the GP function.
		/// </summary>
		/// <returns></returns>
		protected override System.Collections.Generic.IList<SoldeVikGPParameterBase> GetParameters()
		{
			System.Collections.Generic.List<SoldeVikGPParameterBase> prms = new System.Collections.Generic.List<SoldeVikGPParameterBase>();

			// Parameter order here fixes each parameter's position in the tool. The table comes
			// first because the fields list depends on it.
			_pgoTable = new SoldeVikGPAttributeTableParameter("in_table", Resources.rq);
			prms.Add(_pgoTable);

			// fields
			_pgoFields = new SoldeVikGPFieldsListParameter("field_names", Resources.ro);
			_pgoFields.AddDependency(_pgoTable);
			// Only field types the export executor supports become filters, so unsupported columns
			// are never offered.
			foreach (esriFieldType type in Enum.GetValues(typeof(esriFieldType)))
			{
				if (!ExportAttributesToFileExecutor.IsFieldTypeSupported(type)) continue;
				_pgoFields.AddFilter(type);
			}
			prms.Add(_pgoFields);

			// output file
			_pgoFile = new SoldeVikGPFileParameter("output_html_file_name", Resources.rs);
			// The constructor defaults to input; the direction is switched to output afterwards.
			_pgoFile.Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
			_pgoFile.AddType("htm");
			prms.Add(_pgoFile);

			// template file
			_pgoStylesheet = new SoldeVikGPCollectionParameter("stylesheet", Resources.rp);
			_pgoStylesheet.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
			foreach (string file in XslTemplateManager.GetTemplateFileNames())
				_pgoStylesheet.AddValue(XslTemplateManager.GetTemplateName(file), file);
			prms.Add(_pgoStylesheet);

			// open afterwards
			_pgoOpenAfter = new SoldeVikGPBooleanParameter("open_afterwards", Resources.rr, true);
			_pgoOpenAfter.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
			prms.Add(_pgoOpenAfter);

			// domain and subtype names
			_pgoNames = new SoldeVikGPBooleanParameter("domain_and_subtype_names", Resources.rm);
			_pgoNames.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
			prms.Add(_pgoNames);

			return prms;
		}

		/// <summary>
		/// Performs the GP function.
		/// </summary>
		/// <param name="trackCancel"><code>ICancelTracker</code> implementation for canceling the function.</param>
		/// <param name="envMgr">Manages the geoprocessing Environments.</param>
		/// <param name="message">Used to return errors and warnings.</param>
		public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message)
		{
			ISelectionSet selSet = null;
			// The selection is taken from IDisplayTable first, then IFeatureSelection, then
			// ITableSelection. The first interface that matches wins.
			if (_pgoTable.Table is IDisplayTable)
				selSet = ((IDisplayTable)_pgoTable.Table).DisplaySelectionSet;
			else if (_pgoTable.Table is IFeatureSelection)
				selSet = ((IFeatureSelection)_pgoTable.Table).SelectionSet;
			else if (_pgoTable.Table is ITableSelection)
				selSet = ((ITableSelection)_pgoTable.Table).SelectionSet;

			ExportAttributesToHtmlFileExecutor executor = new ExportAttributesToHtmlFileExecutor();
			executor.DataSource = _pgoTable.Table;
			// With no selection, or an empty one, all rows are exported.
			executor.JustSelectedItems = selSet != null && selSet.Count > 0;
			executor.SourceName = _pgoTable.TableName;
			executor.FieldNames = _pgoFields.SelectedFields;
			executor.DomainAndSubtypeDescriptions = _pgoNames.Value;
			executor.FileName = _pgoFile.Path;
			executor.Stylesheet = XslTemplateManager.GetTransform(_pgoStylesheet.Value);
			executor.OpenAfterCreation = _pgoOpenAfter.Value;

			try
			{
				executor.Execute(trackCancel);
			}
			catch (OperationCanceledException)
			{
				message.AddAbort(Resources.ua);
			}
			catch (Exception ex)
			{
				SoldeVik.Utils.Logging.Logger.Error(ex);
				message.AddError(0, String.Format(Resources.rn, ex.Message));
			}

			// Runs whether the export succeeded or failed, leaving the output file parameter empty
			// afterwards.
			_pgoFile.GpValue.Empty();
		}

		#endregion
	}
}
