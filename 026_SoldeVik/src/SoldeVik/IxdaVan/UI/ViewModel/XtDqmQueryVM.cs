/*
 * Backs one definition query in a list of queries: its name, its filter expression and the set of
 * tags assigned to it, with commands for activation, renaming, pan and zoom, file load and save,
 * expression editing and statistics info. Edits to name, expression, activation and tags, and the
 * tags' own change events, all funnel into ChangesChanged. The Changes property compares current
 * values against the snapshot taken by Save. Tags enter SelectedTags by drag-and-drop or
 * auto-complete, both vetted by BeforeAdd. A tag held by a sibling query is not added directly; it
 * opens a confirmation popup, and MoveTag then moves it. The collection-changed handler attaches
 * added tags to this query in the tags manager and detaches removed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Text;
using IxdaVan;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using GongSolutions.Wpf.DragDrop;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// The queries scope gives access to sibling queries, used for duplicate-name checks, tag
    /// ownership and the shared feature layer.
    /// </summary>
    public sealed class XtDqmQueryVM : XtBaseVM, IDisposable, IDropTarget, IAutoCompleteBoxItemHandler, IXtDqmChanges
    {
        /// <summary>
        /// Carries the new IsActive value; SilentDeactivate changes activation without raising it.
        /// </summary>
        public event EventHandler<bool> IsActiveChanged;
        /// <summary>
        /// Only raised here; removing the query is left to the subscriber.
        /// </summary>
        public event EventHandler DeleteRequested;
        public event EventHandler ChangesChanged;

        private readonly XtDqmTagsManager _tagsManager;
        private readonly IXtDqmIOProvider _ioProvider;

        public ObservableCollection<XtDqmTag> SelectedTags { get; } = new ObservableCollection<XtDqmTag>();
        /// <summary>
        /// Tag names captured by Save; stays empty until the first Save.
        /// </summary>
        private IEnumerable<string> _savedTags = Enumerable.Empty<string>();

        /// <summary>
        /// QueriesScope.FeatureLayer is read here to build QueryInfo, so the scope must be
        /// non-null. SelectedTags is watched through the WPF weak event manager.
        /// </summary>
        public XtDqmQueryVM(XtDqmTagsManager tagsManager, IXtDqmQueriesScope queriesScope, IXtDqmIOProvider fileOperations)
            : base()
        {
            _tagsManager = tagsManager;
            QueriesScope = queriesScope;
            _ioProvider = fileOperations;
            QueryInfo = new XtDqmQueryInfo(QueriesScope.FeatureLayer);

            DeleteCommand = new RelayCommand(_ => Delete());
            CancelDeleteCommand = new RelayCommand(_ => CancelDelete());
            // If the query is already active the setter returns early, but the statistic is still
            // incremented.
            ActivateCommand = new RelayCommand(_ =>
                    {
                        IsActive = true;
                        StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ActivateQuery, 1);
                    });
            RenameCommand = new RelayCommand(_ => Rename());
            PanCommand = new RelayCommand(_ => Pan());
            ZoomCommand = new RelayCommand(_ => Zoom());
            LoadCommand = new RelayCommand(_ => LoadFromFile());
            SaveCommand = new RelayCommand(_ => SaveToFile());
            // The can-execute check re-reads the scope's editable flag on each evaluation, so the
            // command follows the scope's current state.
            EditExpressionCommand = new RelayCommand(_ => EditExpression(), _ => IsExpressionEditable);
            InfoCommand = new RelayCommand(async _ => await Info());
            CancelInfoCommand = new RelayCommand(_ => CancelInfo());
            // A non-string parameter becomes null, which MoveTag ignores.
            MoveTagCommand = new RelayCommand(tagName => MoveTag(tagName as string));
            CancelMoveTagCommand = new RelayCommand(_ => CancelMoveTag());
            UnassignLastTagCommand = new RelayCommand(_ => UnassignLastTag());
            CancelUnassignLastTagCommand = new RelayCommand(_ => CancelUnassignLastTag());
            UnassignTagCommand = new RelayCommand(tag => UnassignTag(tag as XtDqmTag));

            QueryInfo.Closed += OnQueryInfoClosed;
            CollectionChangedEventManager.AddHandler(SelectedTags, OnSelectedTagsCollectionChanged);
        }

        /// <summary>
        /// Builds the view model from a stored query. The name is written to _name directly, so it
        /// skips the empty and duplicate checks and falls back to the expression text when the
        /// stored name is empty. Each tag added here runs the collection-changed handler, which
        /// attaches it to this query. The final Save makes the loaded state the baseline, so
        /// Changes is empty right after construction.
        /// </summary>
        public XtDqmQueryVM(XtDqmTagsManager tagsManager, IXtDqmQueriesScope queriesScope, IXtDqmIOProvider fileOperations, XtDefinitionQueryManagerTool.Query query)
            : this(tagsManager, queriesScope, fileOperations)
        {
            Expression = query.Expression;

            _name = !string.IsNullOrEmpty(query.Name)
                ? query.Name
                : Expression;

            // A stored query with null Tags is treated as having none.
            IEnumerable<string> tags = query.Tags ?? Enumerable.Empty<string>();
            foreach (XtDqmTag tag in tags.Select(t => _tagsManager.GetTag(t)))
            {
                SelectedTags.Add(tag);
            }

            Save();
        }

        /// <summary>
        /// Statistics counters are keyed by the name of the tool singleton.
        /// </summary>
        private string StatisticsName => XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name;

        /// <summary>
        /// Exposes the manager's full tag collection shared across all queries, not just this
        /// query's tags.
        /// </summary>
        public ObservableCollection<XtDqmTag> Tags => _tagsManager.Tags;

        public IXtDqmQueriesScope QueriesScope { get; }

        private string _savedName;

        private string _name;
        /// <summary>
        /// There is no equality check, so reassigning the current name still re-validates and
        /// re-raises every notification. A rejected value (empty, or used by another query) records
        /// an error in Messages and leaves _name unchanged. Example: with a sibling named "B",
        /// setting "B" on query "A" sets the duplicate error and the name stays "A".
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (!ValidateNameEmpty(value))
                    return;
                if (!ValidateNameDuplicate(value))
                    return;
                OnPropertyChanging(nameof(Name));
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                    Messages.ClearErrors(nameof(Name));
                    // Lets the scope react to a rename of this query.
                    QueriesScope.OnActiveQueryNameChanged();
                    OnChangesChanged();
                }
            }
        }

        private bool _isNameEditing;
        /// <summary>
        /// Entering edit mode remembers the current name. Leaving it while a Name error is pending
        /// reassigns that remembered name. The reassignment passes validation, clears the error and
        /// refreshes bindings, so the rejected text shown in the editor is replaced.
        /// </summary>
        public bool IsNameEditing
        {
            get
            {
                return _isNameEditing;
            }
            set
            {
                if (value == _isNameEditing)
                    return;
                OnPropertyChanging(nameof(IsNameEditing));
                {
                    _isNameEditing = value;
                    OnPropertyChanged(nameof(IsNameEditing));
                }
                if (IsNameEditing)
                {
                    _previousValidName = Name;
                    return;
                }
                if (Messages.HasErrors(nameof(Name)))
                {
                    Name = _previousValidName;
                    return;
                }
                Messages.ClearErrors(nameof(Name));
            }
        }

        private string _previousValidName;
        private string _savedExpression;

        private string _expression;
        public string Expression
        {
            get
            {
                // Null is exposed as empty, so Changes comparisons and file saving never see null.
                return _expression ?? string.Empty;
            }
            set
            {
                if (value == _expression)
                    return;
                OnPropertyChanging(nameof(Expression));
                {
                    _expression = value;
                    OnPropertyChanged(nameof(Expression));
                    OnChangesChanged();
                }
            }
        }

        private bool _isExpressionEditing;
        public bool IsExpressionEditing
        {
            get
            {
                return _isExpressionEditing;
            }
            set
            {
                if (value == _isExpressionEditing)
                    return;
                OnPropertyChanging(nameof(IsExpressionEditing));
                {
                    _isExpressionEditing = value;
                    OnPropertyChanged(nameof(IsExpressionEditing));
                }
            }
        }


        private bool _isActive;
        /// <summary>
        /// Unlike SilentDeactivate, this setter raises IsActiveChanged and ChangesChanged as well
        /// as the property notifications.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (value == _isActive)
                    return;
                OnPropertyChanging(nameof(IsActive));
                {
                    _isActive = value;
                    OnPropertyChanged(nameof(IsActive));
                    OnIsActiveChanged();
                    OnChangesChanged();
                }
            }
        }

        private string _tagName;
        public string TagName
        {
            get
            {
                return _tagName;
            }
            set
            {
                if (value == _tagName)
                    return;
                OnPropertyChanging(nameof(TagName));
                {
                    _tagName = value;
                    OnPropertyChanged(nameof(TagName));
                }
            }
        }

        private bool _isDeleteConfirmationPopupOpen;
        public bool IsDeleteConfirmationPopupOpen
        {
            get
            {
                return _isDeleteConfirmationPopupOpen;
            }
            set
            {
                if (value == _isDeleteConfirmationPopupOpen)
                    return;
                OnPropertyChanging(nameof(IsDeleteConfirmationPopupOpen));
                {
                    _isDeleteConfirmationPopupOpen = value;
                    OnPropertyChanged(nameof(IsDeleteConfirmationPopupOpen));
                }
            }
        }

        private bool _isTagMoveConfirmationPopupOpen;
        public bool IsTagMoveConfirmationPopupOpen
        {
            get
            {
                return _isTagMoveConfirmationPopupOpen;
            }
            set
            {
                if (value == _isTagMoveConfirmationPopupOpen)
                    return;
                OnPropertyChanging(nameof(IsTagMoveConfirmationPopupOpen));
                {
                    _isTagMoveConfirmationPopupOpen = value;
                    OnPropertyChanged(nameof(IsTagMoveConfirmationPopupOpen));
                }
                // Closing the move popup by any route forgets the pending tag name.
                if (!_isTagMoveConfirmationPopupOpen)
                {
                    TagName = string.Empty;
                }
            }
        }

        private bool _isLastTagUnassignConfirmationPopupOpen;
        public bool IsLastTagUnassignConfirmationPopupOpen
        {
            get
            {
                return _isLastTagUnassignConfirmationPopupOpen;
            }
            set
            {
                if (value == _isLastTagUnassignConfirmationPopupOpen)
                    return;
                OnPropertyChanging(nameof(IsLastTagUnassignConfirmationPopupOpen));
                {
                    _isLastTagUnassignConfirmationPopupOpen = value;
                    OnPropertyChanged(nameof(IsLastTagUnassignConfirmationPopupOpen));
                }
            }
        }

        private bool _isQueryInfoPopupOpen;
        public XtDqmQueryInfo QueryInfo { get; }

        public bool IsQueryInfoPopupOpen
        {
            get
            {
                return _isQueryInfoPopupOpen;
            }
            set
            {
                if (value == _isQueryInfoPopupOpen)
                    return;
                OnPropertyChanging(nameof(IsQueryInfoPopupOpen));
                {
                    _isQueryInfoPopupOpen = value;
                    OnPropertyChanged(nameof(IsQueryInfoPopupOpen));
                }
                // Closing the info popup by any route, including QueryInfo.Closed or a binding,
                // cancels a running calculation.
                if (!_isQueryInfoPopupOpen)
                {
                    QueryInfo.Cancel();
                }
            }
        }

        public ICommand DeleteCommand { get; }
        public ICommand CancelDeleteCommand { get; }
        public ICommand ActivateCommand { get; }
        public ICommand EditExpressionCommand { get; }
        public ICommand RenameCommand { get; }
        public ICommand PanCommand { get; }
        public ICommand ZoomCommand { get; }
        public ICommand LoadCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand InfoCommand { get; }
        public ICommand CancelInfoCommand { get; }
        public ICommand MoveTagCommand { get; }
        public ICommand CancelMoveTagCommand { get; }
        public ICommand UnassignLastTagCommand { get; }
        public ICommand CancelUnassignLastTagCommand { get; }
        public ICommand UnassignTagCommand { get; }

        private string _moveTagConfirmation;
        public string MoveTagConfirmation
        {
            get
            {
                return _moveTagConfirmation;
            }
            set
            {
                if (_moveTagConfirmation == value)
                    return;
                OnPropertyChanging(nameof(MoveTagConfirmation));
                {
                    _moveTagConfirmation = value;
                    OnPropertyChanged(nameof(MoveTagConfirmation));
                }
            }
        }

        #region change tracking

        /// <summary>
        /// Recomputed on each enumeration. Tags are compared as sets, so order and repeats are
        /// ignored. Example: saved {a, b} and current [b, a] yield no TagsChange, while current [a]
        /// yields one.
        /// </summary>
        public IEnumerable<IXtDqmChange> Changes
        {
            get
            {
                if (Name != _savedName)
                    yield return new NameChange(_savedName, Name);
                if (Expression != _savedExpression)
                    yield return new ExpressionChange(_savedExpression, Expression);
                List<string> tags = SelectedTags.Select(t => t.Name).ToList();
                if (!new HashSet<string>(tags).SetEquals(_savedTags))
                    yield return new TagsChange(_savedTags, tags);
            }
        }

        /// <summary>
        /// Takes the baseline that Changes compares against, and also resets the change tracking of
        /// each tag still selected. Tags removed since the last Save are not saved here.
        /// </summary>
        public void Save()
        {
            _savedName = Name;
            _savedExpression = Expression;
            // ToList takes a copy, so later edits to SelectedTags do not alter the snapshot.
            _savedTags = SelectedTags.Select(t => t.Name).ToList();
            foreach (XtDqmTag tag in SelectedTags)
            {
                tag.Save();
            }
        }

        /// <summary>
        /// Immutable record of a rename from the saved name to the current one.
        /// </summary>
        public sealed class NameChange : IXtDqmChange
        {
            private readonly string _oldName;
            private readonly string _newName;

            public NameChange(string oldName, string newName)
            {
                _oldName = oldName;
                _newName = newName;
            }

            public string OldName => _oldName;
            public string NewName => _newName;

            public override string ToString()
            {
                return $"Name {OldName} -> {NewName}";
            }
        }

        public sealed class ExpressionChange : IXtDqmChange
        {
            private readonly string _oldExpression;
            private readonly string _newExpression;

            public ExpressionChange(string oldExpression, string newExpression)
            {
                _oldExpression = oldExpression;
                _newExpression = newExpression;
            }

            public string OldExpression => _oldExpression;
            public string NewExpression => _newExpression;

            public override string ToString()
            {
                return $"Expression {OldExpression} -> {NewExpression}";
            }
        }

        /// <summary>
        /// Holds the sequences as passed; Changes passes the saved snapshot and a freshly built
        /// list.
        /// </summary>
        public sealed class TagsChange : IXtDqmChange
        {
            private readonly IEnumerable<string> _oldTags;
            private readonly IEnumerable<string> _newTags;

            public TagsChange(IEnumerable<string> oldTags, IEnumerable<string> newTags)
            {
                _oldTags = oldTags;
                _newTags = newTags;
            }

            public IEnumerable<string> OldTags => _oldTags;
            public IEnumerable<string> NewTags => _newTags;

            public override string ToString()
            {
                // Null sequences print as empty.
                string oldTags = string.Join(", ", OldTags ?? Enumerable.Empty<string>());
                string newTags = string.Join(", ", NewTags ?? Enumerable.Empty<string>());
                return $"Tags {oldTags} -> {newTags}";
            }
        }

        #endregion

        private bool ValidateNameEmpty(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                Messages.SetErrors(nameof(Name), Properties.Resources.XtDefinitionQueryManager_Query_Error_EmptyName);
                return false;
            }
            return true;
        }

        private bool ValidateNameDuplicate(string name)
        {
            // Passing this excludes the query itself, so keeping its own name is not a duplicate.
            XtDqmQueryVM existingQuery = QueriesScope.GetQueryByName(name, this);
            if (existingQuery != null)
            {
                Messages.SetErrors(nameof(Name), string.Format(Properties.Resources.XtDefinitionQueryManager_Query_Error_DuplicatedName, name));
                return false;
            }
            return true;
        }

        private void OnChangesChanged()
        {
            ChangesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnQueryInfoClosed(object sender, EventArgs e)
        {
            IsQueryInfoPopupOpen = false;
        }

        private void OnIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, IsActive);
        }

        public bool IsExpressionEditable => QueriesScope.IsQueryExpressionEditable;

        /// <summary>
        /// Lets a caller turn this query off without IsActiveChanged or ChangesChanged firing. The
        /// property notifications still fire even if it was already inactive.
        /// </summary>
        public void SilentDeactivate()
        {
            OnPropertyChanging(nameof(IsActive));
            {
                _isActive = false;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        private void CancelDelete()
        {
            IsDeleteConfirmationPopupOpen = false;
        }

        private void Delete()
        {
            DeleteRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Completes the move confirmed in the popup. The name is trimmed and matched exactly
        /// against all tags. Removing the tag from its owning query runs that query's handler,
        /// which detaches it; adding it here attaches it to this query. If the tag is unknown or no
        /// query owns it, nothing changes and the popup stays open.
        /// </summary>
        private void MoveTag(string tagName)
        {
            if (string.IsNullOrWhiteSpace(tagName))
                return;
            XtDqmTag tag = _tagsManager.Tags.FirstOrDefault(a => a.Name == tagName.Trim());
            if (tag == null)
                return;
            XtDqmQueryVM query = QueriesScope.GetQueryByTag(tag);
            if (query == null)
                return;
            query.SelectedTags.Remove(tag);
            SelectedTags.Add(tag);
            TagName = string.Empty;
            IsTagMoveConfirmationPopupOpen = false;
        }

        private void CancelMoveTag()
        {
            IsTagMoveConfirmationPopupOpen = false;
        }

        /// <summary>
        /// Expects at least one selected tag; with none, RemoveAt(-1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void UnassignLastTag()
        {
            SelectedTags.RemoveAt(SelectedTags.Count - 1);
            IsLastTagUnassignConfirmationPopupOpen = false;
        }

        private void CancelUnassignLastTag()
        {
            IsLastTagUnassignConfirmationPopupOpen = false;
        }

        private void UnassignTag(XtDqmTag tag)
        {
            if (tag == null)
                return;
            SelectedTags.Remove(tag);
        }

        private void Rename()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.RenameQuery, 1);
            IsNameEditing = true;
        }

        private void Pan()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.PanToQuery, 1);

            // Uses the current, possibly unsaved, expression.
            XtDefinitionQueryManagerTool.PanByDefinitionExpression(QueriesScope.FeatureLayer, Expression);
        }

        private void Zoom()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ZoomToQuery, 1);

            XtDefinitionQueryManagerTool.ZoomByDefinitionExpression(QueriesScope.FeatureLayer, Expression);
        }

        private void LoadFromFile()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.LoadQueryFile, 1);
            // The provider returns the chosen path; an empty or null path ends the load without
            // changes.
            string filePath = _ioProvider.LoadExpressionFile();
            if (string.IsNullOrEmpty(filePath))
                return;
            // Reads UTF-16 (Encoding.Unicode), the same encoding SaveToFile writes.
            string expression = File.ReadAllText(filePath, Encoding.Unicode);

            Expression = expression ?? string.Empty;
        }

        private void SaveToFile()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.SaveQueryFile, 1);
            // The provider receives the name and expression and returns a target path, or empty to
            // abort.
            string filePath = _ioProvider.SaveExpressionFile(Name, Expression);
            if (string.IsNullOrEmpty(filePath))
                return;
            File.WriteAllText(filePath, Expression, Encoding.Unicode);
        }

        private void EditExpression()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.EditQuery, 1);

            // The builder starts from the current expression. Its result replaces it, and
            // ChangesChanged fires only if the text differs.
            Expression = _ioProvider.BuildExpression(QueriesScope.FeatureLayer, Expression);
        }

        private async Task Info()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.QueryInfo, 1);
            // The popup opens before the calculation starts, so closing it mid-run reaches
            // QueryInfo.Cancel through the setter.
            IsQueryInfoPopupOpen = true;
            await QueryInfo.Calculate(Expression);
        }

        private void CancelInfo()
        {
            // If the popup was open, closing it calls Cancel a second time through the setter.
            QueryInfo.Cancel();
            IsQueryInfoPopupOpen = false;
        }

        /// <summary>
        /// On Add, each tag is registered with the manager, attached to this query and subscribed
        /// to. On Remove, each tag is detached and unsubscribed. Replace, Move and Reset do no
        /// attach or detach work and only raise ChangesChanged. A null item list returns before
        /// ChangesChanged is raised.
        /// </summary>
        private void OnSelectedTagsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    IList addedItems = e.NewItems;
                    if (addedItems == null)
                        return;
                    foreach (XtDqmTag tag in addedItems.OfType<XtDqmTag>())
                    {
                        _tagsManager.AddTag(tag);
                        _tagsManager.AttachTag(tag, this);
                        SubscribeToTagEvents(tag);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    IList removedItems = e.OldItems;
                    if (removedItems == null)
                        return;
                    foreach (XtDqmTag tag in removedItems.OfType<XtDqmTag>())
                    {
                        _tagsManager.DetachTag(tag, this);
                        UnsubscribeFromTagEvents(tag);
                    }
                    break;
            }
            OnChangesChanged();
        }

        private void SubscribeToTagEvents(XtDqmTag tag)
        {
            tag.ChangesChanged += Tag_ChangesChanged;
        }

        private void UnsubscribeFromTagEvents(XtDqmTag tag)
        {
            tag.ChangesChanged -= Tag_ChangesChanged;
        }

        /// <summary>
        /// Passes a tag's own change notifications up as changes of this query.
        /// </summary>
        private void Tag_ChangesChanged(object sender, EventArgs e)
        {
            OnChangesChanged();
        }

        #region disposal

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _isDisposed;

        /// <summary>
        /// A second call does nothing. Handlers on SelectedTags, QueryInfo and each selected tag
        /// are removed, but the tags stay attached to this query in the manager.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            if (disposing)
            {
                CollectionChangedEventManager.RemoveHandler(SelectedTags, OnSelectedTagsCollectionChanged);
                if (QueryInfo != null)
                {
                    QueryInfo.Closed -= OnQueryInfoClosed;
                }
                foreach (XtDqmTag tag in SelectedTags)
                {
                    UnsubscribeFromTagEvents(tag);
                }
            }
            _isDisposed = true;
        }

        #endregion

        #region drag & drop

        public void DragOver(IDropInfo dropInfo)
        {
            // Only tag data is accepted, shown as a copy.
            dropInfo.Effects = dropInfo.Data is XtDqmTag ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Drops pass through BeforeAdd, so they follow the same duplicate and ownership rules as
        /// auto-complete.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            if (!(dropInfo.Data is XtDqmTag tag))
            {
                dropInfo.Effects = DragDropEffects.None;
                return;
            }
            if (BeforeAdd(tag))
            {
                SelectedTags.Add(tag);
            }
        }

        #endregion

        #region auto-complete providers

        /// <summary>
        /// Returns true only for a tag that is not already selected and that no other query holds.
        /// A duplicate just clears the typed text. A tag owned elsewhere sets the confirmation text
        /// with the owner's name, keeps the tag name for MoveTagCommand, opens the popup and
        /// refuses the add.
        /// </summary>
        public bool BeforeAdd(object dataObject)
        {
            if (!(dataObject is XtDqmTag tag))
                return false;
            if (SelectedTags.Contains(tag))
            {
                TagName = string.Empty;
                return false;
            }
            XtDqmQueryVM query = QueriesScope.GetQueryByTag(tag);
            if (query != null)
            {
                MoveTagConfirmation = string.Format(Properties.Resources.XtDefinitionQueryManager_Query_MoveTagConfirmation, query.Name);
                TagName = tag.Name;
                IsTagMoveConfirmationPopupOpen = true;
                return false;
            }
            TagName = string.Empty;
            return true;
        }

        /// <summary>
        /// Null is allowed through. Any other object opens the unassign confirmation and refuses
        /// the delete. The confirmed action then removes the last selected tag, whichever object
        /// was passed.
        /// </summary>
        public bool BeforeDelete(object dataObject)
        {
            if (dataObject == null)
                return true;
            IsLastTagUnassignConfirmationPopupOpen = true;
            return false;
        }

        public object CreateDataObject(string searchText)
        {
            // The CreateTag statistic counts only non-blank names the manager does not yet know.
            // GetTag is still called for blank text.
            if (!string.IsNullOrWhiteSpace(searchText) && !_tagsManager.TagExists(searchText))
            {
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateTag, 1);
            }
            return _tagsManager.GetTag(searchText);
        }

        public string DeleteConfirmation => Properties.Resources.XtDefinitionQueryManager_Query_DeleteConfirmation;

        #endregion
    }
}
