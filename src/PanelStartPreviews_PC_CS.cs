/*
 * Fills the start panel with the current hero's preview image, each present companion's name and
 * level, and the bullet level. It refreshes once in Awake and again when bullets are upgraded or
 * the hero or a companion changes. OnDestroy removes the same handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelStartPreviews_PC_CS : MonoBehaviour
{
    [SerializeField]
    private Image _heroPreview;

    [SerializeField]
    private Text _companion1;

    [SerializeField]
    private Text _companion2;

    [SerializeField]
    private Text _bullets;

    private Companion_CS LeftCompanion => GameController_CS.Instance.companionsManager.LeftCompanion;

    private Companion_CS RightCompanion => GameController_CS.Instance.companionsManager.RightCompanion;

    private void Awake()
    {
        Set();
        GameController_CS.Instance.OnBulletsUpgrade += Set;
        GameController_CS.Instance.heroManager.OnSetHero += Set;
        GameController_CS.Instance.companionsManager.OnSetCompanion += Set;
    }

    /// <summary>
    /// Overload taking a Hero_CS so events that pass one can share the parameterless refresh.
    /// </summary>
    private void Set(Hero_CS h)
    {
        Set();
    }

    private void Set()
    {
        _heroPreview.overrideSprite = GameController_CS.Instance.heroManager.CurrentHero.previewImage;

        // Levels are shown one-based, so an upgradeLevel of 0 reads LV 1. A missing companion
        // leaves its text unchanged.
        if (LeftCompanion != null)
            _companion1.text = LeftCompanion.Name + " LV " + (LeftCompanion.upgradeLevel + 1);

        if (RightCompanion != null)
            _companion2.text = RightCompanion.Name + " LV " + (RightCompanion.upgradeLevel + 1);

        _bullets.text = "LV " + (GameController_CS.Instance.Bullet + 1);
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnBulletsUpgrade -= Set;
        GameController_CS.Instance.heroManager.OnSetHero -= Set;
        GameController_CS.Instance.companionsManager.OnSetCompanion -= Set;
    }
}
