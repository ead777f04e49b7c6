/*
 * Shows a dockable list of actions split into two groups: favorites, and the most executed
 * non-favorite enabled actions, capped by a per-user count that defaults to 10. PrepareToShow
 * rebuilds both groups from the shared _groupsOfActions table. After that, ActionPropertyChanged
 * keeps them current from action events, moving work onto the UI thread first. Every scan of that
 * table takes the outer lock and then each namespace lock, in that order. A context-menu entry
 * removes favorites, shown only when every selected row is a favorite.
 */
using DorbeLia.AL;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

namespace DorbeLia.UI.DockableWindows
{
    public class DorbeLiaDockableFavorite : DorbeLiaDockable
    {
        private readonly Image _imageRemoveFav;

        private readonly string _groupNameFavorites;
        private readonly string _groupNameMostFrequentlyExecuted;

        private readonly string _menuItemRemFromFavoritesText;

        private int _numberOfDisplayedActions;

        private ToolStripItem _menuItemRemFromFavorites;

        /// <summary>
        /// Liste des actions favorites
        /// </summary>
        private readonly ListViewGroup _group;

        /// <summary>
        /// Liste des actions les plus souvent exécutées
        /// </summary>
        private readonly ListViewGroup _groupMostFrequentlyExecuted;

        /// <summary>
        /// Name must be set before LoadNumberOfDisplayedActions runs, because the setting is read
        /// under this.Name. Each resource string falls back to a literal when the resource is
        /// missing.
        /// </summary>
        public DorbeLiaDockableFavorite()
        {
            Name = "DorbeLiaWindowFavorite";

            _numberOfDisplayedActions = 10;

            var rm = new System.ComponentModel.ComponentResourceManager(typeof(DorbeLiaFavorite));
            _menuItemRemFromFavoritesText = rm.GetString("removeFromFavoritesToolStripMenuItem.Text") ?? "Remove from favorites";
            _groupNameFavorites = rm.GetString(">>visibleMenu >> GroupFavorites") ?? "-= Favorites =-";
            _groupNameMostFrequentlyExecuted = rm.GetString(">>visibleMenu >> GroupFrequentlyExecuted") ?? "-= Frequently executed =-";
            _imageRemoveFav = rm.GetObject("imageRemoveFav") as Image;

            AddNewGroupInView(this._groupNameFavorites);
            AddNewGroupInView(this._groupNameMostFrequentlyExecuted);

            _group = ActionList.Groups[this._groupNameFavorites];
            _groupMostFrequentlyExecuted = ActionList.Groups[this._groupNameMostFrequentlyExecuted];

            InitializeListViewMenu();
            LoadNumberOfDisplayedActions();
        }

        /// <summary>
        /// Charge depuis la configuration utilisateur le nombre d'actions les plus exécutées à afficher
        /// </summary>
        private void LoadNumberOfDisplayedActions()
        {
            // The default of 10 is passed along, and the field keeps its constructor value of 10
            // when null comes back.
            var fnConfig = ConfigurationManager.LoadSettings(ConfigurationType.User, this.Name, "NumberOfDisplayedActions", 10);
            if (fnConfig != null) _numberOfDisplayedActions = (int) fnConfig;
        }

        /// <summary>
        /// Ajoute le menu contextuel ("Supprimer des favoris"), mais ne configure pas l'affichage
        /// de celui-ci (c'est fait dans l'<see cref="LVContextMenu_Opening"/>)
        /// </summary>
        private void InitializeListViewMenu()
        {
            _menuItemRemFromFavorites = new ToolStripMenuItem(_menuItemRemFromFavoritesText, _imageRemoveFav);
            _menuItemRemFromFavorites.Click += miRemFav_Click;

            // Index 2 is valid whenever Count is at least 2; with exactly 2 items it appends at
            // the end.
            if (LVContextMenu.Items.Count > 1)
                LVContextMenu.Items.Insert(2, _menuItemRemFromFavorites);
            else
                LVContextMenu.Items.Add(_menuItemRemFromFavorites);

            LVContextMenu.Opening += LVContextMenu_Opening;
        }


