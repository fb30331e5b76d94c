/*
 * Closes SerializableDictionary over two key and value pairs as non-generic [Serializable] classes
 * with no added members.
 */
using System;
using BMG;
using UnityEngine;

[Serializable]
public class AuxAbilityMenuDictionary : SerializableDictionary<string, AuxAbilityMenuController> { }


[Serializable]
public class MurderNoteTypeDictionary : SerializableDictionary<DeathNoteType, DeathNoteController> { }
