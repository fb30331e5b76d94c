/*
 * List of target rows with four filters: alive, dead, same faction and targetable. Any setter that
 * changes a value first clears every filter, then applies its own and refreshes, so only one
 * filter is on at a time. Refreshing a row redraws and shows it when it passes the tag, faction
 * and targetable tests, and hides it otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TargetMenuListController : ListController<Target>
{
    public TargetMenuItemController TargetListItemPrefab;

    public event Action<TargetEvent> OnTargetEvent;

    private bool filterByAlive_;
    private bool filterTargetable_;
    private bool filterByFaction_;
    private bool filterByDead_;

    /// <summary>
    /// These are passed as the first and third arguments of Tags.Matches. FilterByDead puts
    /// Graveyard in the first set and FilterByAlive puts it in the second.
    /// </summary>
    private HashSet<PlayerTag> allTagFilter_ = new HashSet<PlayerTag>();
    private HashSet<PlayerTag> noneTagFilter_ = new HashSet<PlayerTag>();

    public bool FilterByAlive
    {
        get { return filterByAlive_; }
        set
        {
            if (filterByAlive_ != value)
            {
                // Setting this to false still clears any other active filter.
                ResetFilter();

                filterByAlive_ = value;
                if (value)
                {
                    noneTagFilter_.Add(PlayerTag.Graveyard);
                }
                else
                {
                    noneTagFilter_.Remove(PlayerTag.Graveyard);
                }

                RefreshList();
            }
        }
    }

    public bool FilterTargetable
    {
        get { return filterTargetable_; }
        set
        {
            if (filterTargetable_ != value)
            {
                ResetFilter();

                filterTargetable_ = value;
                RefreshList();
            }
        }
    }

    public bool FilterByFaction
    {
        get { return filterByFaction_; }
        set
        {
            if (filterByFaction_ != value)
            {
                ResetFilter();

                filterByFaction_ = value;
                RefreshList();
            }
        }
    }

    public bool FilterByDead
    {
        get { return filterByDead_; }
        set
        {
            if (filterByDead_ != value)
            {
                ResetFilter();

                filterByDead_ = value;

                if (value)
                {
                    allTagFilter_.Add(PlayerTag.Graveyard);
                }
                else
                {
                    allTagFilter_.Remove(PlayerTag.Graveyard);
                }
                RefreshList();
            }
        }
    }

    public void ResetFilter()
    {
        allTagFilter_.Clear();
        noneTagFilter_.Clear();
        filterByDead_ = false;
        filterByFaction_ = false;
        filterTargetable_ = false;
        filterByAlive_ = false;

        RefreshList();
    }

    public void AddItem(ActionPanelController actionPanelPrefab, Target data)
    {   
        var item = Instantiate(TargetListItemPrefab);
        item.ActionPanelPrefab = actionPanelPrefab;
        // The row gets only the event's current subscribers; with none, the row keeps its no-op
        // default.
        item.OnTargetEvent += OnTargetEvent;
        var listItem = item.GetComponent<ListItem<Target>>();
        AddListItem(listItem, data);
    }

    public void RefreshList()
    {
        foreach (var item in listItems)
        {
            RefreshListItem(item);
        }
    }

    public void RefreshTarget(int position)
    {
        // Rows are matched by player position, so the position must belong to a row in the list.
        var item = listItems.Find(p => p.Data.Player.Position == position);

        RefreshListItem(item);
    }

    private void RefreshListItem(ListItem<Target> item)
    {
        var targetMenuItem = (TargetMenuItemController)item;

        var includeTag = targetMenuItem.Data.Player.Tags.Matches(allTagFilter_, null, noneTagFilter_);
        // The faction test needs the row's role to be known and to share the local player's
        // faction, so a player whose role is unknown is hidden under this filter.
        includeTag = includeTag && (!filterByFaction_ || (targetMenuItem.Data.Player.CurrentRole != null && targetMenuItem.Data.Player.CurrentRole.Faction == targetMenuItem.Data.GameState.Me.CurrentRole.Faction));
        // Players already among the local player's ability targets pass this test, so a chosen
        // target stays listed even when CanTarget returns false.
        includeTag = includeTag && (!filterTargetable_ || targetMenuItem.Data.GameState.Me.AbilityTargets.Contains(targetMenuItem.Data.Player) || targetMenuItem.Data.GameState.Me.CanTarget(targetMenuItem.Data.GameState, targetMenuItem.Data.Player));

        if (includeTag)
        {
            targetMenuItem.gameObject.SetActive(true);
            // Only visible rows are redrawn; hidden rows keep their last drawn data until they are
            // shown again.
            targetMenuItem.UpdateItem();
        }
        else
        {
            targetMenuItem.gameObject.SetActive(false);
        }
    }
}