        /// <summary>
        /// Implémente la logique d'affichage du menu contextuel ("Supprimer des favoris")
        /// </summary>
        /// <remarks>Le menu s'affiche uniquement si toutes les actions sélectionnées sont favorites</remarks>
        private void LVContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the entry's visibility is set; e is never cancelled, so the rest of the menu
            // still opens.
            if (ActionList.SelectedItems.Count <= 0)
            {
                _menuItemRemFromFavorites.Visible = false;
                return;
            }

            // One non-favorite in the selection hides the entry; if all selected rows are
            // favorites, the loop ends and the entry is shown.
            foreach (ListViewItem lvi in ActionList.SelectedItems)
            {
                var action = (SoldeVikAction)lvi.Tag;
                if (action.IsFavorite) continue;

                _menuItemRemFromFavorites.Visible = false;
                return;
            }

            _menuItemRemFromFavorites.Visible = true;
        }

        /// <summary>
        /// Retire des favoris l'ensemble des actions sélectionnées dans la fenêtre
        /// </summary>
        private void miRemFav_Click(object sender, EventArgs e)
        {
            // The loop runs backward because each Remove shrinks SelectedItems, and a forward
            // index would skip rows. The row is removed here because ActionPropertyChanged ignores
            // Favorite changes once the action is no longer a favorite.
            for (var i = ActionList.SelectedItems.Count - 1; i >= 0; i--)
            {
                var lvi = ActionList.SelectedItems[i];
                var action = (SoldeVikAction)lvi.Tag;
                action.IsFavorite = false;
                lvi.Remove();
            }
        }

        protected override void PrepareToShow()
        {
            try
            {
                // BeginUpdate/EndUpdate sit in try/finally so drawing resumes even if a step
                // throws.
                ActionList.BeginUpdate();

                // Nettoyage des actions présentes dans la liste qui ne sont plus actives ou plus considérées
                // comme "favoris"
                for (var i = ActionList.Items.Count - 1; i >= 0; i--)
                {
                    // Rows in the frequent group hold non-favorites, so this pass clears that
                    // whole group; ReorganizeMostFrequentlyExecute rebuilds it below.
                    var lvi = ActionList.Items[i].Tag as SoldeVikAction;
                    if (!lvi.Enabled || !lvi.IsFavorite) ActionList.Items.RemoveAt(i);
                }

                lock (_groupsOfActions)
                {
                    foreach (var namespaceGroup in _groupsOfActions.Values)
                    {
                        // Lock order is outer table, then namespace, the same as in
                        // ReorganizeMostFrequentlyExecute.
                        lock (namespaceGroup)
                        {
                            foreach (var action in namespaceGroup.Values)
                            {
                                if (action.IsFavorite)
                                    AddNewActionInView(action, _groupNameFavorites);
                            }
                        }
                    }
                }

                ReorganizeMostFrequentlyExecute();
            }
            finally
            {
                ActionList.EndUpdate();
            }
        }

        protected override void ActionPropertyChanged(object sender, SoldeVikActionPropertyChangedEventArgs e)
        {
            // A null argument is logged and dropped.
            if (e == null) {
                Logger.Debug("Something went wrong");
                return;
            }

            // Calls from other threads are sent to the UI thread with the synchronous Invoke, then
            // return so the event is handled only once.
            if (InvokeRequired)
            {
                EventHandler<SoldeVikActionPropertyChangedEventArgs> eventIsFavoriteChanged = ActionPropertyChanged;
                Invoke(eventIsFavoriteChanged, sender, e);
                return;
            }

            switch (e.Type)
            {
                case SoldeVikActionPropertyType.Enabled:
                    if ((bool) e.NewValue) ActionAddedSafe(e);
                    else ActionRemovedSafe(e);
                    break;
                case SoldeVikActionPropertyType.Favorite:
                    // Favorite changes are handled only while the action is still a favorite;
                    // NewValue then picks add or remove.
                    if (!e.Action.IsFavorite) break;
                    if ((bool) e.NewValue) ActionAddedSafe(e);
                    else ActionRemovedSafe(e);
                    break;
                case SoldeVikActionPropertyType.RaiseCount:
                    // NewValue holds the new count as a long.
                    ReorganizeMostFrequentlyExecute((long) e.NewValue);
                    break;
            }
        }

