/*
 * Gives a button's image a glow that is switched on when the button is selected and off when it is
 * deselected, using settings from the CloseButtonGlow resource asset.
 */
using SpriteGlow;
using UnityEngine;
using UnityEngine.UI;

public class CloseButtonGlow_PC_CS : MonoBehaviour
{
    private GlowMaterialScriplatble_CS _glowAsset;

    private SpriteImageGlow _glow;

    private void Awake()
    {
        Destroy(this);
    }

    private void Init()
    {
        _glowAsset = Resources.Load<GlowMaterialScriplatble_CS>("CloseButtonGlow");

        gameObject.AddEventTrigger(OnSelection, OnDeselection);

        Image image;
        // Prefers the first child's Image and falls back to this object's own Image when there are
        // no children.
        if (transform.childCount > 0)
            image = transform.GetChild(0).GetComponent<Image>();
        else
            image = GetComponent<Image>();

        _glow = image.AddGlow(_glowAsset);

        _glow.enabled = false;
    }

    private void OnSelection(GameObject g)
    {
        _glow.enabled = true;
    }

    private void OnDeselection(GameObject g)
    {
        _glow.enabled = false;
    }
}
