using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using JetBrains.Annotations;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Helper class to manage <see cref="ITableWindow">table windows</see> in ArcMap.
    /// </summary>
    [PublicAPI]
    public sealed class TableWindowManager
    {
        [NotNull] private readonly IApplication _application;
        [CanBeNull] private readonly IDockableWindow _tableDockableWindow;
        [CanBeNull] private readonly ITableDockWindowAdmin _tableDockableWindowAdmin;

        /// <summary>
        /// Creates a new instance of <see cref="TableWindowManager"/>.
        /// </summary>
        /// <param name="application"> The application. </param>
        public TableWindowManager([NotNull] IApplication application)
        {
            _application = application;

            if (_application is null)
                return;

            _tableDockableWindow = ArcGisUtils.FindDockableWindow(_application, typeof(TableDockWindowClass).GUID.ToString(SoldeVik.Utils.Properties.Resources.brj));
            _tableDockableWindowAdmin = _tableDockableWindow.UserData as ITableDockWindowAdmin;
        }

        /// <summary>
        /// Returns <c>true</c> if there are opened table windows in ArcMap, otherwise <c>false</c>.
        /// </summary>
        public bool HasOpenedTableWindows
        {
            get { return GetOpenedTableWindows().Any(); }
        }

        /// <summary>
        /// Closes all opened table windows in ArcMap.
        /// </summary>
        public void CloseAll()
        {
            if (TableDockableWindowAdmin != null)
                TableDockableWindowAdmin.CloseAllTables();
        }

        /// <summary>
        /// Returns a read-only collection of all opened <see cref="ITableWindow"/>'s in ArcMap.
        /// </summary>
        [NotNull]
        public IEnumerable<ITableWindow> GetOpenedTableWindows()
        {
            ISet openTableWindows = null;
            if (TableDockableWindowAdmin != null)
                TableDockableWindowAdmin.FindOpenTableWindows(out openTableWindows);

            if (openTableWindows != null && openTableWindows.Count > 0)
                return EnumExtensionMethods.AsEnumerable(openTableWindows).OfType<ITableWindow>();

            return Enumerable.Empty<ITableWindow>();
        }

        /// <summary>
        /// The <see cref="IDockableWindow"/> for the table dockable window in ArcMap.
        /// </summary>
        [CanBeNull]
        public IDockableWindow TableDockableWindow
        {
            get { return _tableDockableWindow; }
        }

        /// <summary>
        /// The <see cref="ITableDockWindowAdmin"/> for the table dockable window in ArcMap.
        /// </summary>
        [CanBeNull]
        public ITableDockWindowAdmin TableDockableWindowAdmin
        {
            get { return _tableDockableWindowAdmin; }
        }
    }
}
