/*
 * A Metro window that shows system information in a rich text control and lets the user copy it to
 * the clipboard or save it to a file. Copying uses the current selection if there is one.
 * Otherwise it puts the whole document on the clipboard as both RTF and Unicode text, and it
 * reports failures in a dialog. Saving picks RTF or plain text from the chosen file extension.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaktionslogik für SystemInformationWindow.xaml
    /// </summary>
    public partial class XtSystemInformationWindow : MetroWindow
    {
        #region Construction

        public XtSystemInformationWindow()
        {
            // Set before InitializeComponent so that XAML formatting and bindings use the current
            // culture instead of the WPF default language.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();
        }

        #endregion Construction

        #region Event Handling

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Styling runs after base initialization and reuses the color scheme held by
            // AboutWindow.ColorScheme.
            XtUIManager.ApplySpecificStyle(this, AboutWindow.ColorScheme);
        }

        private void SaveToClipboard_Button_Click(object sender, RoutedEventArgs e)
        {
            // A non-empty selection is copied through the control's own Copy, and the rest of the
            // handler is skipped.
            if (!InfoControl.Selection.IsEmpty)
            {
                InfoControl.Copy();
                return;
            }

            var doc = InfoControl.Document;

            if (doc == null)
                return;

            bool ok = false;

            try
            {
                var dataObj = new DataObject();

                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                string text;

                // Let's be clear about what we want copied.
                // First, we want the RTF
                if (range.CanSave(DataFormats.Rtf))
                {
                    using (var rtfMemoryStream = new MemoryStream())
                    {
                        range.Save(rtfMemoryStream, DataFormats.Rtf);
                        // Save leaves the stream at its end, so the position is rewound; otherwise
                        // ReadToEnd would return an empty string.
                        rtfMemoryStream.Position = 0;
                        using (var rtfStreamReader = new StreamReader(rtfMemoryStream))
                        {
                            string rtf = rtfStreamReader.ReadToEnd();
                            dataObj.SetText(rtf, TextDataFormat.Rtf);
                        }
                    }
                }

                // Second, the plain text
                text = Encoding.Unicode.GetString(Encoding.Convert(Encoding.UTF8, Encoding.Unicode, Encoding.UTF8.GetBytes(range.Text)));
                // Offering plain text alongside RTF lets targets that cannot paste RTF still
                // receive the content.
                dataObj.SetText(text, TextDataFormat.UnicodeText);

                // A SecurityException from the demand is swallowed, so the clipboard write below
                // is attempted in every case.
                GetClipboardPermissions();
                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(dataObj, true);
            }
            catch (Exception ex)
            {
                // The ok flag is set only here, so the error dialog below appears only when
                // building or setting the clipboard data threw.
                ok = true;
                Logger.Error(ex, "Error setting data object to clipboard");
            }

            if (ok)
                DialogManager.ShowMessageAsync(this, Properties.Resources.XtWizard_GeneralError_Title, Properties.Resources.XtSystemInformationWindow_CopyToClipboardError, MessageDialogStyle.Affirmative, new MetroDialogSettings() { ColorScheme = MetroDialogColorScheme.Accented });
        }

        private void GetClipboardPermissions()
        {
            try
            {
                var permission = new UIPermission(UIPermissionClipboard.AllClipboard);
                permission.Demand();
            }
            catch (SecurityException)
            {

            }
        }

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // An event already handled elsewhere is ignored, and marking it handled stops other
            // handlers from also acting on it.
            if (e.Handled)
                return;
            
            e.Handled = true;
            Close();
        }

        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Close is always available.
            e.CanExecute = true;
            e.Handled = true;
        }

     

        private void SaveToFile_Click(object sender, RoutedEventArgs e)
        {
            var doc = InfoControl.Document;

            if (doc == null)
                return;

            SaveFileDialog saveFileDlg = new SaveFileDialog
            {
                Filter = Properties.Resources.XtSystemInformationWindow_SaveToFileFilter
            };

            bool? saveResult = saveFileDlg.ShowDialog(this);

            // ShowDialog returns false or null on cancel, and both end the handler without
            // creating a file.
            if (saveResult != true) 
                return;

            TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);

            // File.Create overwrites an existing file; if the extension matches neither resource
            // value, the file is still created but left empty.
            using (FileStream fileStream = File.Create(saveFileDlg.FileName))
            {
                string fileExt = Path.GetExtension(saveFileDlg.FileName);
                if (FileExtensions.Equals(fileExt, Properties.Resources.XtSystemInformationWindow_RTFExtension))
                    range.Save(fileStream, DataFormats.Rtf);
                else if (FileExtensions.Equals(fileExt, Properties.Resources.XtSystemInformationWindow_TextExtension))
                    range.Save(fileStream, DataFormats.Text);
            }
        }

        #endregion
    }
}
