/*
 * Process-wide holder of the recent-files history, created lazily as a singleton and backed by a
 * registry config manager. The path list lives in GxRecentFilesConfig, which is loaded on first
 * access and saved with ApplyChanges after each change made through Add, Remove or Clean. Paths
 * are appended, kept unique and capped at HistoryDeep by dropping the oldest, and enumeration
 * yields them in stored order. Clean also raises OnClean so that subscribed catalog nodes can
 * rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Catalog;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager;

namespace SoldeVik.Common.AL
{
    public sealed class GxRecentFilesManager : IEnumerable<string>
    {
        #region Свойства [2]
        public IConfigManager ConfigManager { get; private set; }
        #endregion

        #region Поля [1/2]

        private EventHandler _onCleanHandler;

        private GxRecentFilesConfig _gxRecentFilesConfig;

        #endregion

        #region Поля [3/3]
        private static volatile GxRecentFilesManager _instance;
        private static readonly object Sync = new object();
        #endregion Поля [3/3]

        #region События

        /// <summary>
        /// Add and remove swap the delegate in a compare-exchange loop. They combine against the
        /// value just read and retry until no other thread replaced it in between, so concurrent
        /// subscriptions are not lost and no lock is taken.
        /// </summary>
        public event EventHandler OnClean
        {
            add
            {
                var newValue = _onCleanHandler;
                while (true)
                {
                    var oldValue = newValue;
                    var combined = oldValue + value;
                    newValue = System.Threading.Interlocked.CompareExchange(ref _onCleanHandler,
                                                                            combined,
                                                                            oldValue);
                    if (ReferenceEquals(newValue, oldValue))
                        break;
                }
            }
            remove
            {
                var newValue = _onCleanHandler;
                while (true)
                {
                    var oldValue = newValue;
                    var reduced = oldValue - value;
                    newValue = System.Threading.Interlocked.CompareExchange(ref _onCleanHandler,
                                                                            reduced,
                                                                            oldValue);
                    if (ReferenceEquals(newValue, oldValue))
                        break;
                }
            }
        }

        #endregion

        #region Конструкторы [1/1]

        private GxRecentFilesManager()
        {
            ConfigManager = new RegistryConfigManager();
        }

        #endregion Конструкторы [1/1]

        #region Свойства [3/5]

        public static GxRecentFilesManager Instance
        {
            get
            {
                // Double-checked creation: the volatile field lets the first check skip the lock,
                // and the second check inside the lock stops a second instance from being built.
                if (_instance == null)
                {
                    lock (Sync)
                    {
                        if (_instance == null)
                        {
                            _instance = new GxRecentFilesManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public GxRecentFilesConfig GxRecentFiles
        {
            get
            {
                // The config is created and loaded on first use and then reused, so later reads do
                // not reload from storage.
                if(_gxRecentFilesConfig == null)
                {
                    _gxRecentFilesConfig = new GxRecentFilesConfig(ConfigManager);
                    _gxRecentFilesConfig.LoadPropertes();
                }

                return _gxRecentFilesConfig;
            }
        }

        public int Count
        {
            get { return GxRecentFiles.Children.Count; }
        }

        public string this[int index]
        {
            get
            {
                return GxRecentFiles.Children[index];
            }
        }

        #endregion Свойства [3/5]

        #region Методы [6]

        /// <summary>
        /// Works on the object's catalog path. A path already present is left in place and nothing
        /// is saved. Example: with HistoryDeep 30 and 30 stored paths, adding a new one gives 31,
        /// and index 0, the oldest, is removed.
        /// </summary>
        public void Add(IGxObject obj)
        {
            var objPath = obj.CreatePath();
            if (!GxRecentFiles.Children.Contains(objPath))
            {
                GxRecentFiles.Children.Add(objPath);
                if (GxRecentFiles.Children.Count > GxRecentFiles.HistoryDeep)
                {
                    GxRecentFiles.Children.RemoveRange(0, GxRecentFiles.Children.Count - GxRecentFiles.HistoryDeep);
                }
                GxRecentFiles.ApplyChanges();
            }
        }

        public void Add(IEnumGxObject objs)
        {
            // Resetting first makes every object in the enumeration get added, not just those
            // after the current position.
            objs.Reset();
            IGxObject obj;
            while ((obj = objs.Next()) != null)
            {
                Add(obj);
            }
        }

        public void Remove(IGxObject obj)
        {
            var objPath = obj.CreatePath();

            // The list is saved only when the path was present.
            if(GxRecentFiles.Children.Contains(objPath))
            {
                GxRecentFiles.Children.Remove(objPath);
                GxRecentFiles.ApplyChanges();
            }
        }

        public void Clean()
        {
            GxRecentFiles.Children.Clear();
            GxRecentFiles.ApplyChanges();
            // The event is raised after the cleared list is saved, so handlers that read the
            // manager see an empty history.
            if (_onCleanHandler != null)
            {
                _onCleanHandler.Invoke(this, EventArgs.Empty);
            }
        }

        public IEnumerator<string> GetEnumerator()
        {
            return GxRecentFiles.Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion Методы [6]
    }
}
