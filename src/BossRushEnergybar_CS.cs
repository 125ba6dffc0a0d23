/*
 * Fill bar measured against the maximum boss-rush HP. It keeps its fill in PlayerPrefs under
 * "EnergyBarFill", saving on destroy and restoring in Awake.
 */
using UnityEngine;

public class BossRushEnergybar_CS : FillBar_CS {

    protected override long MaxValue
    {
        get
        {
            return GameController_CS.Instance.MaxBossRushHPLong;
        }
    }

    private void Awake()
    {
        _bar.fillAmount = PlayerPrefs.GetFloat("EnergyBarFill");
        GameController_CS.Instance.OnBossRushActivation += ResetBar;
    }

    /// <summary>
    /// Only reacts when the activation reports a new boss; other activations keep the current fill.
    /// </summary>
    private void ResetBar(bool newBoss)
    {
        if(newBoss)
        {
            PlayerPrefs.SetFloat("EnergyBarFill", 1);
            _bar.fillAmount = 0;
        }
    }

    private void OnDestroy()
    {
        PlayerPrefs.SetFloat("EnergyBarFill", _bar.fillAmount);
        GameController_CS.Instance.OnBossRushActivation -= ResetBar;
    }
}
