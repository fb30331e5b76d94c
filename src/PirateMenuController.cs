/*
 * Shows three choices with the picked one highlighted; confirming sends the pick to the game
 * service, notifies listeners and destroys the menu.
 */
using System;
using UnityEngine;

public class PirateMenuController : MonoBehaviour {
  public GameObject[] Options;
  public GameObject[] SelectedOptions;
  public GameObject[] Results;
  public GameObject[] ActiveResults;

  private int selection_;

  public Action<int> OnConfirmed = (a) => {};

  public void HandleSelection(int selection) {
    selection_ = selection;
    // Selections run 1 to 3 and map to array index selection-1, so each array needs three entries.
    for(var i = 1; i <= 3; i++) {
      Options[i-1].SetActive(i != selection);
      SelectedOptions[i-1].SetActive(i == selection);
      Results[i-1].SetActive(i != selection);
      ActiveResults[i-1].SetActive(i == selection);
    }
  }

  public void HandleConfirm() {
    GlobalServiceLocator.GameService.PirateSelection(selection_);
    OnConfirmed(selection_);
    Destroy(gameObject);
  }
}
