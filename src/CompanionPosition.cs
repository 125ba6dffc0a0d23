/*
 * Companion side, where None is the default zero value, followed by Left and Right.
 */
using UnityEngine;

public enum CompanionPosition
{
    None,
    Left,
    Right
}
