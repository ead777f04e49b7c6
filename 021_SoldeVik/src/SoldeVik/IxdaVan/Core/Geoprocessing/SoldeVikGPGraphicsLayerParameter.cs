using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using IMap = ESRI.ArcGIS.Carto.IMap;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	#region SoldeVikGPGraphicsLayerParameter

	/// <summary>
	/// Sets up a graphics layer geoprocessing parameter. The data type
	/// of this parameter will be a string, because of the nature
	/// of the graphics layers. They are not backed by a physical
	/// dataset. The graphics layer's name is used as the string.
	/// </summary>
	public sealed class SoldeVikGPGraphicsLayerParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPGraphicsLayerParameter()
			: this( string.Empty, string.Empty )
		{
		}

		public SoldeVikGPGraphicsLayerParameter( string name, string displayName )
			: this( name, displayName, esriGPParameterType.esriGPParameterTypeRequired )
		{
		}

		public SoldeVikGPGraphicsLayerParameter( string name, string displayName, esriGPParameterType type )
			: this( name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput )
		{
		}

		public SoldeVikGPGraphicsLayerParameter( string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction )
			: base( name, displayName )
		{
			Domain = CreateGraphicsLayerDomain();

			DataType = new GPStringTypeClass();
			GpValue = new GPStringClass();

			ParameterType = type;
			Direction = direction;
		}

		/// <summary>
		/// Gets the <see cref="IGraphicsLayer"/> value. This is done through extracting the
		/// <see cref="IGPValue"/> class and getting the name of the variable, as it is provided
		/// by the user via the <see cref="IGPVariableManager"/> object.
		/// </summary>
		/// <param name="paramValues">
		/// An array of parameters that containes the definition of the tool
		/// and its contents.
		/// </param>
		/// <param name="variableManager">
		/// A variable collection answering to requests for values using symbolic names.
		/// </param>
		/// <returns>
		/// </returns>
		public IGraphicsLayer GetGraphicsLayer( IArray paramValues, IGPVariableManager variableManager )
		{
			if ( !GpUtilities.InApplication() ) return null;

			IGPValue gpValue = UnpackValue( paramValues, variableManager );

			if ( ( gpValue == null ) || gpValue.IsEmpty() ) return null;

			IMap map = GpUtilities.GetMap();
			if ( map == null ) return null;

			ICompositeGraphicsLayer compositeGraphicsLayer = map.BasicGraphicsLayer as ICompositeGraphicsLayer;
			if ( compositeGraphicsLayer == null ) return null;

			try
			{
				return compositeGraphicsLayer.FindLayer( gpValue.GetAsText() );
			}
			catch
			{
                // just return a default composite graphics layer if there was an error
				return compositeGraphicsLayer;
			}
		}

		/// <summary>
		/// Gets all of the names of the
		/// <see cref="IGraphicsLayer"/> contents
		/// of the <see cref="IBasicMap"/> class,
		/// that is a part of the active
		/// <see cref="IMap"/> view.
		/// </summary>
		/// <returns>
		/// An <see cref="IGPDomain"/> class that
		/// has all of the graphics layer names
		/// are listed.
		/// </returns>
		private IGPDomain CreateGraphicsLayerDomain()
		{
			var domain = new GPCodedValueDomainClass();
			domain.Empty();
			using ( var glEnumer = GpUtilities.GetMap().GetGraphicsLayers( null ).GetEnumerator() )
			{
				while ( glEnumer.MoveNext() )
				{
					var glName = glEnumer.Current.Name;
					domain.AddStringCode( glName, glName );
				}
			}
			return domain;
		}

		/// <summary>
		/// Re-initializes the available list of graphics layers when the
		/// pre-validation has been invoked for this particular parameter.
		/// This is a good way to ensure that the domain is up-to-date.
		/// </summary>
		/// <param name="paramValues">
		/// </param>
		/// <param name="environmentManager">
		/// </param>
		public override void PreValidate( IArray paramValues, IGPEnvironmentManager environmentManager )
		{
			( (IGPParameterEdit)UnpackParameter( paramValues ) ).Domain = CreateGraphicsLayerDomain();
			// Be certain to allow the prevalidation from the base class,
			// which is required to re-initialize, e.g. if the previous parameter
			// was changed.
			base.PreValidate( paramValues, environmentManager );
		}
	}

	#endregion
}
