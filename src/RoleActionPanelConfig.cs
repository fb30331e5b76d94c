/*
 * Editor asset that pairs role ids with action panel prefabs next to a default prefab;
 * CreateAssetMenu adds it to Unity's asset creation menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class RoleActionPanelConfig : ScriptableObject {
  public ActionPanelController ActionPanelDefaultPrefab;
  public List<ActionPanelItem> ActionPanelPrefabs;

  [Serializable]
  public class ActionPanelItem {
    public int RoleId;
    public ActionPanelController ActionPanelPrefab;
  }
}
