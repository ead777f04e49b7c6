using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Параметр, описывающий соответствие каналов растра полям атрибутивной таблицы растра
    /// </summary>
    public class XtBandMapParameter : 
        XtBaseParameter<SoldeVikGPBandMapParameter>, 
        IXtParametersParameter<RasterBand>
    {
        #region ctor

        public XtBandMapParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required, 
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            
        }

        #endregion
        #region IXtParameter

        public void MakeValueValid(IXtParameters parameters)
        {
            GpParameter.MakeValueValid(parameters);
        }

        #endregion
        #region Work with GP-table

        /// <summary>
        /// устанавливает значение таблицы на основе выборанной растровой слоёв
        /// </summary>
        /// <param name="parameter">параметр, содержащий выбранный растровый слой</param>
        public void InitializeMap(IXtParameter parameter)
        {
            InitializeTable(parameter.GpParameter.GpValue as IGPValueTable);
        }

        /// <summary>
        /// инициализация значения GP таблицы на основании значений таблицы [Имя канала] - [Имя поля]
        /// </summary>
        /// <param name="tableValues">таблица [Имя канала] - [Имя поля]</param>
        public void InitializeTableValues(IDictionary<string, string> tableValues)
        {
            GpParameter.InitializeTable(tableValues);
            GpParameter.BuildBandPaths(GpParameter.GpParameter);
        }

        /// <summary>
        /// инициализация значения GP таблицы на основании значений GP таблицы с атрибутами растровых слоёв
        /// и выбранного растрового слоя
        /// </summary>
        /// <param name="rasterLayersTable">GP таблица, содержащая атрибуты растровых слоёв</param>
        public void InitializeTable(IGPValueTable rasterLayersTable)
        {
            GpParameter.InitializeTable(GpParameter.GpParameter, rasterLayersTable);
            GpParameter.BuildBandPaths(GpParameter.GpParameter);
        }

        /// <summary>
        /// получает соответствие каналов растра и полей атрибутивной таблицы
        /// </summary>
        /// <param name="rasterLayer">растровый слой</param>
        /// <returns>таблица [Канал] - [Имя поля]</returns>
        public ICollection<RasterBandFieldPair> GetMapping(IRasterLayer rasterLayer)
        {
            return GpParameter.GetMapping(rasterLayer);
        }

        #endregion
        #region IXtParametersParameter implementation

        /// <summary>
        /// получает имена каналов и соответствующие им имена полей
        /// </summary>
        /// <returns>таблица [Имя канала] - [Имя поля]</returns>
        public IDictionary<string, string> GetBandNamesMapping()
        {
            return GpParameter.GetBandNamesMapping();
        }

        /// <summary>
        /// получает соответствие каналов растра и полей атрибутивной таблицы
        /// </summary>
        /// <param name="rasterLayer">растровый слой</param>
        /// <returns>таблица [Канал] - [Имя поля]</returns>
        public ICollection<RasterBandFieldPair> GetBandMapping(XtRasterLayer rasterLayer)
        {
            return GpParameter.GetMapping(rasterLayer.OriginalObject as IRasterLayer);
        }

        public IDictionary<RasterBand, string> SelectedParameters
        {
            get
            {
                var bandNamesMapping = GetBandNamesMapping();
                return (bandNamesMapping != null) ? 
                    bandNamesMapping.ToDictionary(m => new RasterBand(m.Key), m => m.Value) :
                    new Dictionary<RasterBand, string>();
            }

            set
            {
                InitializeTableValues(value.ToDictionary(kv => kv.Key.BandName, kv => kv.Value));
            }
        }

        public IEnumerable<RasterBand> AvailableKeys
        {
            get
            {
                var compositeDomain = GpParameter.Domain as IGPCompositeDomain;
                if (compositeDomain == null) yield break;

                for (int i = 0; i < compositeDomain.Count; ++i)
                {
                    var codedValueDomain = compositeDomain.get_Domain(i) as IGPCodedValueDomain;
                    if (codedValueDomain == null) continue;
                    for (int j = 0; j < codedValueDomain.CodeCount; ++j)
                    {
                        yield return new RasterBand(codedValueDomain.get_Name(j));
                    }
                }
            }
        }

        public IDictionary<RasterBand, XtParameterDescription> Descriptions
        {
            get
            {
                var pos = 0;
                var result = new Dictionary<RasterBand, XtParameterDescription>();

                var compositeDomain = GpParameter.Domain as IGPCompositeDomain;
                if (compositeDomain == null) return result;

                for (int i = 0; i < compositeDomain.Count; ++i)
                {
                    var codedValueDomain = compositeDomain.get_Domain(i) as IGPCodedValueDomain;
                    if (codedValueDomain == null) continue;
                    for (int j = 0; j < codedValueDomain.CodeCount; ++j)
                    {
                        var bandName = codedValueDomain.get_Name(j);
                        var key = new RasterBand(bandName);
                        if (!result.ContainsKey(key))
                            result.Add(
                                key, 
                                new XtParameterDescription
                                {
                                    DefaultFieldName = string.Format(Resources.MapRasterBandToAttributeBoxTitleTemplate, ++pos),
                                    FieldType = XtFieldType.Double, 
                                    DisplayName = bandName,
                                    EditingTypes = XtParameterEditingType.New
                                });
                    }
                }

                return result;
            }
            set
            {
                // операция не поддерживается
            }
        }

        public IEnumerable<string> ReservedFieldNames
        {
            get { return Enumerable.Empty<string>(); }
            set
            {
                // операция не поддерживается
            }
        }

        #endregion
    }

    /// <summary>
    /// постоянная, хранящая информацию о канале растра
    /// </summary>
    public struct RasterBand : System.IEquatable<RasterBand>
    {
        #region ctor

        public RasterBand(string bandName)
            : this()
        {
            BandName = bandName;
        }

        #endregion
        #region Properties

        public string BandName { get; private set; }

        #endregion
        #region Object

        public override bool Equals(object obj)
        {
            if (!(obj is RasterBand)) return false;
            return Equals((RasterBand) obj);
        }

        public bool Equals(RasterBand other)
        {
            return string.Equals(BandName, other.BandName, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(BandName ?? string.Empty);
        }

        public override string ToString()
        {
            return BandName;
        }

        #endregion
    }
}
