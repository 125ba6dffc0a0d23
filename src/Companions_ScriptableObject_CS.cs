/*
 * Editor-created asset listing the available Companion_CS entries.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "CompanionAsset", menuName = "CompanionAsset")]
public class Companions_ScriptableObject_CS : ScriptableObject
{
    public Companion_CS[] companions;
}
