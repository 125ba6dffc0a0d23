/*
 * Drives the boss rush fight button. It shows either a completed label or a fight label, and it
 * enables the button only while the boss is undefeated and mana is above zero. Awake subscribes to
 * the game controller's mana, boss rush activation and play events and evaluates the state once.
 * OnDestroy removes the same three handlers. A click spends one mana through the mana controller's
 * animation and then loads the boss rush, with the screen blocked while that runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FightButton_CS : MonoBehaviour {

    [SerializeField] protected ManaController_CS _manaController;
    [SerializeField] protected Text _completedText;
    [SerializeField] protected GameObject _fightText;

    protected Button _button;

    protected Vector3 _startSize;

    protected virtual void Awake()
    {
        GameController_CS.Instance.OnManaUpdate += CheckButtonState;
        _button = GetComponent<Button>();

        GameController_CS.Instance.OnBossRushActivation += CheckButtonState;

        GameController_CS.Instance.OnPlay += SetNotInteractable;

        // The argument is not read by this implementation. It only satisfies the int signature
        // used by the mana event.
        CheckButtonState(0);
    }

    public virtual void OnClick()
    {
        // Clicks do nothing once a boss rush is already active.
        if (GameController_CS.Instance.IsBossRush)
            return;

        GUI_Manager_CS.Instance.BlockScreen();

        // The callback is handed to the mana icon's empty animation, so the boss rush loads and
        // the screen unblocks only when that animation completes.
        _manaController.EmptyAMana(() =>
        {
            GameController_CS.Instance.LoadBossRush();
            GUI_Manager_CS.Instance.UnblockScreen();
        });
    }

    /// <summary>
    /// This adapts the bool boss rush event to the int overload and ignores the flag.
    /// </summary>
    private void CheckButtonState(bool newBoss)
    {
        CheckButtonState(0);
    }

    protected void SetInteractable()
    {
        _button.interactable = true;
    }

    protected void SetNotInteractable()
    {
        _button.interactable = false;
    }

    protected virtual void CheckButtonState(int n)
    {
        // Both labels are hidden first, so exactly one of them ends up visible.
        _completedText.gameObject.SetActive(false);
        _fightText.SetActive(false);

        if (GameController_CS.Instance.BossDefeated)
        {
            _completedText.gameObject.SetActive(true);
            _completedText.text = "Completed";
            _button.interactable = false;
        }
        else
        {
            _fightText.SetActive(true);

            if (GameController_CS.Instance.Mana > 0)
                _button.interactable = true;
            else
                _button.interactable = false;
        }
    }

    protected virtual void OnDestroy()
    {
        GameController_CS.Instance.OnManaUpdate -= CheckButtonState;
        GameController_CS.Instance.OnBossRushActivation -= CheckButtonState;
        GameController_CS.Instance.OnPlay -= SetNotInteractable;
    }
}