        private void ReorganizeMostFrequentlyExecute(long raiseCount)
        {
            // Rebuilds only if some shown frequent row has a lower count. With shown counts 5, 7
            // and 9, a count of 4 changes nothing, while 6 beats 5 and triggers a rebuild. With an
            // empty group, Any is false and nothing is rebuilt.
            if (!_groupMostFrequentlyExecuted.Items.OfType<ListViewItem>().Any(e => ((SoldeVikAction) e.Tag).RaiseCount < raiseCount)) return;
            ReorganizeMostFrequentlyExecute();
        }

        private void ReorganizeMostFrequentlyExecute()
        {
            try
            {
                // Snapshot of the rows shown now. Rows that stay in the top list are taken out of
                // it, and the rest are removed at the end.
                List<ListViewItem> listItemsFrequent = new List<ListViewItem>(_groupMostFrequentlyExecuted.Items.OfType<ListViewItem>());
                lock (_groupsOfActions)
                {
                    var byRaiseCount = new List<KeyValuePair<long, SoldeVikAction>>();
                    foreach (var namespaceGroup in _groupsOfActions.Values)
                    {
                        lock (namespaceGroup)
                        {
                            foreach (var action in namespaceGroup.Values)
                            {
                                // An action that throws while being read is logged and skipped, so
                                // one bad action does not stop the rebuild.
                                try
                                {
                                    if (action.IsFavorite || !action.Enabled) continue;
                                    var i = new KeyValuePair<long, SoldeVikAction>(action.RaiseCount, action);
                                    byRaiseCount.Add(i);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                }
                            }
                        }
                    }
                    // Comparing B to A sorts by count in descending order. List.Sort is not
                    // stable, so actions with equal counts come in no fixed order.
                    byRaiseCount.Sort(delegate (KeyValuePair<long, SoldeVikAction> A, KeyValuePair<long, SoldeVikAction> B)
                    {
                        return B.Key.CompareTo(A.Key);
                    });
                    var i2 = 0;
                    foreach (var action in byRaiseCount)
                    {
                        // The post-increment lets entries 0 to N-1 through; with N = 10 the
                        // eleventh breaks. With N = 0 nothing is added and every old row is
                        // removed.
                        if (i2++ >= _numberOfDisplayedActions) break;
                        if (_groupMostFrequentlyExecuted.Items.ContainsKey(action.Value.Name))
                        {
                            // A row already present is kept. The lookup uses the action's Name as
                            // the item key over the whole list.
                            listItemsFrequent.Remove(ActionList.Items[action.Value.Name]);
                            continue;
                        }
                        AddNewActionInView(action.Value, _groupNameMostFrequentlyExecuted);
                    }
                    listItemsFrequent.ForEach(delegate (ListViewItem lvi)
                    {
                        lvi.Remove();
                    });
                }
            }
            finally
            {
                // Runs in finally so the list is re-sorted even after an exception. This method
                // does not call BeginUpdate; PrepareToShow and ActionAddedSafe wrap it in one.
                ActionList.Sort();
            }
        }

        private void ActionAddedSafe(SoldeVikActionPropertyChangedEventArgs e)
        {
            try
            {
                ActionList.BeginUpdate();
                AddNewActionInView(e.Action, _groupNameFavorites);

                // If the action also sits in the frequent group, that group is rebuilt under its
                // filter; otherwise a re-sort is enough.
                if (_groupMostFrequentlyExecuted.Items.ContainsKey(e.Action.Name))
                    ReorganizeMostFrequentlyExecute();
                else
                    ActionList.Sort();
            }
            finally
            {
                ActionList.EndUpdate();
            }
        }

        private void ActionRemovedSafe(SoldeVikActionPropertyChangedEventArgs e)
        {
            try
            {
                ActionList.BeginUpdate();
                // Scans the favorites group backward and stops at the first row whose action Name
                // matches.
                for (var i = _group.Items.Count - 1; i >= 0; i--)
                {
                    var action = _group.Items[i].Tag as SoldeVikAction;
                    if (!string.Equals(action.Name, e.Action.Name))
                        continue;

                    _group.Items[i].Remove();
                    // The removed action's count is passed on, so it can re-enter the frequent
                    // group if it beats a shown row: count 8 against shown 3, 5 and 9 triggers a
                    // rebuild.
                    ReorganizeMostFrequentlyExecute(action.RaiseCount);
                    break;
                }
            }
            finally
            {
                ActionList.EndUpdate();
            }
        }
    }
}
