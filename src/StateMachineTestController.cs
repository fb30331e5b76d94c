/*
 * Each submit click creates a new empty GameObject and attaches a StateMachineTest component.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateMachineTestController : MonoBehaviour {
  public Button submitButton;

  public void onSubmitButtonClick() {
    GameObject statemachineTest = new GameObject();
    statemachineTest.AddComponent<StateMachineTest>();
  }
}
