/*
 * Shows a button that plays a rewarded video ad for two mana. The button is clickable only while
 * an ad is ready and mana is below the cap of START_MANA plus unlocked extra mana. It re-checks on
 * mana updates, on extra-mana purchases and on ad readiness checks. The ad subscription lasts only
 * while the object is enabled; the other two last from Awake to OnDestroy. A click blocks the
 * screen once the video starts, and the result callback grants mana, re-checks the button and
 * unblocks the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Add2ManaButton_CS : MonoBehaviour
{
    Button _button;

    // Use this for initialization
    void Awake()
    {
        _button = GetComponent<Button>();
        // Starts disabled, because nothing is known until the first event triggers a check.
        _button.interactable = false;

        GameController_CS.Instance.OnManaUpdate += CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana += CheckButton;
    }

    protected void OnEnable()
    {
        UnityAds_CS.Instance.OnVideoCheck += CheckButton;  
    }

    protected void OnDisable()
    {
        UnityAds_CS.Instance.OnVideoCheck -= CheckButton;
    }

    /// <summary>
    /// This overload matches the int-based event signatures. Its argument is ignored, and ad
    /// readiness is queried directly.
    /// </summary>
    void CheckButton(int n)
    {
        CheckButton(UnityAds_CS.Instance.isReady());
    }

    void CheckButton(bool ready)
    {
        // Example: if START_MANA plus UnlockedExtraMana is 7, the button is clickable at Mana 6
        // but not at 7, even when an ad is ready.
        if (ready && GameController_CS.Instance.Mana < GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana)
        {
            _button.interactable = true;
        }
        else { _button.interactable = false; }
    }

    public void OnButtonClicked()
    {
        if (UnityAds_CS.Instance.PlayVideoAdd2Mana(this))
        {
            // The screen is blocked only when the video actually started, so a failed start never
            // leaves the screen blocked.
            GUI_Manager_CS.Instance.BlockScreen();
        }
    }

    public void OnAdd2ManaCallback(ShowResult result)
    {
        if(result == ShowResult.Finished)
        {
            // Mana is granted only for a fully watched video; skipped or failed results still
            // check the button again and unblock the screen.
            GameController_CS.Instance.SetMana(GameController_CS.Instance.Mana + 2);
        }

        // Mana may have just changed, so readiness and the cap are evaluated again before the
        // screen is released.
        CheckButton(UnityAds_CS.Instance.isReady());
        GUI_Manager_CS.Instance.UnblockScreen();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnManaUpdate -= CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana -= CheckButton;
    }
}
