/*
 * Draws one skill as a filled bar with a text label, plus a second bar that can animate toward the
 * next upgrade level's value. Init must run before Set, because Set divides by the level count
 * stored in Init.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillBar_CS : MonoBehaviour
{
    [SerializeField]
    private Image _bg_bar;

    [SerializeField]
    private Image _upgrade_bar;

    [SerializeField]
    private Image _skill_bar;

    [SerializeField]
    private Text _skillText;

    [SerializeField]
    private string _skillName;

    private bool _showingUpdateValue;

    private int _upgradeLevels;

    private bool _toInt;

    public void Init(float heroSkillMaxValue, float skillMaxValue, int upgradeLevels, bool toInt)
    {
        _toInt = toInt;
        _upgradeLevels = upgradeLevels;

        var rectTransform = (RectTransform)_bg_bar.transform;
        // This sets the background width by the ratio of the hero's max to the overall max. For
        // example, a width of 300 with skillMaxValue 10 and heroSkillMaxValue 5 gives 150.
        var newSizeDelta = (rectTransform.sizeDelta.x / skillMaxValue) * heroSkillMaxValue;

        rectTransform.sizeDelta = new Vector2(newSizeDelta, rectTransform.sizeDelta.y);
    }

    public void Set(int level, float minValue, float maxValue, bool showUpdateValue)
    {
        // Every level adds the same step. For example, with min 2, max 10 and 4 levels the step is
        // 2, so level 1 gives a value of 4 and a fill of 0.4.
        var skillStepValue = (maxValue - minValue) / _upgradeLevels;

        _skill_bar.fillAmount = (minValue + (skillStepValue * level)) / (maxValue);
        // The upgrade bar starts at the current fill, so when it is not tweened it sits exactly
        // under the skill bar.
        _upgrade_bar.fillAmount = _skill_bar.fillAmount;

        if (showUpdateValue)
        {
            _showingUpdateValue = true;
            // This tweens to the next level's fill. In the example, level 1 moves to 6/10 = 0.6
            // over 0.5 s.
            _upgrade_bar.DOFillAmount((minValue + (skillStepValue * (level + 1))) / (maxValue), 0.5f);

            if (_toInt)
            {
                // ToIntFloor is applied to both the current and the next value.
                _skillText.text = _skillName + " " + (minValue + (skillStepValue * (level))).ToIntFloor()
                    + " -> " + (minValue + (skillStepValue * (level)) + skillStepValue).ToIntFloor();
            }
            else
            {
                _skillText.text = _skillName + " " + (minValue + (skillStepValue * (level)))
                    + " -> " + (minValue + (skillStepValue * (level)) + skillStepValue);
            }
        }
        else
        {
            if (_toInt)
            {
                _skillText.text = _skillName + " " + (minValue + (skillStepValue * (level))).ToIntFloor();
            }
            else
            {
                _skillText.text = _skillName + " " + (minValue + (skillStepValue * (level)));
            }
        }
    }

    public void SetColored(bool colored, Material greyMat)
    {
        if (colored)
        {
            // A null material returns the bar to the default UI material, and greyMat is used when
            // the bar should not be colored.
            _skill_bar.material = null;
        }
        else
        {
            _skill_bar.material = greyMat;
        }
    }
}
