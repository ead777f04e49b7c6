/*
 * Contract every tool implements: descriptive metadata for display and help, plus operations over
 * one IXtParameters set. Parameters come from ConstructParameters and pass through
 * FilterParameters, GetRealTool, the update and validation methods and Execute. The geoprocessing
 * environment manager, message sink and cancel tracker are optional and default to null. Tool
 * state and parameter state have separate save and load methods.
 */
using System.Drawing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;

namespace SoldeVik.IxdaVan.Tools
{
	public interface IXtTool : IXtComponent
	{
		string Description { get; }
		Bitmap Icon { get; }
		string HelpURL { get; }
		int? HelpId { get; }
		string Category { get; }		
		string ResultMessage { get; }
		string GpName { get; }

		bool CanBeExecutedInBackground(IXtParameters parameters);

		bool IsGpTool { get; }

		IXtParameters ConstructParameters();

		IXtParameters FilterParameters(IXtParameters parameters);

		IXtTool GetRealTool(IXtParameters parameters);

		void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null);

		void ValidateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null);

		/// <summary>
		/// Checks one parameter within its set and returns a result object; both flags default to
		/// false.
		/// </summary>
		IXtValidationResult ValidateParameter(IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false, bool forceValidate = false);

		void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null);
		
		void SaveState(IXtParameters parameters);
		
		void SaveParametersState(IXtParameters parameters);
		
		void LoadState(IXtParameters parameters);

		void LoadParametersState(IXtParameters parameters);
	}
}
