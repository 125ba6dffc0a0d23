/*
 * Editor-created asset holding one HeroResources entry per hero.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HeroesResources", fileName = "HeroesResources")]
public class Heroes_ScriptableObject : ScriptableObject
{
    public HeroResources[] heroesResources;
}
