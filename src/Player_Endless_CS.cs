/*
 * Player type for endless mode; it adds no members and takes all its behaviour from Player_CS.
 */
using UnityEngine;

public class Player_Endless_CS : Player_CS
{
}
