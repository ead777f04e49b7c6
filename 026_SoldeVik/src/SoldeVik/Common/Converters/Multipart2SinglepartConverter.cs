using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using XT = SoldeVik.Utils.AL;
using IxdaVan;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.Common.Converters
{
    /// <summary>
    /// Полифункциональный конвертер полилиний и мультиточек в точки или линии в зависимости от опции метода извлечения.
    /// </summary>
    public class Multipart2SinglepartConverter : DecomposeConverter
    {
        /// <summary>
        /// Конвертирует многочастные геометрии в одночастные.
        /// </summary>
        /// <param name="attribTable">Входная таблица.</param>
        /// <param name="useSelection">Да, если конвертер должен конвертировать только выбранные объекты.</param>
        /// <param name="filter">Запрос или пустая ссылка.</param>
        /// <seealso cref="IGeometry.GeometryType">GeometryType property, IGeometry interface.</seealso>
        /// <seealso cref="IGeometryCollection.GeometryCount">GeometryCount property, IGeometryCollection interface.</seealso>
        public Multipart2SinglepartConverter(IAttributeTable attribTable, bool useSelection, IQueryFilter filter)
            : this(attribTable, useSelection, filter, SplitMultipartMethod.SplitToParts)
        {

        }

        /// <summary>
        /// Конвертирует многочастные геометрии в одночастные.
        /// </summary>
        /// <param name="attribTable">Входная таблица.</param>
        /// <param name="useSelection">Да, если конвертер должен конвертировать только выбранные объекты.</param>
        /// <param name="filter">Запрос или пустая ссылка.</param>
        /// <param name="method">Способ извлечения полигональных деталей.</param>
        /// <seealso cref="IGeometry.GeometryType">GeometryType property, IGeometry interface.</seealso>
        /// <seealso cref="IGeometryCollection.GeometryCount">GeometryCount property, IGeometryCollection interface.</seealso>
        public Multipart2SinglepartConverter(IAttributeTable attribTable, bool useSelection, IQueryFilter filter, SplitMultipartMethod method)
            : base(attribTable, useSelection, filter)
        {
            // The public UseSelection flag is set by this class, alongside the base class copy.
            this.UseSelection = useSelection;
            this._method = method;
        }

        /// <summary>
        /// Получает или устанавливает признак наличия в операции мультичастных геометрий.
        /// </summary>
        /// <value>Да, если конвертер встречал мультичастные геометрии; иначе - нет.</value>
        public bool HasMultipart
        {
            get => this._hasMultipart;
            private set => this._hasMultipart = value;
        }

        /// <summary>
        /// Получает или устанавливает признак того, что конвертер оперирует только выбранными строками.
        /// </summary>
        /// <value> Да, если конвертер оперирует только выделенными строками; иначе - нет.</value>
        public bool UseSelection
        {
            get => this._useSelection;
            private set => this._useSelection = value;
        }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new Multipart2SinglepartConverterOper(this, this._method);
        }
        private bool _hasMultipart;
        private bool _useSelection;
        private SplitMultipartMethod _method;

        /// <summary>
        /// Преобразовывает полилинии и мультиточки в точки или линии, в зависимости от опции метода извлечения.
        /// </summary>
        protected class Multipart2SinglepartConverterOper : DecomposeConverter.DecomposeConverterOper
        {
            /// <summary>
            /// Преобразовывает многочастные геометрии в одночастные.
            /// </summary>
            /// <param name="converter">Конвертер.</param>
            public Multipart2SinglepartConverterOper(Multipart2SinglepartConverter converter)
                : this(converter, SplitMultipartMethod.SplitToParts)
            {

            }

            /// <summary>
            /// Преобразовывает многочастные геометрии в одночастные.
            /// </summary>
            /// <param name="converter">Конвертер.</param>
            /// <param name="method">Способ извлечения полигональных деталей.</param>
            public Multipart2SinglepartConverterOper(Multipart2SinglepartConverter converter, SplitMultipartMethod method)
                : base(converter)
            {
                this._converter = converter;
                // The split strategy depends both on the chosen method and on the output shape
                // type.
                this._geometryReader = SplitOperatorFactory.CreateOperator(method, converter.OutputFeatureClass.ShapeType);
                this._outputSpatialReference = ((IGeoDataset)this._converter.OutputFeatureClass).SpatialReference;
                var inputDataset = ((AttributeTableProcessor)this._converter).Table as IGeoDataset;
                // With an unknown input coordinate system, shapes are kept as they are rather than
                // projected.
                this._isUnknownCoordinateSystem = inputDataset.SpatialReference is IUnknownCoordinateSystem;
            }

            /// <summary>
            /// Получает или устанавливает признак наличия в операции мультичастных геометрий.
            /// </summary>
            /// <value>Да, если конвертер встречал мультичастные геометрии; иначе - нет.</value>
            public bool HasMultipart
            {
                get => this._hasMultipart;
                private set => this._hasMultipart = value;
            }

            protected virtual IGeometry GetInputGeometry(IFeature feature)
            {
                var geomOutput_l = feature.ShapeCopy;
                if (XT.GeometryUtils.IsNullOrEmpty(geomOutput_l))
                    return null;
                if (!this._isUnknownCoordinateSystem)
                {
                    // Проецируем в систему координат выходного класса объектов
                    geomOutput_l.Project(this._outputSpatialReference);
                }
                return geomOutput_l;
            }

            /// <summary>
            /// A null or empty shape leaves the reader without a new source; ProcessRow then stops
            /// on the same check before reading.
            /// </summary>
            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker)
            {
                var geomResult_l = this.GetInputGeometry((IFeature)row);
                if (XT.GeometryUtils.IsNullOrEmpty(geomResult_l))
                    return;
                this._geometryReader.SetSource(geomResult_l as IGeometryCollection);
                this._partCount = 0L;
            }

            /// <summary>
            /// One part is returned per call until the reader is exhausted.
            /// </summary>
            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
            {
                if (XT.GeometryUtils.IsNullOrEmpty(((IFeature)row).ShapeCopy))
                    return false;
                var geom_l = this._geometryReader.ReadNext();
                if (geom_l == null)
                    return false;
                this.WriteShape(geom_l);
                this.FillAttributes(this._converter.FieldMapping, row);
                _partCount += 1L;
                return true;
            }

            protected override void PostprocessRow(IRow row, TrackCancelHelper tracker)
            {
                // A feature counts as multipart only when it gave more than one part.
                if (this._partCount > 1L)
                    this.HasMultipart = true;
            }

            /// <summary>
            /// Copies the flag collected by this operator back to the converter, which callers read
            /// after the run finishes.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                this._converter.HasMultipart = HasMultipart;
            }

            protected readonly Multipart2SinglepartConverter _converter;
            private readonly GeometryReaderBase _geometryReader;
            private long _partCount;
            private readonly bool _isUnknownCoordinateSystem;
            private readonly ISpatialReference _outputSpatialReference;
            private bool _hasMultipart;
        }
    }
}
