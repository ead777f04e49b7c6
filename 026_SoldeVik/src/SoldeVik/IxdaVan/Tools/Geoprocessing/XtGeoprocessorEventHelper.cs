/*
 * Acts as a COM-visible geoprocessor event sink that rewrites the text of error messages as they
 * are added. When the UI language matches and an error description contains a looked-up marker,
 * the description is replaced by a message read from ToolMessageFiles. If none is available, it is
 * cut to the text after the marker. All other geoprocessor events are ignored.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.Geoprocessing
{
    /// <summary>
    /// The fixed ProgId and Guid identify this sink when it is registered with and created through
    /// COM.
    /// </summary>
    [ProgId("SoldeVik.IxdaVan.Tools.Geoprocessing.XtGeoprocessorEventHelper")]
    [ComVisible(true)]
    [Guid("5A0A1E3E-6198-4836-AFF1-76E56487C478")]
    public sealed class XtGeoprocessorEventHelper : IGeoProcessorEvents
    {
        private const string MessageTag = "<msg>";

        /// <exclude />
        void IGeoProcessorEvents.OnMessageAdded(IGPMessage gpMessage)
        {
            if (gpMessage == null)
                return;

            // Non-matching UI languages and non-error messages leave the description untouched.
            if (ToolMessageFiles.IsUiLanguageMatch())
            {
                if (gpMessage.IsError())
                {
                    string description = gpMessage.Description;

                    if (!string.IsNullOrEmpty(description))
                    {
                        int index;
                        
                        // The marker is searched case-insensitively; descriptions without it are
                        // left unchanged.
                        if ((index = description.IndexOf(StringLookup.Decrypt("", 58382), StringComparison.OrdinalIgnoreCase)) >= 0)                        
                        {
                            string replacementTitle = ToolMessageFiles.ReadMessageFile();
                            
                            // Reading the message file deletes it, so a stored message replaces
                            // only one description. Without one, the text from seven characters
                            // past the marker's start is kept.
                            gpMessage.Description =
                                string.IsNullOrEmpty(replacementTitle) ? description.Substring(index + 7) : replacementTitle;                            
                        }
                    }
                }
            }
        }

        /// <exclude />
        void IGeoProcessorEvents.ToolboxChange()
        {
        }

        /// <exclude />
        void IGeoProcessorEvents.PostToolExecute(IGPTool tool, IArray values, int result, IGPMessages gpMessages)
        {
        }

        /// <exclude />
        void IGeoProcessorEvents.PreToolExecute(IGPTool tool, IArray values, int processID)
        {
        }
    }
}
