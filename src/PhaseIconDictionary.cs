/*
 * Sprite lookup keyed by game phase, marked Serializable so Unity can store it in a field.
 */
using UnityEngine;
using System;

[Serializable]
public class PhaseIconDictionary : SerializableDictionary<GameState.Phase, Sprite> { }
