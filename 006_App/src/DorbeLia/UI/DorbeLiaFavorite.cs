/*
 * Shows a navigator list with two groups: actions the user marked as favorites, and a "recently
 * used" group of the most-raised other actions. PrepareToShow fills both groups, and
 * ActionPropertyChanged keeps them current as actions change. UpdateRecommendations rebuilds the
 * recently used group under locks on the shared _groupsOfActions dictionary. A context-menu entry
 * clears the favorite flag on the selected actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using SoldeVik.Utils;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.AL;
using DorbeLia.AL;

namespace DorbeLia.UI
{
  public class DorbeLiaFavorite : DorbeLia
  {
    #region Constants
    private const string SETTING_NAME = "Favorite";
    #endregion

    #region Fields
    private readonly Image favoriteImage;
    private readonly string favoriteString;
    private readonly string recentlyUsedString;
    private readonly string favoriteMenuString;

    /// <summary>
    /// Maximum number of actions kept in the recently used group; LoadSettings may replace the
    /// default of 10 with a stored user setting.
    /// </summary>
    private int recommendationCount = 10;
    private ToolStripItem favoriteMenuItem = null;

    private readonly ListViewGroup recommendationGroup;
    private readonly ListViewGroup recentlyUsedGroup;
    #endregion

    #region Initialization
    public DorbeLiaFavorite()
    {
      this.InitializeComponent();
      this.Name = "DorbeLiaFavorite";
      this.recommendationCount = 10;

      var resources = new ComponentResourceManager(typeof(DorbeLiaFavorite));

      // The menu text and the favorite group title both read the same "favorite" resource key.
      this.favoriteMenuString = resources.GetString("favorite") ?? @"Favorite";
      this.favoriteString = resources.GetString("favorite") ?? @"Favorite";
      this.recentlyUsedString = resources.GetString("recentlyUsed") ?? @"Recently used";
      this.favoriteImage = resources.GetObject("favorite") as Image;

      this.AddNewGroupInView(this.favoriteString);
      this.AddNewGroupInView(this.recentlyUsedString);

      // Groups are looked up by the header text just passed to AddNewGroupInView, so both strings
      // must stay unique.
      this.recommendationGroup = this.ActionList.Groups[this.favoriteString];
      this.recentlyUsedGroup = this.ActionList.Groups[this.recentlyUsedString];

      this.InitFavoriteMenuItem();
      this.LoadSettings();
    }

    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(DorbeLiaFavorite));
      this.SuspendLayout();
      resources.ApplyResources(this, "ResourceRoot");
      this.Name = "FavoriteNavigator";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private void LoadSettings()
    {
      var setting = ConfigurationManager.LoadSettings(ConfigurationType.User, 
                                                      this.Name, 
                                                      SETTING_NAME, 
                                                      10);
      // A null setting keeps the constructor's value of 10.
      if (setting != null) this.recommendationCount = (int)setting;
    }

    private void InitFavoriteMenuItem()
    {
      this.favoriteMenuItem = new ToolStripMenuItem(this.favoriteMenuString, this.favoriteImage);
      this.favoriteMenuItem.Click += this.ToggleFavoriteForSelectedActions;

      // With more than one existing entry, the item goes at index 2; otherwise it is appended to
      // the end.
      if (this.LVContextMenu.Items.Count > 1) this.LVContextMenu.Items.Insert(2, this.favoriteMenuItem);
      else this.LVContextMenu.Items.Add(this.favoriteMenuItem);

      this.LVContextMenu.Opening += this.LVContextMenu_Opening;
    }
    #endregion

    #region Events
    private void LVContextMenu_Opening(object sender, CancelEventArgs e)
    {
      // The entry is shown only when something is selected and every selected action is already a
      // favorite, which is the only case its click handler applies to.
      if (this.ActionList.SelectedItems.Count <= 0) {
        this.favoriteMenuItem.Visible = false;
      } else if (this.ActionList.SelectedItems.Cast<ListViewItem>().Any(item => !((SoldeVikAction)item.Tag).IsFavorite)) {
        this.favoriteMenuItem.Visible = false;
      } else {
        this.favoriteMenuItem.Visible = true;
      }
    }

    private void ToggleFavoriteForSelectedActions(object sender, EventArgs eventArgs)
    {
      // Walks backwards because item.Remove() shrinks SelectedItems while the loop runs.
      for (var i = this.ActionList.SelectedItems.Count - 1; i >= 0; i--) {
        var item = this.ActionList.SelectedItems[i];
        var action = (SoldeVikAction)item.Tag;
        const bool currentFavoriteValue = false;
        action.IsFavorite = currentFavoriteValue;
        item.Remove();
      }
    }
    #endregion

    #region Overrides
    protected override void PrepareToShow()
    {
      try {
        this.ActionList.BeginUpdate();
        // Drops every item that is disabled or not a favorite, including the current recently used
        // entries. UpdateRecommendations below re-adds the ones that still qualify.
        for (var i = this.ActionList.Items.Count - 1; i >= 0; i--) {
          var action = this.ActionList.Items[i].Tag as SoldeVikAction;
          if (!action.Enabled || !action.IsFavorite) this.ActionList.Items.RemoveAt(i);
        }

        // Locks the outer dictionary and then each inner collection, the same order
        // UpdateRecommendations uses.
        lock (this._groupsOfActions) {
          foreach (var groupActions in this._groupsOfActions) {
            var actions = groupActions.Value;
            lock (actions) {
              foreach (var actionPair in actions) {
                if (actionPair.Value.IsFavorite) this.AddNewActionInView(actionPair.Value, this.favoriteString);
              }
            }
          }
        }

        this.UpdateRecommendations();
      }
      finally {
        this.ActionList.EndUpdate();
      }
    }

    protected override void ActionPropertyChanged(object sender, SoldeVikActionPropertyChangedEventArgs e)
    {
      if (e == null) { Logger.Debug("Null argument exception"); return; }

      // Property changes can arrive on another thread, so the call is re-run on the control's UI
      // thread before any list item is touched.
      if (this.InvokeRequired) {
        var method = new EventHandler<SoldeVikActionPropertyChangedEventArgs>(this.ActionPropertyChanged);
        this.Invoke(method, new[] { sender, e });
        return;
      }

      switch (e.Type) {
        case SoldeVikActionPropertyType.IsFavorite:
          if ((bool)e.NewValue) this.ReviewRaiseCount(e);
          else this.RemoveActionInView(e);
          break;
        case SoldeVikActionPropertyType.RaiseCount:
          if (e.Action.IsFavorite) {
            if ((bool)e.NewValue) this.ReviewRaiseCount(e);
            else this.RemoveActionInView(e);
          }
          break;
        case SoldeVikActionPropertyType.LastCallRaise:
          this.ReviewRaiseCount((long)e.NewValue);
          break;
      }
    }

    /// <summary>
    /// Rebuilds recommendations only if some shown recent item has a lower raise count than the new
    /// value. For example, shown counts 5 and 7 with a new value of 6 give 5 &lt; 6, so it
    /// rebuilds. An empty group never triggers a rebuild.
    /// </summary>
    private void ReviewRaiseCount(long newRaiseCount)
    {
      var isActionRecommend = false;
      foreach (ListViewItem item in this.recentlyUsedGroup.Items) {
        var action = (SoldeVikAction)item.Tag;
        if (action.RaiseCount >= newRaiseCount) continue;
        isActionRecommend = true;
        break;
      }

      if (isActionRecommend) this.UpdateRecommendations();
    }

    private void UpdateRecommendations()
    {
      try {
        var sortedActions = new List<KeyValuePair<long, SoldeVikAction>>();
        var itemsToRemove = new List<ListViewItem>();

        // Every current recent item starts out marked for removal. An item is taken off this list
        // only if it survives the ranking below.
        foreach (ListViewItem item in this.recentlyUsedGroup.Items) itemsToRemove.Add(item);

        lock (this._groupsOfActions) {
          foreach (var groupActions in this._groupsOfActions) {
            var actions = groupActions.Value;
            lock (actions) {
              foreach (var actionPair in actions) {
                try {
                  // Favorites and disabled actions never become recommendations. A failure reading
                  // one action is logged, and the scan continues.
                  if (actionPair.Value.IsFavorite || !actionPair.Value.Enabled) continue;
                  var pair = new KeyValuePair<long, SoldeVikAction>(actionPair.Value.RaiseCount, actionPair.Value);
                  sortedActions.Add(pair);
                }
                catch (Exception ex) {
                  Logger.Error(ex);
                }
              }
            }
          }

          // Sorts by raise count, highest first.
          sortedActions.Sort((e1, e2) => e2.Key.CompareTo(e1.Key));

          var count = 0;
          foreach (var actionPair in sortedActions) {
            // The post-increment check lets exactly recommendationCount entries through. With a
            // count of 10, entries 0 to 9 are handled, and the 11th pass breaks.
            if (count++ >= this.recommendationCount) break;
            // An action that is already shown is kept rather than added again. Any action that is
            // not yet shown is added to the recently used group.
            if (this.recentlyUsedGroup.Items.ContainsKey(actionPair.Value.Name)) itemsToRemove.Remove(this.ActionList.Items[actionPair.Value.Name]);
            else this.AddNewActionInView(actionPair.Value, this.recentlyUsedString);
          }

          foreach (var item in itemsToRemove) item.Remove();
        }
      }
      finally {
        // Runs even if the rebuild throws, so the list is re-sorted after partial changes.
        this.ActionList.Sort();
      }
    }

    private void ReviewRaiseCount(SoldeVikActionPropertyChangedEventArgs e)
    {
      try {
        this.ActionList.BeginUpdate();
        this.AddNewActionInView(e.Action, this.favoriteString);

        // If the new favorite was listed as a recommendation, the group is rebuilt so that it
        // loses that entry and another action fills the slot.
        if (this.recentlyUsedGroup.Items.ContainsKey(e.Action.Name)) this.UpdateRecommendations();
        else this.ActionList.Sort();
      }
      finally {
        this.ActionList.EndUpdate();
      }
    }

    private void RemoveActionInView(SoldeVikActionPropertyChangedEventArgs e)
    {
      try {
        this.ActionList.BeginUpdate();
        // Searches only the favorite group from the end. It stops after the first item whose
        // action name matches.
        for (var i = this.recommendationGroup.Items.Count - 1; i >= 0; i--) {
          var item = this.recommendationGroup.Items[i];
          var action = item.Tag as SoldeVikAction;
          if (!string.Equals(action.Name, e.Action.Name)) continue;
          this.recommendationGroup.Items[i].Remove();
          // The removed action may now outrank a shown recommendation, so its raise count is
          // checked against the recently used group.
          this.ReviewRaiseCount(action.RaiseCount);
          break;
        }
      }
      finally {
        this.ActionList.EndUpdate();
      }
    }
    #endregion
  }
}
