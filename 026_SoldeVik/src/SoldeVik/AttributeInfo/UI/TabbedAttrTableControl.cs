using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using IxdaVan;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Independent.Entities;
using AttributeGrid = SoldeVik.AttributeInfo.Independent.AttributeGrid;

namespace SoldeVik.AttributeInfo.UI
{
    internal class TabbedAttrTableControl : UserControl, INotifyPropertyChanged
    {
		#region AttributeTableCollection -> Класс-коллекция таблиц атрибутов в UI контроле

		/// <summary>
		/// Класс-коллекция таблиц атрибутов в UI контроле
		/// </summary>
		[DebuggerDisplay("Count = {" + nameof(AttributeTableCollection.Count) + "}")]
		private class AttributeTableCollection : ICollection<IAttributeTable>
		{
			/// <summary>
			/// Контрол, таблицы которого представляет коллекция
			/// </summary>
			private TabbedAttrTableControl owner;

			/// <summary>
			/// Создаёт коллекцию таблиц атрибутов указанного контрола
			/// </summary>
			/// <param name="owner">Контрол, таблицы которого представляет коллекция</param>
			internal AttributeTableCollection(TabbedAttrTableControl owner)
			{
				this.owner = owner;
			}
			public void Add(IAttributeTable item)
			{
				throw new NotSupportedException();
			}
			public void Clear()
			{
				throw new NotSupportedException();
			}
			public bool Contains(IAttributeTable item)
			{
				return owner.tables.ContainsValue(item);
			}
			public void CopyTo(IAttributeTable[] array, int arrayIndex)
			{
				owner.tables.Values.CopyTo(array, arrayIndex);
			}
			public int Count => owner.tables.Count;
			public bool IsReadOnly => true;
			public bool Remove(IAttributeTable item)
			{
				throw new NotSupportedException();
			}
			public IEnumerator<IAttributeTable> GetEnumerator()
			{
				return owner.tables.Values.GetEnumerator();
			}
			System.Collections.IEnumerator
				System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}


		#endregion
		#region Поля

		/// <summary>
		/// Сообщение Windows о получении фокуса ввода.
		/// </summary>
		private const int WmSetFocus = 0x0007;

		/// <summary>
		/// Индекс закладки, на которой была нажата левая кнопка мыши. -1 - закладка не выбрана.
		/// </summary>
		private int mouseDownTabIndex;

		/// <summary>
		/// Индекс закладки, у которой отрисован маркер места вставки. -1 - маркер не отрисован.
		/// </summary>
		private int dropTargetIndex;

		/// <summary>
		/// True - перетаскиваемая закладка будет размещена перед закладкой с маркером.
		/// Иначе - после.
		/// </summary>
		private bool dropBefore;

		/// <summary>
		/// Словарь таблиц атрибутов, сгруппированных по закладкам.
		/// Ключи - имена закладок.
		/// </summary>
		private Dictionary<string, IAttributeTable> tables;

		/// <summary>
		/// Словарь представлений атрибутов, сгруппированных по закладкам. Ключи - имена закладок.
		/// </summary>
		private Dictionary<string, AttributeGridPresenter> presenters;

		/// <summary>
		/// Контейнер компонентов контрола.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Набор закладок с таблицами атрибутов.
		/// </summary>
		private TabControl tabControl;

		/// <summary>
		/// Контекстное меню закладки.
		/// </summary>
		private ContextMenuStrip contextMenu;

		/// <summary>
		/// Пункт меню "Закрыть закладку".
		/// </summary>
		private ToolStripMenuItem closeTabMenuItem;

		/// <summary>
		/// Разделитель пунктов меню.
		/// </summary>
		private ToolStripSeparator menuSeparator;

		/// <summary>
		/// Пункт меню переноса таблицы в новое окно.
		/// </summary>
		private ToolStripMenuItem undockMenuItem;

		/// <summary>
		/// Пункт меню переноса таблицы в прикрепляемое окно.
		/// </summary>
		private ToolStripMenuItem moveToDockableMenuItem;

		/// <summary>
		/// Возникает при получении контролом фокуса ввода.
		/// </summary>
		internal event EventHandler FocusGained;

		/// <summary>
		/// Возникает перед удалением таблицы атрибутов из набора закладок.
		/// </summary>
		internal event EventHandler<LayerEventArgs> GridRemoving;

		/// <summary>
		/// Возникает при запросе на перенос таблицы атрибутов в другое окно.
		/// </summary>
		internal event EventHandler<TabPageEventArgs> GridDetachRequested;

