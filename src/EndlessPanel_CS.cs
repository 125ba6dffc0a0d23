/*
 * Menu panel for endless mode: it shows the score panel, keeps the play button usable only while
 * mana is above zero, and spends one mana before loading endless mode. Awake first runs the
 * virtual SetPanel and SetScorePanel_PC_Mobile hooks, which the in-game subclass overrides. It
 * then subscribes to the connection and mana events that OnDestroy removes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessPanel_CS : BasePanel_CS, IPanelWithMana
{
    [SerializeField] protected GameObject _manaBox;
    [SerializeField] ScorePanel_CS _scorePanelMobile;
    [SerializeField] ScorePanel_CS _scorePanelPC;
    [SerializeField] Button _playButton;
    [SerializeField] protected ManaController_CS _manaController;
    protected ScorePanel_CS _scorePanel;

    [SerializeField] VerticalLayoutGroup _contentLayout;

    MainPanel_CS _panel;

    GetServerDate_CS ServerConnection
    {
        get { return GameController_CS.Instance.serverDate; }
    }

    /// <summary>
    /// The open state comes from the MainPanel_CS on the same object.
    /// </summary>
    public override bool IsOpen
    {
        get { return _panel.IsOpen; }
    }

    protected virtual void Awake()
    {
        SetPanel();
        SetScorePanel_PC_Mobile();
        _scorePanel.SetScore();
        ServerConnection.OnCheckConnection += OnConnection;
        GameController_CS.Instance.OnManaUpdate += OnManaUpdate;
        _manaController.Initialize();
        // Same rule as SetPlayButton: playing needs at least one mana.
        if (GameController_CS.Instance.Mana > 0)
        {
            _playButton.interactable = true;
        }
        else
        {
            _playButton.interactable = false;
        }
    }

    /// <summary>
    /// The mobile score panel is kept and the PC one is destroyed.
    /// </summary>
    protected virtual void SetScorePanel_PC_Mobile()
    {
        Destroy(_scorePanelPC.gameObject);
        _scorePanel = _scorePanelMobile;
    }

    protected virtual void SetPanel()
    {
        _panel = GetComponent<MainPanel_CS>();
        _panel.OnShow += Show;
        _panel.OnClose += Hide;
    }

    private void Start()
    {
        // Set runs here in Start, after Awake has called Initialize.
        _manaController.Set();
    }

    public virtual void OnPlayButtonClick()
    {
        GUI_Manager_CS.Instance.BlockScreen();
        // Loading and unblocking both wait for EmptyAMana's callback.
        _manaController.EmptyAMana(() =>
        {
            GameController_CS.Instance.LoadEndless();
            GUI_Manager_CS.Instance.UnblockScreen();
        });
    }

    void OnConnection(bool connected)
    {
        // Losing the connection while the panel is open sends the player back to the map. The
        // in-game panel has no _panel (see OnDestroy).
        if (!connected && _panel != null && _panel.IsOpen)
        {
            StartMenuManager_CS.Instance.ShowMap();
        }
    }

    void SetPlayButton()
    {
        if (GameController_CS.Instance.Mana > 0)
        {
            _playButton.interactable = true;
        }
        else
        {
            _playButton.interactable = false;
        }
    }

    /// <summary>
    /// The new count is ignored; SetPlayButton reads Mana again.
    /// </summary>
    void OnManaUpdate(int n)
    {
        SetPlayButton();
    }

    private void OnDestroy()
    {
        ServerConnection.OnCheckConnection -= OnConnection;
        GameController_CS.Instance.OnManaUpdate -= OnManaUpdate;
        if(_panel != null)
        {
            _panel.OnShow -= Show;
            _panel.OnClose -= Hide;
        }
    }
}
