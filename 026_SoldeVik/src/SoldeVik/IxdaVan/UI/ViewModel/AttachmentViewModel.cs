/*
 * Presents one attachment of an object in the UI and carries out its actions: open, save, rename
 * and dispose. Open writes the attachment to the temp directory and starts that file, while Save
 * asks a subscriber for a target path and writes the attachment there. Renaming edits the Name
 * copy and only writes it to the model and the host when confirmed. Every action first checks
 * availability and then routes any failure to the error handler. Open, Save and confirming a
 * rename call the checker again afterwards, and Open and Save also close the options state.
 */
using System;
using System.IO;
using System.Windows.Input;
using IxdaVan;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class AttachmentViewModel : XtBaseVM<Attachment>, IDisposable, IOptions
    {
        /// <summary>
        /// Raised by Save with a null sender and the current model name as the suggestion; the
        /// returned string is the chosen path, and null or blank means nothing is written.
        /// </summary>
        public event SaveFileDialog SaveFileDialogRequested;
        /// <summary>
        /// Host that receives the model through UpdateAttachment when a rename is confirmed.
        /// </summary>
        private IAttachmentHost _objectAttachments;
        private IErrorHandler _errorHandler;
        private IAvailabilityChecker _checker;
        /// <summary>
        /// Editable copy of the model name; it can differ from Model.Name only while renaming is in
        /// progress.
        /// </summary>
        private string _name;
        public ICommand _openCommand;
        public ICommand _saveCommand;
        public ICommand _renameCommand;
        public ICommand _saveRenamingCommand;
        public ICommand _discardRenamingCommand;

        public AttachmentViewModel(IAttachmentHost objectAttachments, Attachment attachment,
                                   IErrorHandler errorHandler, IAvailabilityChecker checker)
        {
            Model = attachment;
            Name = Model.Name;
            _objectAttachments = objectAttachments;
            _errorHandler = errorHandler;
            _checker = checker;
        }

        public string DisplayName
        {
            // Built from Model.Name rather than Name, so text typed during a rename does not show
            // here until EndRenaming raises the change.
            get { return Model.Name + " (" + Size + ")"; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Scales the byte count to the largest unit not exceeding it, using integer division. For
        /// example, 1536 bytes gives floor(log1024 1536) = 1, so 1536 / 1024 = 1 and the result is
        /// "1 KB". Zero or negative sizes give "0" with the byte unit. Because Size is an int, i
        /// stays between 0 and 3.
        /// </summary>
        public string Size
        {
            get
            {
                string[] sizes = { "B", "KB", "MB", "GB", "TB" };
                int i = 0;
                long readableSize = 0;
                int size = Model.Size;
                if (size > 0)
                {
                    i = (int)Math.Log(size, 1024);
                    readableSize = size / (1L << (i * 10));
                }
                // The unit text is a localized resource whose key ends with the unit abbreviation,
                // looked up in the current UI culture.
                string unit = Resources.ResourceManager.GetString("IdentifyPro_Unit_Size_" + sizes[i], ConfigurationManager.CurrentUiCulture);
                return string.Format("{0} {1}", readableSize, unit);
            }
        }

        public object Icon { get; }

        public bool IsEditable
        {
            get { return XtIdentifyProTool.IsAttachmentEditingAvailable(); }
        }

        public ICommand OpenCommand
        {
            get { return _openCommand ?? (_openCommand = new RelayCommand(_ => Open())); }
        }

        internal void Open()
        {
            // Refused while renaming, because Name may then hold unconfirmed text that would
            // become the temp file name.
            if (!Renaming && _checker.CheckAvailability())
            {
                try
                {
                    // GetFileName drops any directory parts of the name, so the file is written
                    // directly inside the temp directory. The exception for a blank name is caught
                    // below and reported like any other failure.
                    string fileName = Path.GetFileName(Name);
                    if (string.IsNullOrWhiteSpace(fileName))
                    {
                        throw new ArgumentException("Invalid attachment file name.");
                    }
                    string tempFileName = Path.Combine(Path.GetTempPath(), fileName);
                    Model.SaveToFile(tempFileName);
                    System.Diagnostics.Process.Start(tempFileName);
                }
                catch (Exception ex)
                {
                    _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToOpenAttachment, ex);
                }
                finally
                {
                    // Runs whether opening succeeded or failed, closing the options state and
                    // checking availability again.
                    InOptions = false;
                    _checker.CheckAvailability();
                }
            }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new RelayCommand(_ => Save())); }
        }

        private void Save()
        {
            if (_checker.CheckAvailability())
            {
                try
                {
                    // With no subscriber the null-conditional call yields null, so nothing is
                    // saved.
                    string fileName = SaveFileDialogRequested?.Invoke(null, Model.Name);
                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        Model.SaveToFile(fileName);
                    }
                }
                catch (Exception ex)
                {
                    _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToSaveAttachment, ex);
                }
                finally
                {
                    InOptions = false;
                    _checker.CheckAvailability();
                }
            }
        }

        public ICommand RenameCommand
        {
            // CanExecute follows IsEditable; BeginRenaming checks it again in case Execute is
            // invoked directly.
            get { return _renameCommand ?? (_renameCommand = new RelayCommand(_ => BeginRenaming(), _ => IsEditable)); }
        }

        public ICommand SaveRenamingCommand
        {
            get { return _saveRenamingCommand ?? (_saveRenamingCommand = new RelayCommand(param => EndRenaming(true))); }
        }

        public ICommand DiscardRenamingCommand
        {
            get { return _discardRenamingCommand ?? (_discardRenamingCommand = new RelayCommand(param => EndRenaming(false))); }
        }

        public bool HasOptions { get { return true; } }

        private bool _inOptions;

        public bool InOptions
        {
            get { return _inOptions; }
            set
            {
                if (value != _inOptions)
                {
                    // Changing is raised before the field is updated and Changed after it, and
                    // neither is raised when the value is unchanged.
                    OnPropertyChanging(() => InOptions);
                    _inOptions = value;
                    OnPropertyChanged(() => InOptions);
                }
            }
        }

        private bool _renaming;

        public bool Renaming
        {
            get { return _renaming; }
            set
            {
                if (value != _renaming)
                {
                    OnPropertyChanging(() => Renaming);
                    _renaming = value;
                    OnPropertyChanged(() => Renaming);
                }
            }
        }

        internal void BeginRenaming()
        {
            if (IsEditable && _checker.CheckAvailability())
            {
                Renaming = true;
                // Entering rename mode closes the options state.
                InOptions = false;
            }
        }

        /// <summary>
        /// With save false, Name is reset to Model.Name and renaming ends. With save true and a
        /// successful update, Name takes the new model name and renaming ends. If the update
        /// throws, renamed is false, so Renaming stays true and the user can edit again.
        /// </summary>
        internal void EndRenaming(bool save)
        {
            bool renamed = true;
            if (save)
            {
                try
                {
                    Model.Name = Name;
                    _objectAttachments.UpdateAttachment(Model);
                }
                catch (Exception e)
                {
                    renamed = false;
                    _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToRenameAttachment, e);
                }
                finally
                {
                    _checker.CheckAvailability();
                }
            }
            Name = Model.Name;
            Renaming = !renamed;
            // Raised explicitly because DisplayName is derived from Model.Name and has no setter
            // of its own.
            OnPropertyChanged(() => DisplayName);
        }

        private bool isDisposed = false;

        /// <summary>
        /// The model is disposed only on the explicit Dispose path. The isDisposed flag turns later
        /// calls into no-ops, so the model is never disposed twice from here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    Model.Dispose();
                }
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