		/// <summary>
		/// Возникает, когда удалена последняя таблица атрибутов.
		/// </summary>
		internal event EventHandler<StateChangedEventArgs> GridClosed;

		/// <summary>
		/// Возникает при изменении значения свойства.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Заголовок, передаваемый создаваемым таблицам атрибутов.
	/// </summary>
	internal string GridName
{
get
{
return gridName;
}
set
{
gridName = value;
}
}

string
gridName;

		#endregion
		#region Конструкторы и методы
		
		#region Открытые

		/// <summary>
		/// Имя закладки, которая выбрана в данный момент. Если нет выбранных закладок, будет введён
		/// <see cref="String.Empty"/>.
		/// </summary>
		public string SelectedTabName
		{
			get
			{
				if (tabControl.SelectedIndex < 0) return string.Empty;

				return tabControl.SelectedTab.Text;
			}
		}
		
		/// <summary>
		/// Возвращает массив ключей словаря представлений атрибутов, в котором каждый из них представляет
		/// имя закладки. Имя каждой закладки уникально в группе закладок.
		/// </summary>
		internal string[] GetGridNames()
		{
			return presenters.Keys.ToArray();
		}

		/// <summary>
		/// Количество закладок.
		/// </summary>
		internal int GridCount
		{
			get { return presenters.Count; }
		}

		/// <summary>
		/// Таблицы атрибутов, отображаемые на закладках.
		/// </summary>
		internal ICollection<IAttributeTable> AttributeTables
		{
			get
			{
				return attributeTables;
			}
private set
{
attributeTables = value;
}
}

ICollection<IAttributeTable>
attributeTables;

		/// <summary>
		/// Проверяет, есть ли в наборе закладка с указанным именем.
		/// </summary>
		/// <param name="tabName">Имя закладки.</param>
		/// <exception cref="ArgumentNullException">Имя закладки не задано.</exception>
		internal bool ContainsGrid(string tabName)
		{
			if (tabName == null)
throw new ArgumentNullException(nameof(tabName));
			return presenters.ContainsKey(tabName);
		}

		/// <summary>
		/// Возвращает представление атрибутов закладки с указанным именем или null, если такой закладки нет.
		/// </summary>
		/// <param name="tabName">Имя закладки.</param>
		/// <exception cref="ArgumentNullException">Имя закладки не задано.</exception>
        internal AttributeGridPresenter GetGrid(string tabName)
        {
	        if (tabName == null)
		        throw new ArgumentNullException(nameof(tabName));

	        return presenters.TryGetValue(tabName, out AttributeGridPresenter presenter) ? presenter : null;
        }

		/// <summary>
		/// Добавляет новую закладку с таблицей атрибутов, построенной по переданному контексту,
		/// и делает её текущей.
		/// </summary>
		/// <param name="context">Используется для построения UI для отображения атрибутов из переданной таблицы.</param>
		/// <param name="tabName">Будет использоваться в качестве имени закладки, должно быть уникальным
		/// в группе закладок.</param>
		/// <param name="tabText">Будет отображаться в закладках.</param>
		/// <param name="readOnly">True - таблица атрибутов должна быть доступна только для чтения, false - таблица
		/// атрибутов должна быть доступна для чтения и записи.</param>
		/// <param name="sortOptions">Параметры сортировки записей или null.</param>
		/// <exception cref="ArgumentException">Закладка с таким именем уже есть в наборе.</exception>
		internal void AddGrid(EditorContext context, string tabName, string tabText, bool readOnly, IList<SortOption> sortOptions = null)
		{
			if (presenters.ContainsKey(tabName))
				throw new ArgumentException(
					Properties.Resources.TabbedAttrTableControl_AddAttributeGrid_SuchGridIsAlreadyInCollection, nameof(tabName));

			var grid = new AttributeGrid();
			SuspendLayout();
			grid.Caption = GridName;
			grid.AutoSize = true;
			grid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			grid.AutoValidate = AutoValidate.EnablePreventFocusChange;
			grid.Dock = DockStyle.Fill;
			grid.Location = new Point(0, 0);
			grid.Margin = new Padding(0);
			var presenter = new AttributeGridPresenter();
			grid.Presenter = presenter;
			presenter.IsReadOnly = readOnly;
			presenter.DataSource2 = context;
			presenter.ReplaceText = tabName;
			presenter.SearchText = tabText;
			if (sortOptions != null)
				presenter.SortingOptions = sortOptions.Select(option => option.ToSortingOption(presenter))
					.Where(option => null != option).ToList();
			DoubleBuffered = true;
			ResumeLayout(false);
			PerformLayout();
			tabControl.TabPages.Add(key: Name = tabName, text: Text = tabText);
			tabControl.SelectTab(tabName);
			OnPropertyChanged("SelectedTabName");
			tabControl.TabPages[tabName].Controls.Add(grid);
			presenters.Add(tabName, presenter);
			tables.Add(tabName, context.Table);
		}
		
