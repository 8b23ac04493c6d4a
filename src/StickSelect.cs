/*
 * Four stick directions as a serializable enum, usable in Unity-serialized fields.
 */
using UnityEngine;

[System.Serializable]
public enum StickSelect
{
    Up,
    Down,
    Left,
    Right
}
