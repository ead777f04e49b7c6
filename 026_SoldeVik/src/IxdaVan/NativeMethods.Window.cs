/*
 * Hosts catalog views under one parent window and shows at most one of them at a time. Views are
 * added as entries, attached to the parent with the stored show command, then switched by
 * FocusView, which hides and deactivates every entry before activating and showing the one whose
 * class id matches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace IxdaVan
{
    class CatalogViewHost
    {
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        private IntPtr m_parent;
        private int m_showCommand;
        /// <summary>
        /// -1 means no view has been focused yet; FocusView keeps the previous index when no entry
        /// matches.
        /// </summary>
        private int m_activeIndex = -1;
        private List<CatalogViewEntry> m_viewDataList = new List<CatalogViewEntry>();

        public CatalogViewHost(IntPtr parent)
        {
            m_parent = parent;
        }

        public void SetShowCommand(int showCommand)
        {
            m_showCommand = showCommand;
        }

        public void AddView(IGxView view, IntPtr h, IApplication c)
        {
            // The show command is copied into each entry when it is added, so SetShowCommand must
            // come first to apply to that view.
            m_viewDataList.Add(new CatalogViewEntry(view, h, m_showCommand, c));
        }

        public void FocusView(IGxView view)
        {
            for (int i = 0; i < m_viewDataList.Count; i++)
            {
                // Later matches overwrite earlier ones, so with duplicate class ids the last
                // matching entry becomes active.
                if (((IUID)m_viewDataList[i].ClassId).Compare(view.ClassID))
                    m_activeIndex = i;

                ShowWindow(m_viewDataList[i].View.Handle, m_hiddenState);
                m_viewDataList[i].Deactivate();
            }

            if (m_activeIndex >= 0)
            {
                m_viewDataList[m_activeIndex].Activate();
                ShowWindow(m_viewDataList[m_activeIndex].View.Handle, m_shownState);
            }
        }

        public void FocusViewAt(int index)
        {
            // The index must fall within the list, or the List indexer throws.
            this.FocusView(m_viewDataList[index].GxView);
        }

        public void AttachViews()
        {
            for (int i = 0; i < m_viewDataList.Count; i++)
            {
                m_viewDataList[i].View.Attach(m_parent, m_showCommand);
            }
        }

        public int ActiveIndex
        {
            get
            {
                return m_activeIndex;
            }
        }

        /// <summary>
        /// These are Win32 ShowWindow commands: 0 hides a window, and 5 shows it at its current
        /// size and position.
        /// </summary>
        private static int m_hiddenState = 0;
        private static int m_shownState = 5;
    }
}
