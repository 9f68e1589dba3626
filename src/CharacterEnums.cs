/*
 * Holds the Character and CharacterSkin enums; each starts with None, so None is their default
 * value.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class CharacterEnums : MonoBehaviour {
    public enum Character {
        None,
        Hotze,
        Fummelfips
    }

    public enum CharacterSkin {
        None,
        Normal
    }
}
