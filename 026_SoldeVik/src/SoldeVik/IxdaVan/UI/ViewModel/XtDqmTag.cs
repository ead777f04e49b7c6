/*
 * A view model for one tag whose name can be edited, checked against empty and duplicate values,
 * and compared with a saved snapshot to report pending changes. The constructor sets the name
 * through the validating setter and then calls Save, so a new tag starts with no changes. Rename
 * starts an editing session. Ending it either sets the name back to the one held when editing
 * began, if errors remain, or clears the errors, and then raises NameChanged. Changes yields at
 * most one NameChange until Save takes a new snapshot.
 */
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDqmTag : XtBaseVM, IXtDqmChanges
    {
        public event EventHandler ChangesChanged;

        public event EventHandler NameChanged;


        #region Private attributes

        private string _name;
        private string _savedName;
        private string _previousValidName;
        private bool _showQueries;
        private bool _isNameEditing;
        private readonly IXtDqmTagsScope _tagsScope;
        #endregion

        #region Constructor
        public XtDqmTag(string name, IXtDqmTagsScope tagsScope)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                // Whitespace-only names are refused here, though the Name setter itself only
                // refuses null or empty values.
                throw new ArgumentException("name cannot be null", "name");
            }

            // The scope must be stored before Name is assigned, because the setter's duplicate
            // check queries it.
            _tagsScope = tagsScope;

            // If the duplicate check fails, _name stays null and construction still completes.
            Name = name;

            RenameCommand = new RelayCommand(_ => Rename());
            ToggleQueriesListCommand = new RelayCommand(_ => ToggleQueriesList());

            // Taking the snapshot right after the first assignment makes Changes empty for a fresh
            // tag.
            Save();
        }
        #endregion

        #region Private Methods

        private string StatisticsName
        {
            get { return XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name; }
        }

        #endregion
        #region Public Properties
        public string Name
        {
            get { return _name; }
            set
            {
                // A rejected value leaves _name unchanged and records the error under the "Name"
                // key in Messages.
                if (!ValidateNameEmpty(value) || !ValidateNameDuplicate(value))
                {
                    return;
                }
                OnPropertyChanging("Name");
                _name = value;
                OnPropertyChanged("Name");
                Messages.ClearErrors("Name");
                // Every accepted assignment raises ChangesChanged, even when the new value equals
                // the old one.
                OnChangesChanged();
            }
        }

        public bool ShowQueries
        {
            get { return _showQueries; }
            set
            {
                if (value == _showQueries)
                {
                    return;
                }
                OnPropertyChanging("ShowQueries");
                _showQueries = value;
                OnPropertyChanged("ShowQueries");
            }
        }

        public bool IsNameEditing
        {
            get { return _isNameEditing; }
            set
            {
                if (value == _isNameEditing)
                {
                    return;
                }
                OnPropertyChanging("IsNameEditing");
                _isNameEditing = value;
                OnPropertyChanged("IsNameEditing");

                if (_isNameEditing)
                {
                    // Editing begins here; the current name is kept so a failed edit can be
                    // undone.
                    _previousValidName = Name;
                    return;
                }
                else
                {
                    // Rejected edits keep the old value, so restoring _previousValidName also
                    // reverts any valid intermediate renames made during the session.
                    if (Messages.HasErrors("Name"))
                    {
                        Name = _previousValidName;
                    }
                    else
                    {
                        Messages.ClearErrors("Name");
                    }
                }

                // This is reached only when editing ends, because starting an edit returns early.
                OnNameChanged();
            }
        }
        #endregion

        #region Commands

        public System.Windows.Input.ICommand RenameCommand { get; private set; }

        public System.Windows.Input.ICommand ToggleQueriesListCommand { get; private set; }

        private void OnNameChanged()
        {
            var handler = NameChanged;

            if (handler == null)
            {
                return;
            }
            handler(this, EventArgs.Empty);
        }

        private void OnChangesChanged()
        {
            var handler = ChangesChanged;

            if (handler == null)
            {
                return;
            }
            handler(this, EventArgs.Empty);
        }

        private void Rename()
        {
            // Each rename request adds one to the RenameTag counter under the tool's name, before
            // editing starts.
            global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.RenameTag, 1);
            IsNameEditing = true;
        }


        private void ToggleQueriesList()
        {
            ShowQueries = !ShowQueries;
        }

        private bool ValidateNameEmpty(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                Messages.SetErrors("Name", new[]
                                     {Resources.XtDefinitionQueryManager_Tag_Error_EmptyName});
                return false;
            }
            return true;
        }

        private bool ValidateNameDuplicate(string name)
        {
            // The tag passes itself along with the name, and any non-null result counts as a
            // clash.
            var tagWithSameName = _tagsScope.GetTagByName(name, this);

            if (tagWithSameName != null)
            {
                Messages.SetErrors("Name", new[] { string.Format(Resources.XtDefinitionQueryManager_Tag_Error_DuplicatedName, name) });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reset the saved state for this tag
        /// </summary>
        public void Save()
        {
            // Changes compares Name against this snapshot, so call this after pending changes are
            // applied.
            _savedName = Name;
        }
        #endregion

        public sealed class NameChange : IXtDqmChange
        {
            private readonly string _oldName;
            private readonly string _newName;

            public NameChange(string oldName, string newName)
            {
                _oldName = oldName;
                _newName = newName;
            }

            public string OldName { get { return _oldName; } }

            public string NewName { get { return _newName; } }

            public override string ToString()
            {
                return "Renamed tag '" + _oldName + "' to '" + _newName + "'";
            }
        }

        public IEnumerable<IXtDqmChange> Changes
        {
            get
            {
                // The check runs lazily on each enumeration. For example, saved "Draft" and
                // current "Final" yield one NameChange("Draft", "Final"), while equal names yield
                // nothing.
                if (_savedName != Name)
                {
                    yield return new NameChange(_savedName, Name);
                }
            }
        }
    }
}
