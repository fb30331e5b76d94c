/*
 * Describes one actor animation clip: source file, scale, frame range and looping behavior.
 */
using UnityEngine;

public class ActorAnimationData
{
    public string Name;
    public string FileName;
    public Vector2 Scale;
    public int StartFrame;
    public int EndFrame;
    public bool Looping = true;
    public int LoopTo;
    public bool Persistent;
}
