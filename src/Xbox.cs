/*
 * Names eight controller inputs; explicit values keep stored integers fixed if entries are
 * reordered.
 */
using UnityEngine;
using System;

[Serializable]
public enum Xbox
{
    StickLeftX = 0,
    StickLeftY = 1,
    StickRightX = 2,
    StickRightY = 3,
    TriggerRight = 4,
    TriggerLeft = 5,
    A = 6,
    B = 7,
}
