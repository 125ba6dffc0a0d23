/*
 * Popup that appears whenever a boss-rush reward is reached. It pauses the game by setting
 * Time.timeScale to 0 and shows the reward's coin price. ClaimReward grants the reward at most
 * once per showing, whether the player presses the button or just closes the panel, and both paths
 * restore the time scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class ClaimPanel_CS : PopupPanel_CS {

    [SerializeField]
    BossRushPanel_CS _bossRushPanel;

    [SerializeField]
    Text _price;

    [SerializeField]
    Button _claimButton;

    [SerializeField]
    RectTransform _container;

    [SerializeField]
    GameObject _moneyParticles;

    int _claimRewardIndex;
    bool _rewardClaimed;

    protected override void Awake()
    {
        GameController_CS.Instance.OnBossRushRewardReached += ShowClaim;
        base.Awake();
    }

    public void ShowClaim(int claimRewardIndex)
    {
        _rewardClaimed = false;
        // The stored index is the one passed to ClaimReward later.
        Time.timeScale = 0;
        _claimRewardIndex = claimRewardIndex;
        _price.text = GameController_CS.Instance.GetBossRushRewardPrice(claimRewardIndex) + " COINS";
        base.ShowPanel(null);
    }

    public override void ClosePanel()
    {
        // Closing without pressing the button still grants the reward.
        ClaimReward();
        Time.timeScale = 1;
        base.ClosePanel(null);
    }

    public void OnButtonClick()
    {
        ClaimReward();
        // Restored before Invoke, because Invoke waits in scaled time and would never fire while
        // the time scale is 0.
        Time.timeScale = 1;
        Invoke("ClosePanel", .3f);
    }

    private void ClaimReward()
    {
        // After OnButtonClick, the delayed ClosePanel calls this again, and the flag turns that
        // second call into a no-op.
        if (!_rewardClaimed)
        {
            _rewardClaimed = true;
            Instantiate(_moneyParticles, transform.position, Quaternion.identity);
            SFXManagerFatine_CS.Instance.PurchaseSound();
            GameController_CS.Instance.ClaimReward(_claimRewardIndex);
        }
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnBossRushRewardReached -= ShowClaim;
    }
}
