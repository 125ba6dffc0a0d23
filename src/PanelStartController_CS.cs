using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
#if UNITY_EDITOR
using UnityEditor;

#endif
public class PanelStartController_CS : MonoBehaviour
{
    public GameObject container;
    public GameObject oldToPlayText;

    public Action OnPlay;

    [SerializeField] private CompanionSelectionPanel_CS _companionSelectorPanel;
    [SerializeField] private GameObject _homeTitle;
    [SerializeField] private GameObject _companionTitle;
    [SerializeField] private CanvasGroup _startPanel;
    [SerializeField] private Button _defaultButton;
    [SerializeField] private GameObject _pcView;
    [SerializeField] private GameObject _mobileView;

    private Vector3 _startSize;
    private bool _isOnFocus;

    private void Awake()
    {
        _isOnFocus = true;
        _startSize = container.transform.localScale;
        _mobileView.SetActive(true);
    }

    void Start() {
        GameController_CS.Instance.OnPlay += ClosePanel;
        Time.timeScale = 1f;
    }

    void Update() {
    }

    public void ShowPanel()
    {
        _isOnFocus = true;
        _defaultButton.Select();
        container.SetActive(true);
        oldToPlayText.SetActive(true);
        container.transform.DOScale(_startSize, .2f);

    }

    public void OpenBulletsUpgrade()
    {
        _isOnFocus = false;
        GUI_Manager_CS.Instance.OpenBullets();
    }

    public void OpenHeroesUpgrades()
    {
        _isOnFocus = false;
        GUI_Manager_CS.Instance.OpenHeroes();
    }

    public void OpenCompanionSelector()
    {
        _isOnFocus = false;
        _homeTitle.SetActive(false);
        _companionTitle.SetActive(true);
        _startPanel.DOKill();
        _startPanel.DOFade(0, .2f);
        _companionSelectorPanel.ShowPanel();
    }

    public void CloseCompanionSelector()
    {
        _defaultButton.Select();
        _isOnFocus = true;
        _startPanel.DOKill();
        _startPanel.DOFade(1, .2f);
        _homeTitle.SetActive(true);
        _companionTitle.SetActive(false);
        _companionSelectorPanel.Close();
    }

    public void OpenCompanionUpgrades(bool isLeft)
    {
        _isOnFocus = false;
        GUI_Manager_CS.Instance.OpenCompanion(isLeft ? CompanionPosition.Left : CompanionPosition.Right);
    }
    

    public void videoClicked()
    {
       

    }

    public void videoCallBack(bool result)
    {
        

    }

    public void ClosePanel()
    {
        _isOnFocus = false;
        container.transform.DOScale(0f, .1f);
        Invoke("Deactivate", .1f);
    }

    public void Deactivate()
    {
        CancelInvoke("CheckMagnetButton");
        container.SetActive(false);
        oldToPlayText.SetActive(false);

    }

    public void LoadMap()
    {
        GameController_CS.Instance.LoadMap();
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnPlay -= ClosePanel;
    }

    public int callbackOrder
    {
        get {
            return 0;
        }
    }
    public void OnProcessScene(Scene s)
    {
        if (s.name != "Game" &&
            s.name != "BossRush" &&
            s.name != "Endless")
        {
            return;
        }

        var preview = GameObject.Find("UpgradesPreview_PC");
        
        DestroyImmediate(preview);
    }
}
