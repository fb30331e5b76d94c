/*
 * Fills the role list from a given list of roles by cloning a template that Start hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsRoleListController : ListController<Achievements.Role>
{
  public AchievementsRoleButton roleButtonTemplate;

  void Start()
  {
    roleButtonTemplate.gameObject.SetActive(false);
  }

  public void SetRoles(List<Achievements.Role> roles)
  {
    SetListData(roles, roleButtonTemplate);
  }
}
