using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.AttributeInfo.Independent.Entities;
using ESRI.ArcGIS.Geometry;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.IxdaVan.Logging;


namespace IxdaVan
{
  
  /// <summary>
  /// Обеспечивает получение и изменение текущей выборки, представленной в виде <see cref="ITable"/>.
  /// </summary>
  internal class SelectionCache
  {
    /// <summary>
    /// Конструктор класса <see cref="SelectionCache"/>.
    /// </summary>
    /// <param name="tab">Таблица, к которой привязан создаваемый экземпляр.</param>
    /// <param name="ArcSource">Компонент доступа к данным</param>
    internal SelectionCache(AttributeGridPresenter tab, RelationshipTableManager ArcSource)
    {
      // записываем параметры с тем, чтобы иметь синхронный доступ к шейпфайлу либо базе на протяжении всего сеанса
      tableManager = ArcSource;
      presenter = tab;

      showSelected = false;
    }

    internal bool ShowSelected
    {
      get
      {
        return showSelected;
      }

      set
      {
        showSelected = value;
      }
    }

    internal int VisibleCount
    {
      get
      {
        return showSelected ? selectedIndexes.Count : oids.Count;
      }
    }

    public int TotalCount
    {
      get
      {
        return oids.Count;
      }
    }

    internal void ClearNumberFormats()
    {
      numberFormats.Clear();
    }

    private Dictionary<int, int> oidIndexes;

    private bool isSorted;

    /// <summary>
    /// Обновляет информацию о выборке, в том числе о порядке сортировки.
    /// </summary>
    internal void RefreshSelection()
    {
      ISelectionSet curSelectionSet = tableManager.SelectionSet; // сохраняем текущую выборку во временной переменной ввиду возможных изменений в процессе работы метода.
      selectedIndexes = new List<int>(curSelectionSet == null ? 0 : curSelectionSet.Count);

      highlightedIndexes = new List<int>();

      IEnumerable<int> sourceIds = (curSelectionSet != null) ? curSelectionSet.IDs.AsEnumerable() : null;
      foreach (int sourceIndex in (sourceIds ?? Enumerable.Empty<int>()))
      {
        int translatedIndex;
        if (oidIndexes.TryGetValue(sourceIndex, out translatedIndex))
        {
          selectedIndexes.Add(translatedIndex);
        }
      }

      cachedRowIndex = -1;
    }

    /// <summary>
    /// Возвращает упорядоченные по порядку сортировки индексы записей.
    /// Индекс записи - 0-базное число, не являющееся ни ObjectID, в в ActiveRecord.
    /// </summary>
    internal List<int> ActiveIndexes
    {
      get
      {
        return (ShowSelected ? highlightedIndexes : selectedIndexes);
      }
      set
      {
        if (ShowSelected)
        {
          highlightedIndexes = value;
          return;
        }

        selectedIndexes = value;
        highlightedIndexes = new List<int>();
      }
    }

    /// <summary>
    /// Возвращает упорядоченные по порядку сортировки коды записей выборки.
    /// Код записи - OID либо неотрицательный, но не 0-базный (поэтому это не индекс записи), порядковый номер записи.
    /// </summary>
    internal IList<int> VisibleOids
    {
      get
      {
        if (ShowSelected)
        {
          return highlightedIndexes.Select(ToOid).ToList();
        }
        else
        {
          return selectedIndexes.Select(ToOid).ToList();
        }
      }
    }

    /// <summary>
    /// Возвращает отсортированные по порядку сортировки коды записей всей таблицы.
    /// Код записи - OID либо неотрицательный, но не 0-базный (поэтому это не индекс записи), порядковый номер записи.
    /// </summary>
    internal IList<int> ActiveOids
    {
      get
      {
        if (ShowSelected)
        {
          return selectedIndexes.Select(ToOid).ToList();
        }
        else
        {
          return oids;
        }
      }
    }

