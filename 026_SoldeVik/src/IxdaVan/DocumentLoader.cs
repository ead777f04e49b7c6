/*
 * Loads a document's attributes and reports results through events rather than return values.
 * ReadAttributes builds and reads a DocumentAttributes, shows and logs any failure, then raises
 * DocumentLoaded. LoadDefragmentedAttributes turns a loaded DocumentAttributes into a string
 * through MxdInfoModelView.Defragment and raises PathChanged with it.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using BriteTra.Resources;
using BriteTra.MxdInfo;

namespace IxdaVan
{
    internal sealed class DocumentLoader
    {
        #region External Events

        public delegate void DocumentLoadedHandler(DocumentAttributes docAtts);
        public delegate void PathChangedHandler(string message);

        public event DocumentLoadedHandler DocumentLoaded;
        public event PathChangedHandler PathChanged;

        #endregion

        #region Handlers

        /// <summary>
        /// The object parameter is converted to a string and used as the file name. DocumentLoaded
        /// is raised on success and on failure alike.
        /// </summary>
        public void ReadAttributes(object objAtts)
        {
            DocumentAttributes documentAttributes = null;
            string mxdFileName = Convert.ToString(objAtts);
            string errorMsg = string.Empty;
            try
            {
                documentAttributes = new DocumentAttributes(mxdFileName);
                documentAttributes.ReadMaps();
            }
            catch (Exception ex)
            {
                errorMsg = string.Format(Resource.FailedReadDocumentAtributes, mxdFileName) + System.Environment.NewLine + ex.Message;

            }
            catch
            {
                // This clause only catches thrown objects that are not Exception, so there is no
                // message to append.
                errorMsg = string.Format(Resource.FailedReadDocumentAtributes, mxdFileName);

            }
            finally
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    System.Windows.MessageBox.Show(errorMsg, Resource.MxdInfo_Caption, MessageBoxButton.OK,
                                                      MessageBoxImage.Error);
                    SoldeVik.IxdaVan.Logging.Logger.Error(errorMsg);
                }
                // The object can be non-null after a failure if the constructor succeeded but
                // ReadMaps threw, so Initialize still runs on a partly read object.
                if (documentAttributes != null)
                    documentAttributes.Initialize();

                // Subscribers receive null when the constructor itself failed, and must handle
                // that case.
                this.RaiseDocumentLoaded(documentAttributes);
            }

        }

        public void LoadDefragmentedAttributes(object objDoc)
        {
            // The "as" cast gives null for any argument that is not a DocumentAttributes, and that
            // null is passed straight to Defragment.
            string xmlDocAtts = MxdInfoModelView.Defragment(objDoc as DocumentAttributes);
            this.RaisePathChanged(xmlDocAtts);
        }

        #endregion

        #region Send Events

        private void RaiseDocumentLoaded(DocumentAttributes docAtts)
        {
            // A null check keeps the raise from throwing when no handler is attached.
            if (this.DocumentLoaded != null)
            {
                this.DocumentLoaded(docAtts);
            }
        }
        private void RaisePathChanged(string docAtts)
        {
            if (this.PathChanged != null)
            {
                this.PathChanged(docAtts);
            }
        }

        #endregion
    }
}
