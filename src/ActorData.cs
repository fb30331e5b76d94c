/*
 * Describes one actor: identity, name plate placement, positions and animations keyed by enum, and
 * death animation sound and timing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorData
{
    public int Position;
    public int Id;
    public string Name;
    public Vector2 NamePlatePosition;
    public Dictionary<ActorPositions, Vector3> Positions = new Dictionary<ActorPositions, Vector3>();
    public Dictionary<ActorAnimation, ActorAnimationData> Animations = new Dictionary<ActorAnimation, ActorAnimationData>();
    public string DeathAnimationSound;
    public float ExtraDeathAnimationTime;
}
