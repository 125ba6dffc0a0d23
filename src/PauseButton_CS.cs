/*
 * In-game pause button. It slides in and fades up when play starts or resumes. It slides out,
 * fades and stops taking clicks on pause, level completion, boss-rush defeat or player death. In
 * boss rush the coins group fades the opposite way, so it is visible only while the button is
 * hidden. Start and OnDestroy subscribe and unsubscribe the same handlers, using the boss-rush
 * controller's death event in boss rush and the level controller's otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

#pragma warning disable 0649
public class PauseButton_CS : MonoBehaviour
{

    [SerializeField]
    private CanvasGroup coins;
    [SerializeField]
    private Image _buttonImage;
    [SerializeField]
    private PausePanel_CS _pausePanel;

    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
        // Starts hidden and disabled until OnPlay or OnRestore shows it.
        HideButton();
    }

    void Start()
    {
		GameController_CS.Instance.OnPlay += ShowButton;
        GameController_CS.Instance.OnPause += HideButton;
        GameController_CS.Instance.OnRestore += ShowButton;
        GameController_CS.Instance.OnLevelComplete += HideButton;
        GameController_CS.Instance.OnBossRushDefeated += HideButton;

        // With a boss-rush controller present, only its death event is used; the return skips the
        // level controller's event.
        if (GameController_CS.Instance.IsBossRush && BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayerDeath += HideButton;

            return;
        }

        if (InGameLevelController_CS.Instance != null)
            InGameLevelController_CS.Instance.OnPlayerDeath += HideButton;
    }

    public void OnClick()
    {
        // A click while already paused does nothing, so the panel is not opened twice.
        if (!GameController_CS.Instance.IsPaused)
        {
            GameController_CS.instance.SetPause(true);
            _pausePanel.ShowPanel();
        }
    }

    private void ShowButton()
    {
        _button.interactable = true;
        // SetUpdate(true) puts these tweens on unscaled time, so they still play while
        // Time.timeScale is 0.
        _buttonImage.DOFade(1f, 0.2f).SetUpdate(true);
        (transform.parent as RectTransform).DOAnchorPosX(0, 0.3f).SetUpdate(true).SetEase(Ease.OutElastic);

        if (GameController_CS.Instance.IsBossRush)
        {
            coins.DOFade(0, 0.2f).SetUpdate(true);
        }
    }

    private void HideButton()
    {
        _button.interactable = false;
        // Fades the image out and moves the parent's anchored X from 0 to 85 over 0.3 s with an
        // elastic ease. ShowButton reverses both.
        _buttonImage.DOFade(0f, 0.2f).SetUpdate(true);
        (transform.parent as RectTransform).DOAnchorPosX(85f, 0.3f).SetUpdate(true).SetEase(Ease.OutElastic);

        if (GameController_CS.Instance.IsBossRush)
        {
            coins.DOFade(1, 0.2f).SetUpdate(true);
        }
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnPlay -= ShowButton;
        GameController_CS.Instance.OnPause -= HideButton;
        GameController_CS.Instance.OnRestore -= ShowButton;
        GameController_CS.Instance.OnLevelComplete -= HideButton;
        GameController_CS.Instance.OnBossRushDefeated -= HideButton;

        // Same branch as Start, so the handler removed is the one that was added.
        if (GameController_CS.Instance.IsBossRush && BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayerDeath -= HideButton;

            return;
        }

        if (InGameLevelController_CS.Instance != null)
            InGameLevelController_CS.Instance.OnPlayerDeath -= HideButton;
    }
}