		/// <summary>
		/// Удаляет закладку с таблицей атрибутов.
		/// </summary>
		/// <param name="tabName">Имя удаляемой закладки.</param>
		/// <param name="keepGrid">Хранится ли таблица атрибутов вне группы закладок. Если параметр true,
		/// то закладка и представление не освобождаются, так как переносятся в другой компонент UI.</param>
		/// <param name="closeWindow">Передаётся в событие <see cref="GridClosed"/>, если удалена последняя
		/// закладка.</param>
		/// <exception cref="ArgumentException">Закладки с таким именем нет в наборе.</exception>
		internal void RemoveGrid(string tabName, bool keepGrid, bool closeWindow)
		{
			if ((!presenters.ContainsKey(tabName)))
				throw new ArgumentException(Properties.Resources.TabbedAttrTableControl_NoSuchGridInCollection, nameof(tabName));

			OnGridRemoving(new LayerEventArgs(tabName, presenters[tabName], tables[tabName]));
			if (!keepGrid)
			{
				var page = tabControl.TabPages[tabName];
				page.Dispose();
				presenters[tabName].Dispose();
			}
			tabControl.TabPages.RemoveByKey(tabName);
			presenters.Remove(tabName);
			tables.Remove(tabName);
			if (presenters.Count == 0)
				OnGridClosed(new StateChangedEventArgs(closeWindow));
		}

		/// <summary>
		/// Удаляет закладку, на которой отображается указанная таблица атрибутов.
		/// </summary>
		/// <param name="table">Таблица атрибутов.</param>
		/// <param name="keepGrid">Хранится ли таблица атрибутов вне группы закладок.</param>
		/// <param name="closeWindow">Передаётся в событие <see cref="GridClosed"/>.</param>
		internal void RemoveGridByTable(IAttributeTable table, bool keepGrid, bool closeWindow)
		{
			var name = FindGridName(table);
			if (!string.IsNullOrEmpty(name))
				RemoveGrid(name, keepGrid, closeWindow);
		}
		
		/// <summary>
		/// Удаляет все закладки с таблицами атрибутов.
		/// </summary>
		internal void RefreshAllGrids(bool keepGrid, bool closeWindow)
		{
			foreach (var name in GetGridNames())
				RemoveGrid(name, keepGrid, closeWindow);
		}
		
		/// <summary>
		/// Selects the tab for the grid with the specified name.
		/// </summary>
		/// <param name="tabName">The tab name for which the grid resides upon.</param>
		/// <exception cref="ArgumentException">No such attribute grid.</exception>
		internal void SelectGrid(string tabName)
		{
			if ((!presenters.ContainsKey(tabName)))
				throw new ArgumentException(Properties.Resources.TabbedAttrTableControl_NoSuchGridInCollection, nameof(tabName));

			tabControl.SelectTab(tabName);
		}
						
		/// <summary>
		/// Adds an existing tab to the control.
		/// </summary>
		/// <param name="page">The tab to add.</param>
		/// <param name="presenter">The presenter of the AttributeGrid in the tab.</param>
		/// <param name="table">The table that contains attributes displayed in the tab.</param>
		/// <param name="index">The index to use for the tab; a negative value appends the tab.</param>
		internal void InsertGrid(TabPage page, AttributeGridPresenter presenter, IAttributeTable table, int index)
		{
			if (index < 0)
			{
				tabControl.TabPages.Add(page);
				OnPropertyChanged("SelectedTabName");
			}
			else
			{
				tabControl.TabPages.Insert(index, page);
			}

			presenters.Add(page.Name, presenter);
			tables.Add(page.Name, table);
		}
		
		/// <summary>
		/// Returns the name of the tab that displays the specified table, or an empty string.
		/// </summary>
		/// <param name="table">The table to look for.</param>
		internal string FindGridName(IAttributeTable table)
		{
			foreach (var pair in tables)
			{
				if (pair.Value == table)
					return pair.Key;
			}
			return string.Empty;
		}
		
        #endregion

