/*
 * Chest tiers with explicit values 0 to 2, stored as an sbyte.
 */
using UnityEngine;

public enum ChestType : sbyte
{
    Bronze   = 0,
    Silver   = 1,
    Gold     = 2,
}
