/*
 * Backs an expression editor dialog. Filterable views of fields and functions feed insert
 * commands, and each insert command publishes a text snippet through InsertedText. A validate step
 * sends the expression text, an optional code block, the script type and the target field type to
 * an ExpressionBuilder. The outcome is recorded as an error, a warning or an info message keyed on
 * ExpressionText. Changing the script type rebuilds the function list. Cancel or Accept must be
 * called to detach that handler, and Cancel also drops the stored expression.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.ExpressionEditor
{
    public class ExpressionEditorVM:XtBaseVM
    {
        #region Private Members

        private ObservableCollection<FunctionVM> _functions;
        private string _insertedText;
        private string _expressionText;
        /// <summary>
        /// Target field name and type; _fieldType is passed to the builder on every validation.
        /// </summary>
        private readonly string _fieldName;
        /// <summary>
        /// A value of -1 means no invalid position is being reported.
        /// </summary>
        private int _invalidTextPosition = -1;
        private readonly XtFieldType _fieldType;
        /// <summary>
        /// Only one return type is selected at a time, so at most one of the Show*Functions
        /// properties reads true.
        /// </summary>
        private ExpressionDataType _currentFunctionDataType = ExpressionDataType.numeric;
        private FieldFilterType _fieldFilterType;
        private IXtTool _tool;
        private XtBaseToolVM _toolVM;
        private ICommand _insertOperationCmd;
        private ICommand _insertFunctionCmd;
        private ICommand _insertFieldNameCmd;
        private ICommand _validateExpressionCmd;
        private ExpressionBuilder _builder;
        private XtExpression _expression;
        private ICollectionView _functionCollectionView;
        private string _fieldTextFilter;
        private string _codeBlockText;
        private string _functionTextFilter;
        private bool _showCodeBlock;

        #endregion

        #region Public Members

        public string Title => Resources.ExpressionEditor_ExpressionEditorTitle;

        public string FieldTextFilter
        {
            get => _fieldTextFilter;
            set
            {
                // The value is trimmed and compared without regard to case, so a change of casing
                // alone (for example "Area" to "area") is ignored. The filter matches without
                // regard to case anyway, so the visible list would not differ.
                value = value?.Trim();
                if (string.Equals(_fieldTextFilter, value, StringComparison.OrdinalIgnoreCase))
                    return;

                OnPropertyChanging(nameof(FieldTextFilter));
                _fieldTextFilter = value;
                OnPropertyChanged(nameof(FieldTextFilter));

                Fields.Refresh();
            }
        }

        public string FunctionTextFilter {
            get => _functionTextFilter;
            set
            {
                value = value?.Trim();
                if (string.Equals(_functionTextFilter, value, StringComparison.OrdinalIgnoreCase))
                    return;

                OnPropertyChanging(nameof(FunctionTextFilter));
                _functionTextFilter = value;
                OnPropertyChanged(nameof(FunctionTextFilter));

                // The view is created lazily by Functions, so before it is first read there is
                // nothing to refresh.
                _functionCollectionView?.Refresh();
            }
        }

        public int InvalidTextPosition
        {
            get => _invalidTextPosition;
            set
            {
                // The setter passes through -1 with its own notification before storing the value.
                // Setting the same position twice therefore still gives listeners a change they
                // can react to.
                _invalidTextPosition = -1;
                OnPropertyChanged(nameof(InvalidTextPosition));
                _invalidTextPosition = value;
                OnPropertyChanged(nameof(InvalidTextPosition));
            }
        }

        public string ExpressionText
        {
            get => _expressionText;
            set
            {
                _expressionText = value;
                OnPropertyChanged(nameof(ExpressionText));
            }
        }

        public string CodeBlockText
        {
            get => _codeBlockText;
            set
            {
                _codeBlockText = value;
                OnPropertyChanged(nameof(CodeBlockText));
            }
        }

        public XtEnumValueControlVM<ScriptType> ScriptTypeVM { get; }

        public ICollectionView Fields { get; }

        public IReadOnlyList<string> Operations { get; }

        /// <summary>
        /// The function view is built on first read, and its filter is attached at that point.
        /// </summary>
        public ICollectionView Functions
        {
            get
            {
                if (_functionCollectionView == null)
                {
                    _functionCollectionView = CollectionViewSource.GetDefaultView(_functions);
                    // The field is assigned before this line, so reading Functions here returns
                    // the new view instead of recursing.
                    Functions.Filter = ShowFunctionsFor;
                }
                return _functionCollectionView;
            }
        }

        public string FieldName => _fieldName;

        public bool ShowNumericFields
        {
            get => _fieldFilterType.HasFlag(FieldFilterType.Numeric);
            set
            {
                if(ShowNumericFields == value) return;

                OnPropertyChanging(nameof(ShowNumericFields));
                // Each Show*Fields setter toggles one flag bit and refreshes the field view. For
                // example, with Numeric|Text (5), clearing Text gives 5 & ~4 = 1, which leaves
                // only numeric fields visible.
                if (value) _fieldFilterType |= FieldFilterType.Numeric;
                else _fieldFilterType &= ~FieldFilterType.Numeric;

                OnPropertyChanged(nameof(ShowNumericFields));
                Fields.Refresh();
            }
        }
        public bool ShowDateFields
        {
            get => _fieldFilterType.HasFlag(FieldFilterType.Date);
            set
            {
                if(ShowDateFields == value) return;

                OnPropertyChanging(nameof(ShowDateFields));
                if (value) _fieldFilterType |= FieldFilterType.Date;
                else _fieldFilterType &= ~FieldFilterType.Date;

                OnPropertyChanged(nameof(ShowDateFields));
                Fields.Refresh();
            }
        }
        public bool ShowTextFields
        {
            get => _fieldFilterType.HasFlag(FieldFilterType.Text);
            set
            {
                if(ShowTextFields == value) return;

                OnPropertyChanging(nameof(ShowTextFields));
                if (value) _fieldFilterType |= FieldFilterType.Text;
                else _fieldFilterType &= ~FieldFilterType.Text;

                OnPropertyChanged(nameof(ShowTextFields));
                Fields.Refresh();
            }
        }
        public bool ShowOtherFields
        {
            get => _fieldFilterType.HasFlag(FieldFilterType.Other);
            set
            {
                if(ShowOtherFields == value) return;

                OnPropertyChanged(nameof(ShowOtherFields));
                if (value) _fieldFilterType |= FieldFilterType.Other;
                else _fieldFilterType &= ~FieldFilterType.Other;

                OnPropertyChanged(nameof(ShowOtherFields));
                Fields.Refresh();
            }
        }
        public bool ShowNumericFunctions
        {
            get => _currentFunctionDataType == ExpressionDataType.numeric;
            // Works like a radio button: only true selects numeric functions, and setting false is
            // ignored so the selection is never left empty.
            set
            {
                if (value)
                {
                    _currentFunctionDataType = ExpressionDataType.numeric;
                    OnPropertyChanged(nameof(ShowNumericFunctions));
                    _functionCollectionView?.Refresh();
                }
            }
        }
        public bool ShowStringFuntions
        {
            get => _currentFunctionDataType == ExpressionDataType.text;
            set
            {
                if (value)
                {
                    _currentFunctionDataType = ExpressionDataType.text;
                    OnPropertyChanged(nameof(ShowStringFuntions));
                    _functionCollectionView?.Refresh();
                }
            }
        }
        public bool ShowDateFunctions
        {
            get => _currentFunctionDataType == ExpressionDataType.date;
            set
            {
                if (value)
                {
                    _currentFunctionDataType = ExpressionDataType.date;
                    OnPropertyChanged(nameof(ShowDateFunctions));
                    _functionCollectionView?.Refresh();
                }
            }
        }
        public bool ShowGeometryFunctions
        {
            get => _currentFunctionDataType == ExpressionDataType.geometry;
            set
            {
                if (value)
                {
                    _currentFunctionDataType = ExpressionDataType.geometry;
                    OnPropertyChanged(nameof(ShowGeometryFunctions));
                    _functionCollectionView?.Refresh();
                }
            }
        }

        /// <summary>
        /// Scans the current function list, so the result changes whenever the script type rebuilds
        /// that list.
        /// </summary>
        public bool HasGeometryFunctions => _functions.Any(f => f.ReturnType == ExpressionDataType.geometry);

        public bool ShowCodeBlock
        {
            get => _showCodeBlock;
            set
            {
                if (value == _showCodeBlock)
                    return;

                _showCodeBlock = value;

                OnPropertyChanged(nameof(ShowCodeBlock));
            }
        }

        #endregion

        #region Public Commands
        public string InsertedText
        {
            get => _insertedText;
            set
            {
                // Passes through the empty string first, so inserting the same snippet twice in a
                // row still raises a change the view can act on.
                _insertedText = string.Empty;
                OnPropertyChanged(nameof(InsertedText));

                _insertedText = value;
                OnPropertyChanged(nameof(InsertedText));
            }
        }

        public bool HasError => Messages.HasErrors(nameof(ExpressionText));

        /// <summary>
        /// All error messages stored under ExpressionText are joined one per line; the warning and
        /// info texts are built the same way.
        /// </summary>
        public string ErrorText => string.Join(Environment.NewLine, Messages.GetErrors(nameof(ExpressionText)).Select(m => m.Message));

        public bool HasWarning => Messages.HasWarnings(nameof(ExpressionText));

        public string WarningText => string.Join(Environment.NewLine, Messages.GetWarnings(nameof(ExpressionText)).Select(m => m.Message));

        public bool HasInfo => Messages.HasInfo(nameof(ExpressionText));

        public string InfoText => string.Join(Environment.NewLine, Messages.GetInfo(nameof(ExpressionText)).Select(m => m.Message));

        public XtExpression GetExpression() => _expression;

        public ICommand InsertOperationCommand
        {
            get
            {
                // Created once and then reused. The command can run only when its parameter is a
                // string, which is the text inserted as is.
                return _insertOperationCmd ?? (_insertOperationCmd = new RelayCommand(
                    p => InsertOperationImpl(p as string), p => p is string));
            }
        }

        public ICommand ValidateCommand
        {
            get
            {
                // Enabled only while there is expression text to validate.
                return _validateExpressionCmd ?? (_validateExpressionCmd = new RelayCommand(
                    _ => ValidateExpression(), _ => !string.IsNullOrEmpty(ExpressionText)));
            }
        }

        public ICommand InstertFunctionCommand
        {
            get
            {
                return _insertFunctionCmd ?? (_insertFunctionCmd = new RelayCommand(
                    p => InsertFunctionImpl(p as string), p => p is string ));
            }
        }

        public ICommand InsertFieldNameCommand
        {
            get
            {
                return _insertFieldNameCmd ?? (_insertFieldNameCmd = new RelayCommand(
                    p => InsertFieldNameImpl(p as string), p=> p is string));
            }
        }
        #endregion

        #region Private Commands

        private void InsertOperationImpl(string operation)
        {
            var o = operation ?? throw new ArgumentNullException("Operation is null!");
            InsertedText = o;
        }
        #endregion

        #region Private Methods

        private void InitFuncList()
        {
            // Functions for the current script type are sorted by name and wrapped in FunctionVM.
            // The method only appends, so a caller that reloads must clear _functions first.
            foreach (FunctionVM func in ExpressionBuilder.GetFunctions(ScriptTypeVM.Value).OrderBy(f => f.Name).Select(f => new FunctionVM(f)).ToList())
            {
                _functions.Add(func);
            }
        }

        #endregion

        #region Event Handlers

        private void ScriptTypeVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the selected script type matters here; other property changes on
            // ScriptTypeVM are ignored.
            if (e.PropertyName != nameof(ScriptTypeVM.Value)) return;

            _functions.Clear();
            InitFuncList();
            // The list is cleared and refilled for the new script type, the view is refreshed, and
            // HasGeometryFunctions is re-announced because its answer may have changed.
            _functionCollectionView.Refresh();
            OnPropertyChanged(nameof(HasGeometryFunctions));
            // If geometry functions were selected and the new script type has none, the selection
            // falls back to numeric so the list does not turn up empty.
            if (ShowGeometryFunctions && !HasGeometryFunctions)
                ShowNumericFunctions = true;
        }

        #endregion

        #region Utility

        /// <summary>
        /// Filter for the Fields view. An item passes only if its type category is enabled in
        /// _fieldFilterType and, when a text filter is set, its name or alias contains that text.
        /// </summary>
        private bool OnFilterFieldItem(object item)
        {
            // With every category cleared, no field is shown.
            if (_fieldFilterType == FieldFilterType.None) return false;

            XtFieldViewModelSimple field = item as XtFieldViewModelSimple;
            if (field == null) return false;

            FieldFilterType filter;
            // Maps the field type to one category. For example, an int32 field falls under
            // Numeric, so with only Text enabled it is hidden. Any type not listed counts as
            // Other.
            switch (field.Type)
            {
                case XtFieldType.int16:
                case XtFieldType.int32:
                case XtFieldType.single:
                case XtFieldType.Double:
                    filter = FieldFilterType.Numeric;
                    break;
                case XtFieldType.String:
                    filter = FieldFilterType.Text;
                    break;
                case XtFieldType.Date:
                    filter = FieldFilterType.Date;
                    break;
                default:
                    filter = FieldFilterType.Other;
                    break;
            }

            if (!_fieldFilterType.HasFlag(filter)) return false;
            if (!string.IsNullOrEmpty(_fieldTextFilter))
            {
                // A match in either the name or the alias is enough, ignoring case.
                if (field.Name.IndexOf(_fieldTextFilter, StringComparison.OrdinalIgnoreCase) < 0 &&
                    field.Alias.IndexOf(_fieldTextFilter, StringComparison.OrdinalIgnoreCase) < 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Filter for the Functions view. A function passes only if its return type equals the
        /// selected type and, when a text filter is set, its name contains that text, ignoring
        /// case.
        /// </summary>
        private bool ShowFunctionsFor(object item)
        {
            FunctionVM functionVM = item as FunctionVM;
            if (functionVM != null)
            {
                if (functionVM.ReturnType == _currentFunctionDataType)
                {
                    if (!string.IsNullOrEmpty(_functionTextFilter))
                    {
                        return functionVM.Name.IndexOf(_functionTextFilter, StringComparison.OrdinalIgnoreCase) >= 0;
                    }

                    return true;
                }
            }
            return false;
        }

        internal void Cancel()
        {
            // Cancel clears the expression so GetExpression returns null, while Accept keeps it.
            // Both detach the script type handler so the list is no longer rebuilt after the
            // dialog ends.
            _expression = null;
            ScriptTypeVM.PropertyChanged -= ScriptTypeVM_PropertyChanged;
        }

        internal void Accept()
        {
            ScriptTypeVM.PropertyChanged -= ScriptTypeVM_PropertyChanged;
        }

        internal bool ValidateExpression()
        {
            // All three message kinds are cleared and re-announced first, so a result from an
            // earlier run never lingers next to the new one.
            Messages.ClearErrors(nameof(ExpressionText));
            OnPropertyChanged(nameof(HasError), nameof(ErrorText));
            Messages.ClearWarnings(nameof(ExpressionText));
            OnPropertyChanged(nameof(HasWarning), nameof(WarningText));
            Messages.ClearInfo(nameof(ExpressionText));
            OnPropertyChanged(nameof(HasInfo), nameof(InfoText));

            XtTableViewParameter parameter = _toolVM.Parameters[ToolParameterNames.pTable] as XtTableViewParameter;
            string error;
            // The code block is sent only while ShowCodeBlock is on; otherwise an empty string is
            // passed. The table parameter comes from the tool view model's parameters.
            if (_builder.Validate(parameter, ExpressionText, _showCodeBlock ? CodeBlockText : string.Empty, ScriptTypeVM.Value, _fieldType, out error))
            {
                // A true result with no message marks the expression valid (info). A true result
                // with a message is stored as a warning, and a false result is stored as an error.
                if (string.IsNullOrEmpty(error))
                {
                    Messages.SetInfo(nameof(ExpressionText), Resources.ExpressionEditor_ExpressionIsValid);
                    OnPropertyChanged(nameof(HasInfo), nameof(InfoText));
                }
                else
                {
                    Messages.SetWarnings(nameof(ExpressionText), error);
                    OnPropertyChanged(nameof(HasWarning), nameof(WarningText));
                }
            }
            else
            {
                Messages.SetErrors(nameof(ExpressionText), error);
                OnPropertyChanged(nameof(HasError), nameof(ErrorText));
            }

            // Only errors fail validation, so an expression that produced a warning still returns
            // true.
            return !HasError;
        }

        private void InsertFunctionImpl(string functionName)
        {
            if (functionName == null)
                throw new ArgumentNullException("functionName");

            // Looks the function up by exact name. An unknown name inserts nothing.
            FunctionVM func = _functions.FirstOrDefault(a => a.Name == functionName);
            if (func != null)
            {
                StringBuilder sb = new StringBuilder();
                // Functions other than Code get a leading dot unless their name starts with "ST_".
                if (func.FunctionType != FunctionType.Code)
                {
                    if (!functionName.StartsWith("ST_"))
                    {
                        sb.Append(".");
                    }
                }
                sb.Append(functionName);
                // Properties get no parentheses. For functions, the parentheses hold empty
                // argument slots separated by commas, and member functions get one slot fewer.
                if (func.FunctionType != FunctionType.IMemberProperty)
                {
                    sb.Append("(");
                    int argumentCount = func.ArgumentCount;
                    if (func.FunctionType == FunctionType.IMemberFunction)
                        argumentCount--;
                    // For example, a member function "Foo" with ArgumentCount 3 leaves 2 slots,
                    // joined as ",", which gives ".Foo(,)". A Code function with 1 argument gives
                    // "Bar()".
                    var args = string.Join(",", Enumerable.Repeat("", argumentCount));
                    sb.Append(args);
                    sb.Append(")");
                }
                InsertedText = sb.ToString();
            }
        }

        private void InsertFieldNameImpl(string fieldName)
        {
            if (fieldName == null)
                throw new ArgumentNullException("fieldName");

            // Field references are wrapped in square brackets, for example "Area" becomes
            // "[Area]".
            InsertedText = $"[{fieldName}]";
        }

        #endregion

        /// <summary>
        /// Bit flags for the field categories, combined in _fieldFilterType. All is 15, meaning
        /// every category.
        /// </summary>
        [Flags]
        private enum FieldFilterType
        {
            None = 0,
            Numeric = 1,
            Date = 2,
            Text = 4,
            Other = 8,
            All = Numeric | Date | Text | Other
        }
    }
}
