/*
 * Editor-created asset of sprite glow settings, loaded by name and passed to AddGlow to configure
 * a glow effect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GlowMaterialAsset", menuName = "GlowMaterialAsset")]
public class GlowMaterialScriplatble_CS : ScriptableObject
{
    public Material material;

    public Color glowColor;

    public float glowBrightness;

    public int outlineWidth;

    public float alphaThreshold;

    public bool drawOutside;
}
