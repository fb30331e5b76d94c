/*
 * Gives pets fifteen sorting orders, which the base class indexes by actor position.
 */
using UnityEngine;

public class PetController : LWFActorController {
  protected override void Awake() {
    base.Awake();

    Sorting = new [] { 155, 255, 355, 455, 545, 645, 745, 845, 845, 745, 645, 545, 455, 355, 255};
  }
}
