/*
 * Holds a bindable set of tool settings: two layer parameter objects, an output storage, two flags
 * and a tolerance. The static constructor captures each property's name once through
 * ReflectionUtils.GetName. Every setter passes that cached name to OnPropertyChanged, and only
 * when the new value differs from the stored one. The object-valued getters create and keep a
 * default instance on first read, so callers never get null from them. Clone builds a separate
 * copy by cloning each nested settings object.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Tools.Many2One;

namespace SoldeVik.IxdaVan.Tools.Identity
{
	public sealed class IdentityParams : INotifyPropertyChanged, ICloneable
	{
		internal static readonly string InputLayerName;

		internal static readonly string OverlayLayerName;

		internal static readonly string OutputStorageName;

		internal static readonly string AddToCurrentMapName;

		internal static readonly string CreateSpatialIndexName;

		internal static readonly string ToleranceName;

		private LayerParams _inputLayer;

		private LayerParams _overlayLayer;

		private OutputStorage _outputStorage;

		private bool _addToCurrentMap;

		private bool _createSpatialIndex;

		private Tolerance _tolerance;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Runs once before first use of the type; the instance serves only as a typed target for
		/// the lambdas, so each cached name stays tied to its property declaration.
		/// </summary>
		static IdentityParams()
		{
			IdentityParams target = new IdentityParams();
			InputLayerName = ReflectionUtils.GetName(() => target.InputLayer);
			OverlayLayerName = ReflectionUtils.GetName(() => target.OverlayLayer);
			OutputStorageName = ReflectionUtils.GetName(() => target.OutputStorage);
			AddToCurrentMapName = ReflectionUtils.GetName(() => target.AddToCurrentMap);
			CreateSpatialIndexName = ReflectionUtils.GetName(() => target.CreateSpatialIndex);
			ToleranceName = ReflectionUtils.GetName(() => target.Tolerance);
		}

		public LayerParams InputLayer
		{
			get
			{
				LayerParams inputLayer;
				LayerParams layerParams = inputLayer = _inputLayer;
				// A null field, whether never set or set to null, is replaced by a fresh default
				// LayerParams and stored, without raising PropertyChanged.
				if (layerParams == null)
				{
					_inputLayer = (inputLayer = new LayerParams());
					layerParams = inputLayer;
				}
				return layerParams;
			}
			set
			{
				// object.Equals is null-safe and defers to the value's Equals, so assigning the
				// same reference or an equal instance leaves the field unchanged and notifies no
				// listeners.
				if (!object.Equals(_inputLayer, value))
				{
					_inputLayer = value;
					OnPropertyChanged(InputLayerName);
				}
			}
		}

		public LayerParams OverlayLayer
		{
			get
			{
				LayerParams overlayLayer;
				LayerParams layerParams = overlayLayer = _overlayLayer;
				if (layerParams == null)
				{
					_overlayLayer = (overlayLayer = new LayerParams());
					layerParams = overlayLayer;
				}
				return layerParams;
			}
			set
			{
				if (!object.Equals(_overlayLayer, value))
				{
					_overlayLayer = value;
					OnPropertyChanged(OverlayLayerName);
				}
			}
		}

		public OutputStorage OutputStorage
		{
			get
			{
				OutputStorage outputStorage;
				OutputStorage outputStorage2 = outputStorage = _outputStorage;
				if (outputStorage2 == null)
				{
					_outputStorage = (outputStorage = new OutputStorage());
					outputStorage2 = outputStorage;
				}
				return outputStorage2;
			}
			set
			{
				if (!object.Equals(_outputStorage, value))
				{
					_outputStorage = value;
					OnPropertyChanged(OutputStorageName);
				}
			}
		}

		public bool AddToCurrentMap
		{
			get
			{
				return _addToCurrentMap;
			}
			set
			{
				if (_addToCurrentMap != value)
				{
					_addToCurrentMap = value;
					OnPropertyChanged(AddToCurrentMapName);
				}
			}
		}

		public bool CreateSpatialIndex
		{
			get
			{
				return _createSpatialIndex;
			}
			set
			{
				if (_createSpatialIndex != value)
				{
					_createSpatialIndex = value;
					OnPropertyChanged(CreateSpatialIndexName);
				}
			}
		}

		public Tolerance Tolerance
		{
			get
			{
				Tolerance tolerance;
				Tolerance tolerance2 = tolerance = _tolerance;
				if (tolerance2 == null)
				{
					_tolerance = (tolerance = new Tolerance());
					tolerance2 = tolerance;
				}
				return tolerance2;
			}
			set
			{
				if (!object.Equals(_tolerance, value))
				{
					_tolerance = value;
					OnPropertyChanged(ToleranceName);
				}
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			// Copying the handler to a local first means a listener that unsubscribes on another
			// thread cannot null it between the check and the call.
			PropertyChangedEventHandler changed = this.PropertyChanged;
			changed?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public object Clone()
		{
			// Reading through the getters turns any null field into a default before it is cloned;
			// the setters here raise PropertyChanged on the new object, which has no listeners
			// yet.
			return new IdentityParams
			{
				InputLayer = (LayerParams)InputLayer.Clone(),
				OverlayLayer = (LayerParams)OverlayLayer.Clone(),
				OutputStorage = (OutputStorage)OutputStorage.Clone(),
				AddToCurrentMap = AddToCurrentMap,
				CreateSpatialIndex = CreateSpatialIndex,
				Tolerance = (Tolerance)Tolerance.Clone()
			};
		}
	}
}
