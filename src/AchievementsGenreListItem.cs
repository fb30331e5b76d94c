/*
 * One collapsible genre row whose button toggles expansion. While it is expanded, the
 * AchievementsRoleListController on the same GameObject lists the genre's roles. Clicks raise item
 * activation so the owning panel can collapse other genres, and role choices are passed on through
 * onRoleSelected.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AchievementsGenreListItem : ListItem<Achievements.Genre>
{
  public AchievementsGenreButton genreButton;
  /// <summary>
  /// Defaults to an empty delegate, so a role pick with no subscriber does nothing.
  /// </summary>
  public Action<Achievements.Role> onRoleSelected = a => { };
  private AchievementsRoleListController roleListController;

  private bool expanded_;
  public bool Expanded {
    get { return expanded_; }
  }

  void Start()
  {
    // Assigned only in Start, so SetRoles calls made before Start skip the role list.
    roleListController = GetComponent<AchievementsRoleListController>();
    if (roleListController != null) {
      roleListController.OnItemChosen += (index, role) => {
        if (onRoleSelected != null) {
					onRoleSelected(role);
				}
      };
    }
    
    genreButton.GetComponent<Button>().onClick.AddListener(OnGenreButtonClick);
  }

  private void OnGenreButtonClick()
  {
    expanded_ = !expanded_;
    RaiseOnItemActivated();
    SetRoles();
  }

  protected override void OnDataSet(Achievements.Genre data)
  {
    genreButton.SetData(data);
    SetRoles();
  }

  public void CollapseGenre()
  {
    expanded_ = false;
    SetRoles();
  }

  private void SetRoles()
  {
    if (roleListController != null) {
      // Passes the genre's roles only while expanded and while Data is set; otherwise it passes
      // null.
      roleListController.SetRoles((expanded_ ? Data != null ? Data.roles : null : null));
    }
  }
}