    /// <summary>
    /// Обновляет упорядоченный порядок записей.
    /// </summary>
    internal void ApplySorting()
    {
      // получаем опции сортировки, по которым можно фактически проводить сортировку
      List<SortingOption> filteredSortingOptions = presenter.SortingOptions.Where(this.CanSortBy).ToList();

      // если часть опций сортировки недоступна, оставляем только доступные
      if (filteredSortingOptions.Count < presenter.SortingOptions.Count)
      {
        presenter.SortingOptions = filteredSortingOptions;
      }

      HashSet<int> highlightedOids = null;
      HashSet<int> selectedOids = null;
      if (isSorted || filteredSortingOptions.Any())
      {
        // запоминаем выбранные и выделенные записи, чтобы восстановить их после изменения порядка
        highlightedOids = new HashSet<int>(highlightedIndexes.Select(HighlightedIndexToOid));
        selectedOids = new HashSet<int>(selectedIndexes.Select(SelectedIndexToOid));
      }

      // текущий набор выбранных записей
      ISelectionSet srcSelectionSet = null;
      try
      {
        ISelectionSet tableSelectionSet = tableManager.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
        ISelectionSet tmpSelectionSet = tableManager.BaseTable.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
        FieldTypeFormatter.akgh(tmpSelectionSet, tableSelectionSet.IDs.AsEnumerable());

        ISelectionSet ssOut = tableManager.BaseTable.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
        ssOut.Combine(tmpSelectionSet, esriSetOperation.esriSetIntersect, out srcSelectionSet);
      }
      catch (Exception e)
      {
        Logger.Error(e, "");
      }

      bool isSortOptionSupposed = (srcSelectionSet != null) && filteredSortingOptions.Any();

      IEnumIDs orderedIDs;
      if (isSortOptionSupposed)
      {
        // полученное множество выборки сортируем
        ITableSort sortingInfo = new TableSortClass
        {
          SelectionSet = srcSelectionSet,
          Fields = presenter.BuildSortExpression()
        };

        foreach (SortingOption so in filteredSortingOptions)
        {
          sortingInfo.set_Ascending(so.FieldName, so.IsAscending);
        }

        sortingInfo.Sort(null);
        orderedIDs = sortingInfo.IDs;
      }
      else
      {
        orderedIDs = ((srcSelectionSet != null) ? srcSelectionSet.IDs : null);
      }

      isSorted = isSortOptionSupposed;
      int outSelCount = ((srcSelectionSet != null) ? srcSelectionSet.Count : 0);

      oids.Clear();
      oids.Capacity = outSelCount;
      oidIndexes = new Dictionary<int, int>(outSelCount);

      foreach (int orderedIndex in (orderedIDs == null ? Enumerable.Empty<int>() : orderedIDs.AsEnumerable()))
      {
        oids.Add(orderedIndex);
        oidIndexes.Add(orderedIndex, oids.Count - 1);
      }

      if (highlightedOids != null) 
      {
        selectedIndexes = new List<int>(selectedOids.Count);
        if (selectedOids.Count > 0)
        {
          for (int i = 0; i < oids.Count; i++)
          {
            if (selectedOids.Contains(oids[i]))
            {
              selectedIndexes.Add(i);
            }
          }
        }

        highlightedIndexes = new List<int>(highlightedOids.Count);
        if (highlightedOids.Count > 0)
        {
          for (int i = 0; i < oids.Count; i++)
          {
            if (highlightedOids.Contains(oids[i]))
            {
              highlightedIndexes.Add(selectedIndexes.IndexOf(i));
            }
          }
        }

        if (selectedIndexes.Any())
        {
          presenter.OnValidating();
        }
      }

      cachedRowIndex = -1;
    }

    /// <summary>
    /// Удаление из истории выборки ранее выбранного объекта.
    /// </summary>
    /// <param name="oid">Идентификатор объекта.</param>
    internal void RemoveOid(int oid)
    {
      int index = oids.IndexOf(oid);
      if (index < 0)
      {
        return;
      }

      // запись может быть выбранной, тогда её нужно убрать и из списка выбранных
      if (ShowSelected)
      {
        int selectedPosition = selectedIndexes.IndexOf(index);
        if (selectedPosition >= 0)
        {
          selectedIndexes.RemoveAt(selectedPosition);
          for (int i = selectedPosition; i < selectedIndexes.Count; i++)
          {
            selectedIndexes[i]--;
          }
        }
      }

      oids.RemoveAt(index);
      oidIndexes.Remove(oid);
      for (int i = index; i < oids.Count; i++)
      {
        oidIndexes[oids[i]] = i;
      }

      cachedRowIndex = -1;
    }

    /// <summary>
    /// Добавление к истории выборки объекта.
    /// </summary>
    /// <param name="oid">Идентификатор добавляемого объекта.</param>
    internal void AddOid(int oid)
    {
      if (!oidIndexes.ContainsKey(oid))
      {
        oids.Add(oid);
        oidIndexes.Add(oid, oids.Count - 1);
      }
      cachedRowIndex = -1;
    }

