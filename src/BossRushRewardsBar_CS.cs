/*
 * Reward progress bar split into six equal visual segments. It maps the fraction of boss HP
 * removed onto those segments through thresholds from Data.rewardSteps. When the parent panel
 * shows, the bar fills with an animation toward the mapped value. While enabled, Update raises
 * BossRushRewardReached once per segment boundary crossed, lights that boundary's glow, and at a
 * full bar also raises step 6. The fill persists in PlayerPrefs under "RewardBarFill", and a new
 * boss resets the fill, the step counter and the glows.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRushRewardsBar_CS : FillBar_CS {

    [SerializeField]
    private Image[] _glows;
    /// <summary>
    /// Indexed 0 to 6 by GetFillAmount and GetFillValue, so it must hold at least seven ascending
    /// thresholds.
    /// </summary>
    private float[] _steps = null;
    private float percentage;
    /// <summary>
    /// Each of the six segments covers one sixth of the visual bar.
    /// </summary>
    private float _stepRange = 1.0f / 6;
    /// <summary>
    /// One-based index of the next segment boundary to cross; its glow is _glows[_currentStep - 1].
    /// </summary>
    private int _currentStep = 1;
    private BasePanel_CS _bossRushPanel;

    protected override long MaxValue
    {
        get
        {
            return GameController_CS.Instance.MaxBossRushHPLong;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        _steps = GameController_CS.Instance.Data.rewardSteps;
        _bar.fillAmount = PlayerPrefs.GetFloat("RewardBarFill");

        foreach (Image glow in _glows)
        {
            glow.enabled = false;
        }

        _bossRushPanel = GetComponentInParent<BasePanel_CS>();
        _bossRushPanel.OnShow += SetFill;
        _bossRushPanel.OnHide += StopFill;

        GameController_CS.Instance.OnBossRushActivation += ResetBar;

        SetGlows();
    }

    void SetGlows()
    {
        for (int i = 0; i < 6; i++)
        {
            // Example: fill 0.4 passes 1/6 and 2/6, lighting glows 0 and 1 and leaving
            // _currentStep at 3. Fill 0.5 matches no later boundary, because _currentStep only
            // advances on a match.
            if (_bar.fillAmount >= _currentStep * _stepRange)
            {
                _glows[i].enabled = true;
                _currentStep++;
            }
        }
        // A full bar lights the last glow even if floating-point error kept 6/6 from matching
        // above.
        if (_bar.fillAmount == 1)
        {
            _glows[5].enabled = true;
            _currentStep = 6;
        }
    }

    private void SetFill()
    {
        SetFill(GameController_CS.Instance.MaxBossRushHPLong - GameController_CS.Instance.BossRushHPLong);
    }

    public override void SetFill(long value)
    {
        _fillComplete = false;
        enabled = true;
        // Restarts the string-started coroutine, so only one fill animation runs at a time.
        StopCoroutine("FillBar");
        StartCoroutine("FillBar", GetFillAmount(value));
    }

    /// <summary>
    /// Unlike SetFill, this neither animates nor re-enables the component, so Update raises no
    /// rewards for this change.
    /// </summary>
    public override void SetFillFast(int value)
    {
        StopAllCoroutines();
        _fillComplete = true;
        _bar.fillAmount = GetFillAmount(value);
    }


    float GetFillAmount(long value)
    {
        float fillValue = 0;

        // A defeated boss always shows a full bar, whatever the HP.
        if (GameController_CS.Instance.BossDefeated)
        {
            return 1.0f;
        }

        // Example: with _steps[1] = 0.1 and _steps[2] = 0.25, removing 20% of HP falls in segment
        // 1.
        percentage = (float)value / MaxValue;

        if (percentage <= _steps[1])
            fillValue = GetFillValue(0);
        else if (percentage <= _steps[2])
            fillValue = GetFillValue(1);
        else if (percentage <= _steps[3])
            fillValue = GetFillValue(2);
        else if (percentage <= _steps[4])
            fillValue = GetFillValue(3);
        else if (percentage <= _steps[5])
            fillValue = GetFillValue(4);
        else if (percentage <= _steps[6])
            fillValue = GetFillValue(5);

        return fillValue;
    }

    float GetFillValue(int step)
    {
        // Mutates the shared percentage field, so it must follow the assignment in GetFillAmount.
        // Continuing the example: 0.2 - 0.1 = 0.1, and 1/6 + (0.1 / 0.15) × 1/6 ≈ 0.278.
        percentage -= _steps[step];
        return _stepRange * step + (percentage / (_steps[step + 1] - _steps[step])) * _stepRange;
    }

    private void Update()
    {
        // At most one boundary is handled per frame, so a fast fill raises successive rewards on
        // successive frames.
        if (_bar.fillAmount >= _stepRange * _currentStep)
        {
            GameController_CS.Instance.BossRushRewardReached(_currentStep);
            _glows[_currentStep - 1].enabled = true;
            _currentStep++;
        }
        if (FillComplete)
        {
            if (_bar.fillAmount == 1)
            {
                _glows[5].enabled = true;
                GameController_CS.Instance.BossRushRewardReached(6);
            }
            // Disables itself once the fill finishes; SetFill turns it back on.
            enabled = false;
        }
    }

    private void ResetBar(bool newBoss)
    {
        if (newBoss)
        {
            PlayerPrefs.SetFloat("RewardBarFill", 0);
            _bar.fillAmount = 0;
            _currentStep = 1;
            foreach (Image glow in _glows)
            {
                glow.enabled = false;
            }
        }
    }

    void OnDestroy()
    {
        PlayerPrefs.SetFloat("RewardBarFill", _bar.fillAmount);
        _bossRushPanel.OnShow -= SetFill;
        _bossRushPanel.OnHide -= StopFill;
        GameController_CS.Instance.OnBossRushActivation -= ResetBar;
    }
}
