using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common.Converters
{
    /// <summary>
    /// Базовый класс, который умеет создавать входящий курсор.
    /// </summary>
    public abstract class InputCursorCreator
    {
        /// <summary>
        /// Входящая таблица, от которой берём входящий курсор для конвертации.
        /// </summary>
        /// <value>Входящая таблица.</value>
        /// <seelaso class="IAttributeTable"/>
        public virtual IAttributeTable Table
        {
            get { return this._table; }
            set { this._table = value; }
        }

        /// <summary>
        /// Фильтр запроса для входящей таблицы.
        /// </summary>
        /// <seelaso class="IQueryFilter" />
        public virtual IQueryFilter Filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }

        /// <summary>
        /// Получает или задаёт признак того, что выходящий курсор будет использовать повторно используемые строки.
        /// </summary>
        /// <value>Да, если конвертер оперирует повторно используемыми строками; иначе - нет.</value>
        public virtual bool Recycling
        {
            get { return this._recycling; }
            set { this._recycling = value; }
        }

        /// <summary>
        /// Создаёт входное курсор.
        /// </summary>
        /// <param name="tracker">Помощник отслеживания отмены.</param>
        /// <param name="count">Количество объектов, которые вернёт входное курсор.</param>
        /// <returns>Входное курсор.</returns>
        public abstract ICursor CreateCursor(TrackCancelHelper tracker, out int count);

        /// <summary>
        /// Backing fields for the virtual properties above; overrides that replace a property may
        /// bypass these fields.
        /// </summary>
        private IQueryFilter _filter;
        private IAttributeTable _table;
        private bool _recycling;
    }
}
