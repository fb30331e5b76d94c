/*
 * After the base setup, replaces Sorting with fifteen values that rise from 160 to 840 and fall
 * back to 260.
 */
using UnityEngine;

public class GameCharacterController : LWFActorController
{
    protected override void Awake()
    {
        base.Awake();
        Sorting = new[] {
            160, 260, 360, 460, 540,
            640, 740, 840, 840, 740,
            640, 540, 460, 360, 260
        };
    }
}