		#region Защищённые
        
		/// <summary>
		/// Обрабатывает сообщения Windows в элементе управления.
		/// </summary>
		/// <param name="m">Сообщение Windows, отсылаемое элементу управления.</param>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WmSetFocus:
					OnFocusGained(EventArgs.Empty);
					break;
			}
			base.WndProc(ref m);
		}

		#endregion
		
        #region Закрытые

        #region Обработчики событий
        
        /// <summary>
        /// Handles the MouseClick event of the SelectedTab control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance
        /// containing the event data.</param>
		private void OnTabMouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Middle)
			{
				int index = GetTabIndexAt(e.Location, false);
				if (index >= 0)
					RemoveGrid(tabControl.TabPages[index].Name, false, true);
			}

			if (e.Button == MouseButtons.Right && GetTabIndexAt(e.Location, false) >= 0)
				contextMenu.Show(tabControl, e.Location, ToolStripDropDownDirection.Default);
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("SelectedTabName");
		}
		
		/// <summary>
		/// Handles the MouseDown event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance
		/// containing the event data.</param>
		private void OnTabMouseDown(object sender, MouseEventArgs e)
		{
			int index = GetTabIndexAt(e.Location, false);
			if (e.Button == MouseButtons.Left && index >= 0)
				mouseDownTabIndex = index;
		}

		/// <summary>
		/// Handles the MouseUp event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance
		/// containing the event data.</param>
		private void OnTabMouseUp(object sender, MouseEventArgs e)
		{
			mouseDownTabIndex = -1;
		}

		/// <summary>
		/// Обработчик для MouseMove: начинает перетаскивание нажатой закладки.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance
		/// containing the event data.</param>
		private void OnTabMouseMove(object sender, MouseEventArgs e)
		{
			if (!tabControl.Capture || mouseDownTabIndex < 0)
				return;

			dropTargetIndex = -1;
			dropBefore = false;
			DoDragDrop(tabControl.TabPages[mouseDownTabIndex], DragDropEffects.Move);
			mouseDownTabIndex = -1;
		}

		/// <summary>
		/// Handles the DragDrop event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.DragEventArgs"/> instance
		/// containing the event data.</param>
		private void OnTabDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TabPage)))
			{
				MoveTab((TabPage)e.Data.GetData(typeof(TabPage)),
					new Point(e.X, e.Y), false);                
			}
		}

		/// <summary>
		/// Handles the DragDrop event of this control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.DragEventArgs"/> instance
		/// containing the event data.</param>
		private void OnControlDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TabPage)))
			{
				MoveTab((TabPage)e.Data.GetData(typeof(TabPage)),
					new Point(e.X, e.Y), false);                
			} 
		}

		/// <summary>
		/// Handles the DragOver event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.DragEventArgs"/> instance
		/// containing the event data.</param>
		private void OnTabDragOver(object sender, DragEventArgs e)
		{
			var effect = e.Effect;
			if ((effect == DragDropEffects.Move) && (e.KeyState == 1))
			{
				MoveTab((TabPage) e.Data.GetData(typeof (TabPage)),
				     new Point(e.X, e.Y), true);
			}
		}

		/// <summary>
		/// Handles the DragEnter event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.DragEventArgs"/> instance
		/// containing the event data.</param>
		private void OnTabDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TabPage)))
			{
				e.Effect = DragDropEffects.Move;
			}
		}
		
		/// <summary>
		/// Handles the DragLeave event of the SelectedTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void OnTabDragLeave(object sender, EventArgs e)
		{
			dropTargetIndex = -1;
			tabControl.Refresh();
		}

		/// <summary>
		/// Moves the specified tab or draws the marker of the place where it will be inserted.
		/// </summary>
		/// <param name="page">The tab to move.</param>
		/// <param name="screenPoint">The point in screen coordinates where the end of the drag occured.</param>
		/// <param name="previewOnly">True - only the insertion marker is drawn, the tab is not moved.</param>
		private void MoveTab(TabPage page, Point screenPoint, bool previewOnly)
		{
			var source = page.Parent.Parent as TabbedAttrTableControl;
			if (source == null)
				throw new ApplicationException(StringLookup.Decrypt("", 57629));

			int sourceIndex = source.tabControl.TabPages.IndexOf(page);
			int targetIndex = GetTabIndexAt(screenPoint, true);
			if (targetIndex >= 0 && tabControl.TabPages[targetIndex] == page)
				return;

			bool insertBefore = false;
			Rectangle tabRect;
			if (targetIndex == -1)
			{
				targetIndex = tabControl.TabCount - 1;
				tabRect = tabControl.GetTabRect(targetIndex);
			}
			else
			{
				tabRect = tabControl.GetTabRect(targetIndex);
				bool sameControl = source.tabControl == tabControl;
				if (sameControl && sourceIndex - targetIndex == 1)
					insertBefore = true;
				else if (!(sameControl && targetIndex - sourceIndex == 1))
					insertBefore = tabRect.Width / 2 > tabControl.PointToClient(screenPoint).X - tabRect.X;
			}

			if (previewOnly)
			{
				if (dropTargetIndex == targetIndex && dropBefore == insertBefore)
					return;

				dropTargetIndex = targetIndex;
				dropBefore = insertBefore;
				tabControl.SelectTab(targetIndex);
				if (insertBefore)
				{
					if (targetIndex == tabControl.SelectedIndex)
						tabRect.X -= 4;
					else if (targetIndex - 1 != tabControl.SelectedIndex && targetIndex != 0)
						tabRect.X -= 2;
				}
				else if (targetIndex == tabControl.SelectedIndex)
					tabRect.X += tabRect.Width;
				else if (targetIndex + 1 == tabControl.SelectedIndex || targetIndex == tabControl.TabCount - 1)
					tabRect.X += tabRect.Width - 4;
				else
					tabRect.X += tabRect.Width - 2;

				tabRect.Width = 4;
				using (Graphics graphics = tabControl.CreateGraphics())
				{
					tabControl.Refresh();
					graphics.FillRectangle(Brushes.Red, tabRect);
				}
				return;
			}

			if (source.tabControl == tabControl)
			{
				int newIndex = targetIndex < tabControl.TabPages.IndexOf(page)
					? (insertBefore ? targetIndex : targetIndex + 1)
					: (insertBefore ? targetIndex - 1 : targetIndex);
				tabControl.TabPages.Remove(page);
				tabControl.TabPages.Insert(newIndex, page);
			}
			else
			{
				string name = page.Name;
				InsertGrid(page, source.presenters[name], source.tables[name],
					insertBefore ? targetIndex : targetIndex + 1);
				source.RemoveGrid(name, true, true);
			}

			tabControl.SelectTab(page);
		}
		
		/// <summary>
		/// Handles the "Close tab" menu item's click event.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">Event args.</param>
		private void OnCloseTabClick(object sender, EventArgs e)
		{
			var index = GetTabIndexAt(contextMenu.Bounds.Location, true);
			if (index >= 0)
				RemoveGrid(tabControl.TabPages[index].Name, false, true);
		}
        
		/// <summary>
		/// Moves read/write grid to a new window.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">Event args.</param>
		private void OnUndockClick(object sender, EventArgs e)
		{
			var index = GetTabIndexAt(contextMenu.Bounds.Location, true);
			if (index < 0) return;
			var page = tabControl.TabPages[index];
			OnGridDetachRequested(new TabPageEventArgs(page, presenters[page.Name], tables[page.Name], false));
			RemoveGrid(page.Name, true, true);
		}
        
		/// <summary>
		/// Moves grid to the "Dockable tables of attributes" window.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">Event args.</param>
		private void OnMoveToDockableClick(object sender, EventArgs e)
		{
			var index = GetTabIndexAt(contextMenu.Bounds.Location, true);
			if (index < 0) return;
			var page = tabControl.TabPages[index];
			OnGridDetachRequested(new TabPageEventArgs(page, presenters[page.Name], tables[page.Name], true));
			RemoveGrid(page.Name, true, true);
		}

        /// <summary>
        /// Returns the index to the tab that is at the location specified, or -1 if none exists.
        /// </summary>
        /// <param name="location">Location for which the tab index to retrieve.</param>
        /// <param name="isScreenPoint">True if the point is in screen coordinates, false if it is in
        /// client coordinates of the tab control.</param>
        /// <returns>The index of the tab at the specified location.</returns>
        private int GetTabIndexAt(Point location, bool isScreenPoint)
        {
            Point point = isScreenPoint ? tabControl.PointToClient(location) : location;
            for (int index = 0; index < tabControl.TabCount; index++)
            {
                if (tabControl.GetTabRect(index).Contains(point))
                    return index;
            }
            return -1;
        }
		
        /// <summary>
        /// Вызывает событие <see cref="PropertyChanged"/>.
        /// </summary>
        /// <param name="propertyName">Имя изменившегося свойства.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		
		/// <summary>
		/// Вызывает событие GridDetachRequested.
		/// </summary>
		/// <param name="e">Аргументы события.</param>
		protected virtual void OnGridDetachRequested(TabPageEventArgs e)
		{
			var handler = GridDetachRequested;
			if (handler != null)
				handler(this, e);
		}
        
		/// <summary>
		/// Вызывает событие GridClosed.
		/// </summary>
		/// <param name="e">Аргументы события.</param>
		protected virtual void OnGridClosed(StateChangedEventArgs e)
		{
			var handler = GridClosed;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Вызывает событие FocusGained.
		/// </summary>
		/// <param name="e">Аргументы события.</param>
		protected virtual void OnFocusGained(EventArgs e)
		{
			var handler = FocusGained;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Вызывает событие GridRemoving.
		/// </summary>
		/// <param name="e">Аргументы события.</param>
		protected virtual void OnGridRemoving(LayerEventArgs e)
		{
			var handler = GridRemoving;
			if (handler != null)
				handler(this, e);
		}

		#endregion

		/// <summary>
		/// Disposes of the components of the control.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
        
		/// <summary>
		/// Creates the tab control and the context menu and sets up all event handlers.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			tabControl = new TabControl();
			contextMenu = new ContextMenuStrip(components);
			closeTabMenuItem = new ToolStripMenuItem();
			menuSeparator = new ToolStripSeparator();
			undockMenuItem = new ToolStripMenuItem();
			moveToDockableMenuItem = new ToolStripMenuItem();
			contextMenu.SuspendLayout();
			SuspendLayout();
			tabControl.AllowDrop = true;
			tabControl.Dock = DockStyle.Fill;
			tabControl.Location = new Point(0, 0);
			tabControl.Margin = new Padding(0);
			tabControl.Name = "SelectedTab";
			tabControl.SelectedIndex = 0;
			tabControl.ShowToolTips = true;
			tabControl.Size = new Size(0, 0);
			tabControl.TabIndex = 1;
			tabControl.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
			tabControl.DragDrop += new DragEventHandler(OnTabDragDrop);
			tabControl.DragEnter += new DragEventHandler(OnTabDragEnter);
			tabControl.DragOver += new DragEventHandler(OnTabDragOver);
			tabControl.DragLeave += new EventHandler(OnTabDragLeave);
			tabControl.MouseClick += new MouseEventHandler(OnTabMouseClick);
			tabControl.MouseDown += new MouseEventHandler(OnTabMouseDown);
			tabControl.MouseMove += new MouseEventHandler(OnTabMouseMove);
			tabControl.MouseUp += new MouseEventHandler(OnTabMouseUp);
			contextMenu.Items.AddRange(new ToolStripItem[] { closeTabMenuItem, menuSeparator, undockMenuItem, moveToDockableMenuItem });
			contextMenu.Name = "ControlrightMenuStrip";
			contextMenu.Size = new Size(238, 76);
			closeTabMenuItem.Name = "CloseCurrentTab";
			closeTabMenuItem.Size = new Size(237, 22);
			closeTabMenuItem.Text = Properties.Resources.CloseCurrentTab_MenuItem;
			closeTabMenuItem.Click += new EventHandler(OnCloseTabClick);
			menuSeparator.Name = "toolStripSeparator1";
			menuSeparator.Size = new Size(234, 6);
			undockMenuItem.Name = "UndockToNewWindowForm";
			undockMenuItem.Size = new Size(237, 22);
			undockMenuItem.Text = Properties.Resources.UndockToNewWindowForm_MenuItem;
			undockMenuItem.Click += new EventHandler(OnUndockClick);
			moveToDockableMenuItem.Name = "MoveToDockableWindow";
			moveToDockableMenuItem.Size = new Size(237, 22);
			moveToDockableMenuItem.Text = Properties.Resources.MoveToDockableWindow_MenuItem;
			moveToDockableMenuItem.Click += new EventHandler(OnMoveToDockableClick);
			AllowDrop = true;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Controls.Add(tabControl);
			Name = "Sisedcontrol";
			Size = new Size(0, 0);
			DragDrop += new DragEventHandler(OnControlDragDrop);
			DragEnter += new DragEventHandler(OnTabDragEnter);
			DragOver += new DragEventHandler(OnTabDragOver);
			DragLeave += new EventHandler(OnTabDragLeave);
			contextMenu.ResumeLayout(false);
			ResumeLayout(false);
		}
        
        #endregion

        #endregion
    }
}