    /// <summary>
    /// Возвращает упорядоченные идентификаторы отображаемых объектов
    /// </summary>
    internal IList<int> GetVisibleOids()
    {
      if (tableManager.Table.HasOID)   // если есть ObjectID'ы
      {
        if (ShowSelected)
        {
          return selectedIndexes.ConvertAll<int>(VisibleIndexToOid);
        }
        else
        {
          return oids.ToList();
        }
      }

      return null;
    }

    /// <summary>
    /// Возвращает упорядоченные идентификаторы выделенных объектов
    /// </summary>
    internal IList<int> GetHighlightedOids()
    {
      if (tableManager.Table.HasOID)   // если есть ObjectID'ы
      {
        if (ShowSelected)
        {
          return highlightedIndexes.ConvertAll<int>(HighlightedPositionToOid);
        }
        else
        {
          return selectedIndexes.ConvertAll<int>(SelectedPositionToOid);
        }
      }

      return null;
    }

    /// <summary>
    /// Возвращает идентификатор записи по её индексу.
    /// </summary>
    /// <param name="sel">Индекс записи, начиная с 0, предварительно учитывая порядок сортировки.</param>
    internal int ToOid(int sel)
    {
      if ((sel < 0) || (sel >= oids.Count))
      {
        throw new ArgumentOutOfRangeException("sel", sel, String.Format(Resources.IndexShouldBeInRange, 0, oids.Count - 1));
      }
      return (ShowSelected) ? oids[selectedIndexes[sel]] : oids[sel];
    }

    /// <summary>
    /// Определяет номер записи, с которой можно работать, по ее идентификатору.
    /// </summary>
    /// <param name="oid">Идентификатор записи.</param>
    internal int IndexOf(int oid)
    {
      if (!oidIndexes.ContainsKey(oid))
      {
        return -1;
      }
      return (ShowSelected) ? selectedIndexes.IndexOf(oidIndexes[oid]) : oidIndexes[oid];
    }

    /// <summary>
    /// Возвращает запись в виде объекта <see cref="IRow"/>.
    /// </summary>
    /// <param name="activeRow">Индекс выбранной записи, не являющийся OID, начиная с 0.</param>
    internal IRow GetRow(int activeRow)
    {
      if ((activeRow < 0) || (activeRow >= oids.Count))
      {
        throw new ArgumentOutOfRangeException("activeRow", activeRow, String.Format(Resources.IndexShouldBeInRange, 0, oids.Count - 1));
      }
      if (cachedRowIndex == activeRow)
      {
        return cachedRow;
      }

      cachedRowIndex = activeRow;
      int aop = ToOid(activeRow);

      ICursor activeCursor = null;
      try
      {
        string whereClause = String.Format("{0} = {1}", tableManager.Table.OIDFieldName, aop);

        activeCursor = ((tableManager.DisplayTable != null) ? FieldTypeFormatter.akgh(tableManager.DisplayTable, whereClause, null, false) : FieldTypeFormatter.akgh(tableManager.Table, whereClause, null, false));
        cachedRow = activeCursor.NextRow();
      }
      finally
      {
        if (activeCursor != null)
        {
          Marshal.ReleaseComObject(activeCursor);
        }
      }

      return cachedRow;
    }

    /// <summary>
    /// Возвращает запись по ObjectID'у.
    /// </summary>
    /// <param name="oid">ObjectID записи.</param>
    internal IRow GetRowAt(int oid)
    {
      int index = IndexOf(oid);
      if (index < 0)
      {
        return null;
      }
      return GetRow(index);
    }

    /// <summary>
    /// Возвращает значение кода подтипа для заданной записи.
    /// </summary>
    /// <param name="sel">Индекс записи, не являющийся ObjectID, начиная с 0.</param>
    internal object GetValue(int sel)
    {
      if ((sel < 0) || (sel >= oids.Count))
      {
        throw new ArgumentOutOfRangeException("sel", sel, String.Format(Resources.IndexShouldBeInRange, 0, oids.Count - 1));
      }
      if (!presenter.HasSubtypes)
      {
        return null;
      }
      object result = GetRow(sel).get_Value(presenter.Subtypes.SubtypeFieldIndex);
      if (!FieldTypeFormatter.akgh(result))
      {
        return result;
      }
      return null;
    }

