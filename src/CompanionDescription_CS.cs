/*
 * Fills a companion's detail view: name, one-based level, preview or locked image, power and level
 * bars, and the side it occupies. InitDescription sets the bar ranges from the given maximum power
 * and the companions manager's upgrade count, then calls SetDescription. Callers can run
 * SetDescription again to refresh the view without resetting those ranges.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanionDescription_CS : MonoBehaviour {

    [SerializeField] private Text _name;
    [SerializeField] private Text _level;
    [SerializeField] private Image _companionPreview;
    [SerializeField] private SkillBar_CS _powerBar;
    [SerializeField] private SkillBar_CS _levelBar;
    [SerializeField] private Text _positionText;

    int UpgradeLevels
    {
        get
        {
            return GameController_CS.Instance.companionsManager.MaxUpgrades;
        }
    }

    // Use this for initialization
    public void InitDescription(Companion_CS companion, float maxPower, bool selected, CompanionPosition position) {

        _powerBar.Init(companion.Power, maxPower, UpgradeLevels, true);
        _levelBar.Init(UpgradeLevels + 1, UpgradeLevels + 1, UpgradeLevels, false);

        SetDescription(companion, selected, position);
    }

    public void SetDescription(Companion_CS companion, bool selected, CompanionPosition position) {

        _name.text = companion.Name.ToUpper();
        // With upgradeLevel 0 and 5 upgrades, the text reads "LV 1/5".
        _level.text = "LV " + (companion.upgradeLevel + 1) + "/" + UpgradeLevels;

        if (companion.unlocked)
        {
            _companionPreview.overrideSprite = companion.PreviewImage;
        }
        else {
            _companionPreview.overrideSprite = companion.LockedImage;
        }

        // The power bar is set with the companion's power as both of its values.
        _powerBar.Set(1, companion.Power, companion.Power, false);
        // The last flag is true only for an unlocked companion still below its final level.
        _levelBar.Set(companion.upgradeLevel + 1, 0, UpgradeLevels, companion.unlocked && companion.upgradeLevel + 1 < UpgradeLevels);

        // Any position other than Left, including None, shows the right-side label.
        if (position == CompanionPosition.Left)
        {
            _positionText.text = "LEFT COMPANION";
        }
        else {
            _positionText.text = "RIGHT COMPANION";
        }
    }
}
