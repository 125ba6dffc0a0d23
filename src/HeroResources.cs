/*
 * Serializable per-hero assets: an id, preview and locked sprites, a prefab and a female flag.
 */
using UnityEngine;

[System.Serializable]
public struct HeroResources
{
    public int      id;

    public Sprite   prewieImage;
    public Sprite   lockedImage;

    public GameObject playerPrefab;

    public bool     female;

}