    /// <summary>
    /// Удаляет выбранные либо выделенные записи.
    /// </summary>
    /// <param name="state">Какие записи удалять.</param>
    /// <param name="onDeleted">Вызывается с идентификатором каждой удалённой записи.</param>
    /// <returns>Количество удалённых записей.</returns>
    internal int DeleteSelectedRows(ItemSelectedState state, Action<int> onDeleted)
    {
      if (state == ItemSelectedState.None)
      {
        return 0;
      }

      int[] oidsToDelete = null;
      if (state == ItemSelectedState.Selected)
      {
        oidsToDelete = selectedIndexes.Select(SelectedRowToOid).ToArray();
      }
      else if (state == ItemSelectedState.Highlighted)
      {
        oidsToDelete = highlightedIndexes.Select(HighlightedRowToOid).ToArray();
      }

      if ((oidsToDelete == null) || (oidsToDelete.Length == 0))
      {
        return 0;
      }

      int deletedCount = 0;
      ICursor cursor = null;
      try
      {
        cursor = tableManager.ActiveTable.GetRows(oidsToDelete, false);
        IRow row;
        while ((row = cursor.NextRow()) != null)
        {
          int oid = row.OID;
          row.Delete();
          deletedCount++;
          if (onDeleted != null)
          {
            onDeleted(oid);
          }
        }
      }
      finally
      {
        if (cursor != null)
        {
          Marshal.ReleaseComObject(cursor);
        }
      }

      cachedRowIndex = -1;
      if (deletedCount > 0)
      {
        ReloadOids();
        RefreshSelection();
      }
      return deletedCount;
    }

