/*
 * After services initialize, spawns fifteen character prefab instances as children of this object,
 * each loaded with character data built from its loop index, and keeps them in a list. The public
 * animation methods then switch every spawned character to idle, walking forward or walking
 * backward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// DO NOT REUSE.
// THIS IS OLD GARBAGE CODE. I'M LEAVING IT IN, LET IT BURN IN THE LORE.

public class TestSceneController : UIController {
  [Header("Test Scene")]
  public GameObject CharacterPrefab;
  public GameObject HousePrefab;

  private ICharacterService characterService_;

  /// <summary>
  /// Filled only by Start, so the animation methods affect nothing until Start has spawned the
  /// characters.
  /// </summary>
  private List<GameObject> characterObjects_ = new List<GameObject>();
  //-----------------------------------------------------------------------------
  public IEnumerator Start() {

    yield return new WaitForServiceInitialization();

    Debug.Log("Child Class IEnumerator Start");

    for (int i = 0; i < 15; i++) {
      // The same loop index is passed as both id arguments, always with the hanging death
      // animation.
      CharacterData data = GlobalServiceLocator.CharacterService.GetCharacterData(i, i, DeathAnimation.Hanging);

      // The prefab must carry a GameCharacterController, since its component is used right after
      // instantiation.
      GameObject characterObject = GameObject.Instantiate(CharacterPrefab);
      GameCharacterController characterController = characterObject.GetComponent<GameCharacterController>();
      characterController.transform.parent = this.gameObject.transform;
      characterObjects_.Add(characterObject);

      characterController.LoadActor(data);
    }
  }

  //-----------------------------------------------------------------------------
  public void AllIdle() {
    foreach (GameObject obj in characterObjects_) {
      // Looks up the controller on each call instead of caching it.
      obj.GetComponent<GameCharacterController>().PlayAnimation(ActorAnimation.Idle);
    }
  }

  //-----------------------------------------------------------------------------
  public void AllWalkForward() {
    foreach (GameObject obj in characterObjects_) {
      obj.GetComponent<GameCharacterController>().PlayAnimation(ActorAnimation.WalkingForward);
    }
  }

  //-----------------------------------------------------------------------------
  public void AllWalkBack() {
    foreach (GameObject obj in characterObjects_) {
      obj.GetComponent<GameCharacterController>().PlayAnimation(ActorAnimation.WalkingBackward);
    }
  }

  //-----------------------------------------------------------------------------
  public void SelectPlayer(int i) {
    // Only logs the index it receives.
    Debug.Log(i);
  }

  //-----------------------------------------------------------------------------
  public void UnloadBundles() {
  }

  //-----------------------------------------------------------------------------
  private void Update() {
  }

  public void OnTestClicked() {

  }
}
