/*
 * Pairs a BossController_CS reference with a name string for a weekly boss.
 */
using UnityEngine;

public struct WeekBoss
{
    public BossController_CS boss;
    public string name;
}
