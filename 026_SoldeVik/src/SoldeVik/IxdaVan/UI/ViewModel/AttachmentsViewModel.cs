/*
 * Presents the attachments of an IAttachmentHost as a bindable collection of AttachmentViewModel
 * wrappers and offers add and delete commands. The constructor wraps each attachment the host
 * returns. After each add or delete attempt, Refresh reconciles Items with the host's current list
 * and raises change notifications for Count and IsEmpty. Both commands run the availability
 * checker before and after their work and pass exceptions to the error handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

using IxdaVan;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class AttachmentsViewModel : ObjectInfoViewModel, IDisposable, IObjectInfoCollection, IRefreshable
    {
        private IErrorHandler _errorHandler;
        private IAvailabilityChecker _checker;
        private IAttachmentHost _objectAttachments;
        private ObservableCollection<AttachmentViewModel> _attachments;
        private ICommand _addAttachmentCommand;
        private ICommand _deleteAttachmentCommand;

        /// <summary>
        /// Handlers return the chosen file path. The add command passes null and a dialog title,
        /// and treats a null or whitespace result (including having no handler) as a cancel.
        /// </summary>
        public event OpenFileDialog OpenFileDialogRequested;


        public AttachmentsViewModel(IAttachmentHost model, IErrorHandler errorHandler, IAvailabilityChecker checker)
        {
            _objectAttachments = model;
            _errorHandler = errorHandler;
            _checker = checker;
            var items = _objectAttachments.GetAttachments()
                .Select(x => new AttachmentViewModel(_objectAttachments, x, _errorHandler, _checker));
            _attachments = new ObservableCollection<AttachmentViewModel>(items);
        }


        public ObservableCollection<AttachmentViewModel> Items => _attachments;


        public int Count => _attachments.Count;

        public bool IsEmpty => _attachments.Count == 0;

        public bool IsEditable => _objectAttachments.CanEditAttachments;

        public override bool HasOptions => false;

        public override bool InOptions { get; set; }


        /// <summary>
        /// Created on first access and cached, so every binding gets the same instance. Its
        /// can-execute check needs both the host to allow editing and the tool to report that
        /// attachment editing is available.
        /// </summary>
        public ICommand AddAttachmentCommand => (_addAttachmentCommand ?? (_addAttachmentCommand = new RelayCommand(param =>
        {
            // A failed check returns before the try block, so no refresh and no second check
            // happen.
            if (!_checker.CheckAvailability())
            {
                return;
            }

            try
            {
                var file = OpenFileDialogRequested?.Invoke(null, IdentifyProResources.IdentifyPro_Attachments_Add_DialogTitle);
                if (string.IsNullOrWhiteSpace(file))
                {
                    return;
                }

                // The Attachment built from the path is disposed right after AddAttachment
                // returns.
                using (var attachment = new Attachment(file))
                    _objectAttachments.AddAttachment(attachment);
            }
            catch (Exception e)
            {
                _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToAddAttachment, e);
            }
            finally
            {
                // Runs after success, cancel or failure, so Items matches the host once the
                // command finishes.
                Refresh();
                _checker.CheckAvailability();
            }
        },
        _ => IsEditable && XtIdentifyProTool.IsAttachmentEditingAvailable())));

        public ICommand DeleteAttachmentCommand => (_deleteAttachmentCommand ?? (_deleteAttachmentCommand = new RelayCommand(param =>
        {
            if (!_checker.CheckAvailability())
            {
                return;
            }

            try
            {
                // A parameter that is not an AttachmentViewModel, or whose Model is null, is
                // ignored, but the finally block still refreshes.
                var attachment = (param as AttachmentViewModel)?.Model;
                if (attachment == null)
                {
                    return;
                }

                _objectAttachments.DeleteAttachment(attachment);
            }
            catch (Exception e)
            {
                _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToDeleteAttachment, e);
            }
            finally
            {
                Refresh();
                _checker.CheckAvailability();
            }
        },
        _ => IsEditable && XtIdentifyProTool.IsAttachmentEditingAvailable())));

        /// <summary>
        /// Matches by model using Contains, so wrappers that still exist keep their identity. For
        /// example, if Items holds A and B and the host returns B and C, then A is removed and
        /// disposed, B is kept, and C is wrapped and appended.
        /// </summary>
        public void Refresh()
        {
            var model = _objectAttachments.GetAttachments();

            // Find any deleted attachments, and remove them.
            var available = Items.ToList();
            foreach (var item in available.Where(a => !model.Contains(a.Model)))
            {
                Items.Remove(item);
                item.Dispose();
            }

            // Find and new attachments, and add them.
            var existing = Items.Select(x => x.Model).ToList();
            foreach (var item in model.Where(a => !existing.Contains(a)))
            {
                Items.Add(new AttachmentViewModel(_objectAttachments, item, _errorHandler, _checker));
            }

            // Items raises its own notifications, but Count and IsEmpty are computed properties
            // and need explicit notifications.
            OnPropertyChanged(() => Count);
            OnPropertyChanged(() => IsEmpty);
        }

        #region IDisposable Support
        private bool isDisposed = false; // To detect redundant calls

        /// <summary>
        /// Disposes every wrapper and empties Items only once, because isDisposed makes later calls
        /// do nothing. When disposing is false, only the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    foreach (var item in Items)
                    {
                        item.Dispose();
                    }

                    Items.Clear();
                }

                isDisposed = true;
            }
        }

        // Ce code est ajouté pour implémenter correctement le modèle supprimable.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