    /// <summary>
    /// Перечитывает идентификаторы всех записей таблицы с учётом порядка сортировки.
    /// </summary>
    private void ReloadOids()
    {
      List<SortingOption> filteredSortingOptions = presenter.SortingOptions.Where(CanSortByField).ToList();

      int count;
      IEnumIDs orderedIDs;
      if (filteredSortingOptions.Any())
      {
        ITableSort sortingInfo = new TableSortClass();
        ITable sourceTable = tableManager.IsRelationshipTable ? tableManager.DisplayTable.DisplayTable : tableManager.Table;
        ISelectionSet allRows = sourceTable.Select(new QueryFilterClass(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
        sortingInfo.SelectionSet = allRows;
        sortingInfo.Fields = presenter.BuildSortExpression();

        foreach (SortingOption so in filteredSortingOptions)
        {
          sortingInfo.set_Ascending(so.FieldName, so.IsAscending);
        }

        sortingInfo.Sort(null);
        count = allRows.Count;
        orderedIDs = sortingInfo.IDs;
      }
      else
      {
        ISelectionSet allRows = tableManager.Table.Select(new QueryFilterClass(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
        count = allRows.Count;
        orderedIDs = allRows.IDs;
      }

      oids.Clear();
      oids.Capacity = count;
      oidIndexes = new Dictionary<int, int>(count);

      foreach (int orderedIndex in orderedIDs.AsEnumerable())
      {
        oids.Add(orderedIndex);
        oidIndexes.Add(orderedIndex, oids.Count - 1);
      }
    }

    internal static IEnvelope GetEnvelope(ISelectionSet sel)
    {
      IEnvelope sum = null;
      ICursor cursor = null;
      try
      {
        sel.Search(null, true, out cursor);
        IFeatureCursor featureCursor = cursor as IFeatureCursor;
        if (featureCursor == null)
        {
          throw new ApplicationException("");
        }

        IFeature feature;
        while ((feature = featureCursor.NextFeature()) != null)
        {
          IGeometry geom = feature.Shape;
          if (GeometryUtils.IsNullOrEmpty(geom))
          {
            continue;
          }

          IEnvelope env = geom.Envelope;
          if (sum == null)
          {
            sum = env;
            continue;
          }

          sum.Union(env);
        }
      }
      finally
      {
        if (cursor != null)
        {
          Marshal.ReleaseComObject(cursor);
        }
      }
      return sum;
    }

    private bool CanSortBy(SortingOption option)
    {
      return presenter.LoadedTable.Fields.FindField(option.FieldName) >= 0;
    }

    private int HighlightedIndexToOid(int i)
    {
      return oids[selectedIndexes[i]];
    }

    private int SelectedIndexToOid(int i)
    {
      return oids[i];
    }

    private int VisibleIndexToOid(int i)
    {
      return oids[i];
    }

    private int HighlightedPositionToOid(int i)
    {
      return oids[selectedIndexes[i]];
    }

    private int SelectedPositionToOid(int i)
    {
      return oids[i];
    }

    private int SelectedRowToOid(int i)
    {
      return oids[i];
    }

    private int HighlightedRowToOid(int i)
    {
      return oids[selectedIndexes[i]];
    }

    private bool CanSortByField(SortingOption option)
    {
      return presenter.LoadedTable.Fields.FindField(option.FieldName) >= 0;
    }
    /// <summary>
    /// Координация записи данных в активный слой.
    /// </summary>
    internal void SaveRow(bool newRow, int activeRow, RowItem row)
    {
      IRow workingRow;

      if (newRow)
      {
        workingRow = tableManager.ActiveTable.CreateRow();
        if (workingRow == null)
        {
          throw new ApplicationException(String.Format(Resources.ArcTableProcessor_CannotCreateNewRow));
        }
      }
      else
      {
        int oid = ToOid(activeRow);
        workingRow = tableManager.ActiveTable.GetRow(oid);
        if (workingRow == null)
        {
          throw new ApplicationException(String.Format(Resources.ArcTableProcessor_CannotFindRowForOID, oid));
        }
      }

      for (int i = 0; i < workingRow.Fields.FieldCount; i++)
      {
        // просто пропускаем поле, которое нельзя редактировать
        if ((!presenter.Columns[i].IsEditable) || (presenter.Columns[i].aszt))
        {
          continue;
        }

        if ((tableManager.Table.Fields.get_Field(i).Type == esriFieldType.esriFieldTypeGUID) && (!FieldTypeFormatter.akgh(row[i])))
        {
          workingRow.set_Value(i, new UIDClass { Value = new Guid(row[i].ToString()).ToString("B") });
        }
        else
        {
          workingRow.set_Value(i, row[i]);
        }
      }

      workingRow.Store();
    }

    internal void SetValue(int oid, int column, object value)
    {
      if ((column < 0) || (column >= presenter.Columns.Count))
      {
        throw new ArgumentOutOfRangeException("column", column, String.Format(Resources.IndexShouldBeInRange, 0, presenter.Columns.Count - 1));
      }
      if ((presenter.Columns[column].aszt) || (!presenter.Columns[column].IsEditable))
      {
        return;
      }
      int index = ToOid(oid);
      IRow workingRow = tableManager.ActiveTable.GetRow(index);
      if (workingRow == null)
      {
        throw new ApplicationException(String.Format(Resources.ArcTableProcessor_CannotFindRowForOID, index));
      }

      workingRow.set_Value(column, value);
      workingRow.Store();
    }

    /// <summary>
    /// Сохранение ссылки на форматирование поля.
    /// </summary>
    /// <param name="column">Код столбца.</param>
    /// <param name="numFormat">Ссылка на форматирование.</param>
    internal void SetNumberFormat(int column, INumberFormat numFormat)
    {
      numberFormats[column] = numFormat;
    }

    /// <summary>
    /// Проверка наличия информации о форматировании числа.
    /// </summary>
    /// <param name="column">Код столбца.</param>
    /// <returns>True при наличии информации о форматировании.</returns>
    internal bool HasNumberFormat(int column)
    {
      return numberFormats.ContainsKey(column);
    }

    /// <summary>
    /// Ссылка на объект форматирования числа.
    /// </summary>
    /// <param name="column">Код столбца.</param>
    internal INumericFormat GetNumericFormat(int column)
    {
      INumberFormat val;
      if (!numberFormats.TryGetValue(column, out val))
      {
        return null;
      }
      return (INumericFormat)val;
    }

    /// <summary>
    /// Получение форматированной строки.
    /// </summary>
    /// <param name="column">Столбец, информация о котором используется для форматирования.</param>
    /// <param name="val">Значение, которое необходимо привести методом форматирования к текстовому виду.</param>
    internal object FormatValue(int column, object val)
    {
      double numValue;
      return (double.TryParse(val.ToString(), out numValue)) ? numberFormats[column].ValueToString(numValue).Trim() : val.ToString();
    }

    private readonly List<int> oids = new List<int>();
    private bool showSelected;
    private List<int> selectedIndexes = new List<int>();
    private List<int> highlightedIndexes = new List<int>();
    private readonly AttributeGridPresenter presenter;
    private readonly RelationshipTableManager tableManager;
    private IRow cachedRow;
    private int cachedRowIndex = -1;

    private readonly Dictionary<int, INumberFormat> numberFormats = new Dictionary<int, INumberFormat>();
  }

}
