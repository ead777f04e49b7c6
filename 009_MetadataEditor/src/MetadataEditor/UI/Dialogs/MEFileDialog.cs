using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SoldeVik.Utils.Logging;

namespace MetadataEditor.UI.Dialogs
{

    public partial class MEFileDialog : Form
    {
        /// <summary>
        /// Backing delegate for FileDelete. The add and remove accessors replace it atomically, and
        /// OnFileDelete raises it.
        /// </summary>
        private EventHandler<DeleteFileEventArgs> DeleteFile;

        private EventHandler<FileRenameEventArgs> RenameFile;

        #region FileDelete Event Define
        /// <summary>
        /// Lock-free subscription. Combine builds a new delegate from a snapshot, and
        /// CompareExchange stores it only if the field still holds that snapshot. If another thread
        /// changed the field in between, the loop retries, so no subscription is lost.
        /// </summary>
        public event EventHandler<DeleteFileEventArgs> FileDelete
        {
            add
            {
                EventHandler<DeleteFileEventArgs> eh;
                do
                {
                    eh = this.DeleteFile;
                    EventHandler<DeleteFileEventArgs> newHandler =
                      (EventHandler<DeleteFileEventArgs>)Delegate.Combine(eh, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<DeleteFileEventArgs>>(ref this.DeleteFile, newHandler, eh) == eh) break;
                } while (true);
            }
            // Uses the same retry scheme as add. Removing a handler that was never added leaves
            // the list unchanged.
            remove
            {
                EventHandler<DeleteFileEventArgs> eh;
                do
                {
                    eh = this.DeleteFile;
                    EventHandler<DeleteFileEventArgs> newHandler =
                      (EventHandler<DeleteFileEventArgs>)Delegate.Remove(eh, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<DeleteFileEventArgs>>(ref this.DeleteFile, newHandler, eh) == eh) break;
                } while (true);
            }
        }
        #endregion

        #region FileRename Event Define
        /// <summary>
        /// Same compare-exchange pattern as FileDelete, applied to the RenameFile field.
        /// </summary>
        public event EventHandler<FileRenameEventArgs> FileRename
        {
            add
            {
                EventHandler<FileRenameEventArgs> eh;
                do
                {
                    eh = this.RenameFile;
                    EventHandler<FileRenameEventArgs> newHandler =
                      (EventHandler<FileRenameEventArgs>)Delegate.Combine(eh, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<FileRenameEventArgs>>(ref this.RenameFile, newHandler, eh) == eh) break;
                } while (true);
            }
            remove
            {
                EventHandler<FileRenameEventArgs> eh;
                do
                {
                    eh = this.RenameFile;
                    EventHandler<FileRenameEventArgs> newHandler =
                      (EventHandler<FileRenameEventArgs>)Delegate.Remove(eh, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<FileRenameEventArgs>>(ref this.RenameFile, newHandler, eh) == eh) break;
                } while (true);
            }
        }



        /// <summary>
        /// Calls each rename handler separately, so an exception in one is logged and the rest
        /// still run. All handlers share args, so a later handler can overwrite the Successed value
        /// an earlier one set.
        /// </summary>
        protected void OnFileRename(FileRenameEventArgs args)
        {
            EventHandler<FileRenameEventArgs> renameFile = this.RenameFile;
            if (renameFile != null)
            {
                Delegate[] items = this.RenameFile.GetInvocationList();

                for (int index = 0; index < items.Length; index++)
                {
                    EventHandler<FileRenameEventArgs> eventInvoker = (EventHandler<FileRenameEventArgs>)items[index];
                    try
                    {
                        eventInvoker(this, args);
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(exc);
                    }
                }
            }
        }
        #endregion





        /// <summary>
        /// Invokes handlers one by one, as OnFileRename does. A failing handler is logged and does
        /// not stop later ones.
        /// </summary>
        protected void OnFileDelete(DeleteFileEventArgs args)
        {
            EventHandler<DeleteFileEventArgs> deleteFile = this.DeleteFile;
            if (deleteFile != null)
            {
                Delegate[] items = this.DeleteFile.GetInvocationList();

                for (int index = 0; index < items.Length; index++)
                {
                    EventHandler<DeleteFileEventArgs> eventInvoker = (EventHandler<DeleteFileEventArgs>)items[index];
                    try
                    {
                        eventInvoker(this, args);
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(exc);
                    }
                }
            }
        }



        #region Constructor
        public MEFileDialog()
        {
            InitializeComponent();
            // Needs at least one entry, and the designer loads a single item from resources. An
            // empty list would throw here.
            _fileTypeComboBox.SelectedIndex = 0;
            _fileNameComboBox.Focus();
        }
        #endregion

        #region File Name
        public string FileName
        {
            get
            {
                return _fileNameComboBox.Text;
            }
        }
        #endregion

        #region Initialize Metadata Template Lists
        /// <summary>
        /// Replaces both the list view and the name box suggestions with templates, in the given
        /// order. Image index 0 is the only icon in _imageList. A null list throws, and an empty
        /// one leaves both controls empty.
        /// </summary>
        public void InitMetadataTemplates(IList<string> templates)
        {
            _fileListView.Items.Clear();
            _fileNameComboBox.Items.Clear();
            foreach (string template in templates)
            {
                _fileNameComboBox.Items.Add(template);
                ListViewItem item = new ListViewItem();
                item.Text = template;
                item.ImageIndex = 0;
                this._fileListView.Items.Add(item);
            }
        }
        #endregion

        #region Event Handler
        //List ClickEvent
        private void OnFileSelected(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.Item != null)
                _fileNameComboBox.Text = e.Item.Text;
        }

        //View Button PerformClick
        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a template acts as the left button, which the Save and Open dialogs
            // wire to close with OK.
            _leftButton.PerformClick();
        }

        //File Rename
        private void OnFileRename(object sender, LabelEditEventArgs e)
        {

            // Label is null when the user cancels the edit.
            if (e.Label == null)
                return;

            if (_fileListView.SelectedItems.Count <= 0)
                return;

            ListViewItem item = _fileListView.SelectedItems[0];
            // An unchanged name raises no event.
            if (item.Text == e.Label)
                return;
            FileRenameEventArgs args = new FileRenameEventArgs(item.Text, e.Label);

            this.OnFileRename(args);
            // Reverts the label to the old name unless a handler reported success.
            e.CancelEdit = !args.Successed;

        }
        //File Delete PerformClick
        private void OnDelete(object sender, EventArgs e)
        {
            if (_fileListView.SelectedItems.Count <= 0)
                return;
            ListViewItem item = _fileListView.SelectedItems[0];
            string fileName = item.Text;

            try
            {
                DeleteFileEventArgs args = new DeleteFileEventArgs(fileName);
                this.OnFileDelete(args);
                // The row is removed only after a handler reports success.
                if (args.Successed)
                    item.Remove();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }
        //Rename PerformClick
        private void OnRename(object sender, EventArgs e)
        {
            if (_fileListView.SelectedItems.Count <= 0)
                return;
            ListViewItem item = _fileListView.SelectedItems[0];
            // Works because LabelEdit is on. The edit finishes in OnFileRename through
            // AfterLabelEdit.
            item.BeginEdit();
        }
        #endregion
    }
}
