/*
 * Keeps the home panel's hero and companion previews in step with the hero and companion managers,
 * opens the upgrade menus through GUI_Manager_CS, and pulses the four upgrade buttons in a
 * repeating sequence. Awake fills the previews from the current state, Start subscribes to the
 * managers' change events and starts the pulse loop, and OnDestroy unsubscribes. The pulse loop
 * plays only while the MainPanel_CS on the same object is open and no upgrade menu is showing.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HomePanel_CS : MonoBehaviour
{
    [SerializeField]
    private Button _heroesButton;
    [SerializeField]
    private Button _bulletsButton;
    [SerializeField]
    private Button _leftCompanionButon;
    [SerializeField]
    private Button _rightCompanionButon;
    [SerializeField]
    private Image _heroImage;
    [SerializeField]
    private Image _leftCompanionPreview;
    [SerializeField]
    private Image _rightCompanionPreview;
    [SerializeField]
    private Color _notSelectedColor;
    [SerializeField]
    private Sprite _notSelectedSprite;

    private HeroesManager_CS HeroManager
    {
        get { return GameController_CS.Instance.heroManager; }
    }

    private CompanionsManager_CS CompanionManager
    {
        get { return GameController_CS.Instance.companionsManager; }
    }

    private Companion_CS[] Companions
    {
        get { return CompanionManager.Companions; }
    }

    private MainPanel_CS _panel;

    private void Awake()
    {
        _heroImage.overrideSprite = HeroManager.CurrentHero.previewImage;
        // This has to be set here, because the pulse routine started in Start reads _panel.IsOpen,
        // and Awake runs before Start.
        _panel = GetComponent<MainPanel_CS>();
        // Called directly so both previews are filled before any change event arrives.
        OnSetCompanion();
    }

    private void Start()
    {
        HeroManager.OnSetHero += OnSetHero;
        CompanionManager.OnSetCompanion += OnSetCompanion;
        StartCoroutine(ButtonsPulseRoutine());
    }

    //  Llama al GUI manager y abre el menu de balas.
    public void OpenBulletsPopup()
    {
        GUI_Manager_CS.Instance.OpenBullets();
    }

    // Abre el panel de elegir heroes.
    public void OpenHeroPopup()
    {
        GUI_Manager_CS.Instance.OpenHeroes();
    }

    //  Llama al GUI manager y abre el menu de companions
    public void OpenCompanionsPopup(bool isLeft)
    {
        GUI_Manager_CS.Instance.OpenCompanion((isLeft) ? CompanionPosition.Left : CompanionPosition.Right);
    }

    private void OnSetHero(Hero_CS hero)
    {
        _heroImage.overrideSprite = hero.previewImage;
    }

    private void OnSetCompanion()
    {
        // An empty slot shows _notSelectedSprite tinted with _notSelectedColor. A filled slot sets
        // the color back to white, which clears any tint left from an earlier empty state.
        if (CompanionManager.LeftCompanion != null)
        {
            _leftCompanionPreview.overrideSprite = CompanionManager.LeftCompanion.PreviewImage;
            _leftCompanionPreview.color = Color.white;
        }
        else
        {
            _leftCompanionPreview.overrideSprite = _notSelectedSprite;
            _leftCompanionPreview.color = _notSelectedColor;
        }

        if (CompanionManager.RightCompanion != null)
        {
            _rightCompanionPreview.overrideSprite = CompanionManager.RightCompanion.PreviewImage;
            _rightCompanionPreview.color = Color.white;
        }
        else
        {
            _rightCompanionPreview.overrideSprite = _notSelectedSprite;
            _rightCompanionPreview.color = _notSelectedColor;
        }
    }

    private IEnumerator ButtonsPulseRoutine()
    {
        // The condition is checked every frame. IsOpen turns true only when the panel's slide-in
        // finishes, so the pulses start after the panel is fully shown.
        yield return new WaitUntil(() =>
        {
            return _panel.IsOpen && !GUI_Manager_CS.Instance.IsAUpgradeMenuOpened;
        });

        yield return new WaitForSeconds(0.1f);

        // SetLoops(2, Yoyo) scales the button up and back down over 0.4 s. The waits that follow
        // stagger the buttons so they pulse one after another.
        _bulletsButton.transform.DOScale(Vector3.one * 1.15f, 0.2f).SetLoops(2, LoopType.Yoyo);
        SFXManagerFatine_CS.Instance.PopupClose();
        yield return new WaitForSeconds(0.35f);

        _heroesButton.transform.DOScale(Vector3.one * 1.05f, 0.2f).SetLoops(2, LoopType.Yoyo);
        SFXManagerFatine_CS.Instance.PopupClose();
        yield return new WaitForSeconds(0.2f);

        _leftCompanionButon.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetLoops(2, LoopType.Yoyo);
        SFXManagerFatine_CS.Instance.PopupClose();
        yield return new WaitForSeconds(0.2f);

        _rightCompanionButon.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetLoops(2, LoopType.Yoyo);
        SFXManagerFatine_CS.Instance.PopupClose();

        // After a 5 s pause, a fresh copy of the routine starts, so every cycle waits on the
        // open-panel check again.
        yield return new WaitForSeconds(5f);
        StartCoroutine(ButtonsPulseRoutine());
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the managers from calling into this object after it is destroyed.
        HeroManager.OnSetHero -= OnSetHero;
        CompanionManager.OnSetCompanion -= OnSetCompanion;
    }
}
