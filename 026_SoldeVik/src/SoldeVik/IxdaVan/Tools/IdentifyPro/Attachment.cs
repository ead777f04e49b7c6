using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using System.Web;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    /// <summary>
    /// Class representing an attachment. Wraps ESRI's IAttachment interface. 
    /// </summary>
    public class Attachment : IDisposable
    {
        private IAttachment _attachment = null;
        private IAttachmentManager _attachmentManager = null;
        private bool disposed = false;

        /// <summary>
        /// Initializes an instance of the <see cref="T:SoldeVik.IxdaVan.Tools.IdentifyPro.Attachment"/> class. 
        /// </summary>
        /// <param name="attachmentManager">The <see cref="T:ESRI.ArcGIS.Geodatabase.IAttachmentManager"/> object</param>
        /// <param name="attachment">The ESRI <see cref="T:ESRI.ArcGIS.Geodatabase.IAttachment"/> object</param>
        internal Attachment(IAttachmentManager attachmentManager, IAttachment attachment)
        {
            _attachment = attachment;
            _attachmentManager = attachmentManager;
        }

        /// <summary>
        /// Attachment constructor
        /// </summary>
        /// <param name="filePath">The full path of the file to be read into an attachment. All filetypes are supported. </param>
        public Attachment(string filePath)
        {
            _attachment = new AttachmentClass()
            {
                Name = Path.GetFileName(filePath),
                ContentType = MimeMapping.GetMimeMapping(filePath),
                Data = new MemoryBlobStreamClass()
            };

            byte[] file;
            file = File.ReadAllBytes(filePath);
            // An empty file has no element 0, so a zero-length file throws here and never becomes
            // an attachment.
            _attachment.Data.AttachToMemory(ref file[0], (uint)file.Length, 0);
        }

        internal int AttachmentId
        {
            get
            {
                return _attachment.AttachmentID;
            }
        }

        /// <summary>
        /// Name of the attachment
        /// </summary>
        public string Name
        {
            get
            {
                return _attachment.Name;
            }
            set
            {
                _attachment.Name = value;
            }
        }

        /// <summary>
        /// Size of the attachment in bytes
        /// </summary>
        public int Size
        {
            get
            {
                return _attachment.Size;
            }
        }

        /// <summary>
        /// Content type of the attachment
        /// </summary>
        public string ContentType
        {
            get
            {
                return _attachment.ContentType;
            }
            set
            {
                _attachment.ContentType = value;
            }
        }

        /// <summary>
        /// Saves the file to filepath
        /// </summary>
        /// <param name="filePath">Full path to save file</param>
        public void SaveToFile(string filePath)
        {
            IAttachment latestAttachment;
            IMemoryBlobStream data = _attachment.Data;
            // An attachment read from a record may carry no data, so it is reloaded by its id from
            // the manager.
            if (data == null)
            {
                // Reload the attachment with its data from the attachment manager
                ILongArray attachmentIDToLoad = new LongArrayClass();
                attachmentIDToLoad.Add(_attachment.AttachmentID);
                IEnumAttachment enumAttachment = _attachmentManager.GetAttachmentsByAttachmentIDs(attachmentIDToLoad, false);
                enumAttachment.Reset();
                latestAttachment = enumAttachment.Next();
                // When the id yields nothing, the current attachment is kept, and its data may
                // still be null.
                if (latestAttachment != null)
                {
                    _attachment = latestAttachment;
                }
                data = _attachment.Data;
            }

            // With no data, no file is written and no error is raised.
            if (data != null)
            {
                data.SaveToFile(filePath);
            }
        }

        /// <summary>
        /// Tests whether an object is equal to this instance
        /// </summary>
        /// <param name="obj">The object to test</param>
        /// <returns>true if the two attachments have the same attachment ID</returns>
        public override bool Equals(object obj)
        {
            Attachment attObj = obj as Attachment;
            if (attObj == null)
            {
                return false;
            }
            else
            {
                IAttachment attach = ((Attachment)obj)._attachment;
                // Attachments are equal only by id, so name, size and content are not compared.
                return (this._attachment.AttachmentID == attach.AttachmentID);
            }
        }

        internal IAttachment NativeAttachment
        {
            get
            {
                return _attachment;
            }
        }

        // Dispose methods
        protected virtual void Dispose(Boolean disposing)
        {
            // The flag makes repeated calls, from Dispose or the finalizer, do nothing.
            if (!disposed)
            {
                // Unmanaged
                try { if (_attachment?.Data != null) { Marshal.ReleaseComObject(_attachment.Data); _attachment.Data = null; } } catch { }
                try { if (_attachment != null) { Marshal.ReleaseComObject(_attachment); _attachment = null; } } catch { }
                // The second collection reclaims objects whose finalizers ran during the wait.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                // Note disposing has been done.           
                disposed = true;
            }
        }

        ~Attachment()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Resources are already released, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }
    }
}
