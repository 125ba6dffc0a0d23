/*
 * Fills one hero card: name, level label, preview sprite and four skill bars. InitDescription sets
 * each bar's scale from the hero's maximum, the global maximum and the upgrade level count. It
 * then calls SetDescription, which writes the values that change with upgrades and unlocks.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroDescription_CS : MonoBehaviour
{
    #region Sprites

    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _level;
    [SerializeField]
    private Image _heroPreview;
    [SerializeField]
    private SkillBar_CS _coinBar;
    [SerializeField]
    private SkillBar_CS _powerBar;
    [SerializeField]
    private SkillBar_CS _dragonsBar;
    [SerializeField]
    private SkillBar_CS _griffiBar;

    #endregion

    private int UpgradeLevels { get { return GameController_CS.Instance.Data.upgradeLevels; } }

    public void InitDescription(Hero_CS hero, HeroesMaxSkills maxSkills, bool selected)
    {
        _powerBar.Init(hero.maxPower, maxSkills.maxPower, UpgradeLevels, true);
        _coinBar.Init(hero.maxCoins, maxSkills.maxCoin, UpgradeLevels, true);
        _dragonsBar.Init(hero.maxDragons, maxSkills.maxDragons, UpgradeLevels, true);
        _griffiBar.Init(hero.maxGriffin, maxSkills.maxGriffin, UpgradeLevels, true);
        
        SetDescription(hero);
    }

    public void SetDescription(Hero_CS hero)
    {
        // Shows the next level number out of the total, or MAX once the level reaches the count.
        // With 5 levels, level 2 reads LV 3/5 and level 5 reads MAX.
        string levelText = hero.upgradeLevel < GameController_CS.Instance.Data.upgradeLevels ? "LV " + (hero.upgradeLevel + 1) + "/" + UpgradeLevels : "MAX";

        _name.text = hero.name.ToUpper();
        _level.text = levelText;

        // Locked heroes show their locked image instead of the preview.
        if (hero.unlocked)
            _heroPreview.overrideSprite = hero.previewImage;
        else
            _heroPreview.overrideSprite = hero.lockedImage;

        // Bars show their arrow only for unlocked heroes that can still level up.
        bool activeArrow = hero.unlocked && hero.upgradeLevel < UpgradeLevels;

        _powerBar.Set(hero.upgradeLevel, hero.minPower, hero.maxPower, activeArrow);
        _coinBar.Set(hero.upgradeLevel, hero.minCoins, hero.maxCoins, activeArrow);
        _dragonsBar.Set(hero.upgradeLevel, hero.minDragons, hero.maxDragons, activeArrow);
        _griffiBar.Set(hero.upgradeLevel, hero.minGriffin, hero.maxGriffin, activeArrow);
    }
}
