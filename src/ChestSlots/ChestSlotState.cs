/*
 * Three states a chest slot can be in, stored as an sbyte.
 */
using UnityEngine;

namespace ChestSlots
{
    public enum ChestSlotState : sbyte
    {
        NotAvalaible,
        Empty,
        Full
    }
}
