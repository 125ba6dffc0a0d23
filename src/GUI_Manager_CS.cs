using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Persistent singleton that owns the upgrade screens, the dimming overlay, touch blocking and the
/// set of open popups; it survives scene loads and resets its state on each one.
/// </summary>
public class GUI_Manager_CS : MonoBehaviour
{
    // Singleton del evento
    private static GUI_Manager_CS _instance;
    public static GUI_Manager_CS Instance
    {
        get { return _instance; }
    }

    // Info del banner
    public int BannerHeight
    {
        get { return _banner.bannerHeight; }
    }

    public int NoBannerHeight
    {
        get { return _banner.noBannerHeight; }
    }

    // Event
    public Action  OnBannerHide;

    // Para saber si ya se mostro un panel del inicio
    public bool ShowedAnAutoOpenPanel
    {
        get { return _showedAnAutoOpenPanel; }
    }

    // Para saber si algun popup se esta mostrando
    public bool IsAPopupOpened
    {
        get { return _openedPopups.Count > 0 || showingStartPopup; }
    }

    // Para saber si algun panel de upgrades se esta mostrando
    public bool IsAUpgradeMenuOpened
    {
        get { return _upgradesOpened; }
    }

    // Si algun panel se esta mostrando
    public bool IsAPanelOpened
    {
        get { return IsAPopupOpened || IsAUpgradeMenuOpened; }
    }

    // Para saber si funciona bien en moviles 18:9 o mas
    public bool Is_18_9
    {
        get { return _is_18_9; }
    }

    // Evento para notificar cuando se cierran los paneles de upgrades
    public Action OnUpgradePanelClose;

    public const float IPHONEX_HEAD = 30F;

    // Componentes del inspector
    [SerializeField]
    private Canvas _canvasUpgrades;
    [SerializeField]
    private BulletsUpgrades_CS _bullets;
    [SerializeField]
    private HeroUpgrades_CS _heroes;
    [SerializeField]
    private CompanionsUpgrades_CS _companions;
    [SerializeField]
    private ConnectingScreen_CS _connectingScreen;
    [SerializeField]
    private LeanTouch _leanTouch;
    [SerializeField]
    private Image _blackImage;
    [SerializeField]
    private NoBannerMenuDown_CS _banner;
    [SerializeField]
    private EventSystem _eventSystem;

    // Calls de ocultar/mostrar user input
    private int _disableTouchCalls;
    // Si el juego ha desactivado el touch input
    private bool _leanTouchDisabled;
    // Si ya se ha mostrado un panel del inicio
    private bool _showedAnAutoOpenPanel;
    // Cola de paneles a mostrar
    private Queue<IPanel_CS> _panels = new Queue<IPanel_CS>();
    // Diccionario de los popups que se estan mostrando
    private Dictionary<int ,PopupPanel_CS> _openedPopups = new Dictionary<int, PopupPanel_CS>();
    // Start menu
    private StartMenuManager_CS _startmenu;
    // Variable para controlar el bloqueo de pantalla
    private float _delta = 0F;
    // El tiempo maximo que puede bloquearse la pantalla
    private const int MAX_BLOCK_TIME = 3;
    // Variable para saber si es un movil 18:9 o mas
    private bool _is_18_9;
    // Si algun panel de upgrades esta abierto
    private bool _upgradesOpened;
    // Si se esta mostrando un popup de siguiendo / compartiendo etc del inicio
    public bool showingStartPopup;
    // Si ya se mostro un intertitial
    public bool intertitialShowed;

    private void Awake()
    {
        // The first instance wins and persists across scenes; any later copy, for example from
        // reloading the start scene, destroys itself and skips the rest of setup.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        //Comprueba si es un movil 18:9 o mas
        if (Camera.main.aspect <= 0.52F)
        {
            _is_18_9 = true;
        }

        // Inicializacion
        _connectingScreen.Init();

        _startmenu = FindObjectOfType<StartMenuManager_CS>();

        // Eventos
        SceneManager.sceneLoaded += OnLoadingScene;

        // Banner
        _banner.OnBannerHide += BannerHide;
    }

    /// <summary>
    /// Watchdog for touch blocking: while blocked, the screen is force-unblocked after
    /// MAX_BLOCK_TIME seconds, so an unmatched BlockScreen cannot lock input for good.
    /// </summary>
    private void Update()
    {
        // Si el panel de conexion esta mostrado no se hace nada mientras tanto
        if (_connectingScreen.IsOpen)
            return;

        // Bloqueo y desbloqueo de la pantalla
        if (_disableTouchCalls <= 0)
        {
            _disableTouchCalls = 0;

            // Called every frame while no block is pending; the counter goes to -1 and is clamped
            // back to 0, which keeps the input components enabled, touch input as the game set it.
            UnblockScreen();

            return;
        }

        if (_delta > MAX_BLOCK_TIME)
        {
            _delta = 0;

            ForceUnblock();
        }

        _delta += Time.deltaTime;
    }

    //  Metodo para abrir son menu de balas
    public void OpenBullets()
    {
        if (_bullets.IsOpen)
        {
            return;
        }

        _upgradesOpened = true;

        // Passing true closes the other two upgrade panels but keeps the black overlay and skips
        // the closed notification, because a new panel is opening.
        CloseUpgradePanels(_upgradesOpened);

        BlackPanelFade();

        _bullets.Open();
    }

    //  Metodo para abrir el menu de heroes
    public void OpenHeroes()
    {
        if (_heroes.IsOpen)
        {
            return;
        }

        _upgradesOpened = true;

        CloseUpgradePanels(_upgradesOpened);

        BlackPanelFade();

        _heroes.Open();
    }

    //  Metodo para abrir el menu de los companions
    //  Recibe la posicion del companion a mostrar
    public void OpenCompanion(CompanionPosition position)
    {
        if (_companions.IsOpen)
        {
            return;
        }

        _upgradesOpened = true;

        CloseUpgradePanels(_upgradesOpened);

        BlackPanelFade();

        _companions.Open(position);
    }

    //  Metodo para cerrar todos los menus de upgrades
    public void CloseUpgradePanels(bool anUpgradeOpened)
    {
        _bullets.Close();
        _heroes.Close();
        _companions.Close();

        // Si el menu no se esta abriendo se desactiva el panel negro
        if (!anUpgradeOpened)
        {
            // Stops a running fade-in so it cannot override the fade-out and leave the overlay
            // visible.
            _blackImage.DOKill();
            _blackImage.DOFade(0F, 0.3F).OnComplete(() => _blackImage.enabled = false);

            // Espera a que todos los paneles se cierren para indicar que ya no hay menus mostrados
            StopCoroutine("WaitAllPanelClosed");
            StartCoroutine("WaitAllPanelClosed");
        }
        else
        {
            // A panel opening now keeps a pending close notice from firing.
            StopCoroutine("WaitAllPanelClosed");
        }
    }

    // Metodo para esperar un momento antes de dar aviso de que todos los paneles se han cerrado
    private IEnumerator WaitAllPanelClosed()
    {
        // Short delay so that opening another upgrade panel right after a close sees
        // _upgradesOpened still true.
        yield return new WaitForSeconds(0.1F);

        _upgradesOpened = false;

		if (OnUpgradePanelClose != null)
		{
			OnUpgradePanelClose();
		}
    }

    //  Metodo para mostrar el panel negro
    private void BlackPanelFade()
    {
        _blackImage.DOKill();
        _blackImage.enabled = true;
        _blackImage.DOFade(0.7F, 0.3F);
    }

    //  Metodo que muestra el panel de conexion
    public void ShowConnectingScreen(bool noConnection)
    {
        // Counted block; it is released by ForceUnblock when the panel is hidden or the
        // no-connection message ends, or by the watchdog in Update.
        BlockScreen();

        if (noConnection)
        {
            _connectingScreen.ShowNoConnection(2, ForceUnblock);
        }
        else
        {
            _connectingScreen.Show();
        }
    }

    // Añade un popup a la lista de popups
    public void AddToOpenedPopups(PopupPanel_CS popup)
    {
        // Popups are keyed by their hash code, so adding the same popup twice is ignored and
        // removing one that is not present does nothing.
        int key = popup.GetHashCode();

        if (!_openedPopups.ContainsKey(key))
        {
            _openedPopups.Add(key, popup);
        }
    }

    // Quita un popup de la lista de popups
    public void RemoveFromOpenedPopups(PopupPanel_CS popup)
    {
        int key = popup.GetHashCode();

        if (_openedPopups.ContainsKey(key))
        {
            _openedPopups.Remove(key);
        }
    }

    //  Esconde el panel de conexion
    public void HideConnectinScreen()
    {
        _connectingScreen.Hide();

        ForceUnblock();
    }

    // Bloquea la pantalla
    public void BlockScreen()
    {
        // Each block restarts the watchdog, so the three-second limit counts from the most recent
        // call.
        _delta = 0;
        ++_disableTouchCalls;

        _eventSystem.enabled = false;
        _leanTouch.enabled = false;
    }

    //  Desbloquea la pantalla
    public void UnblockScreen()
    {
        // Calls are counted, so input only comes back once every BlockScreen has been matched;
        // extra unblocks clamp at zero.
        --_disableTouchCalls;
        if (_disableTouchCalls <= 0)
        {
            _disableTouchCalls = 0;

            _eventSystem.enabled = true;
            _leanTouch.enabled = !_leanTouchDisabled;
        }
    }

    //  Forza el desbloqueo de la pantalla
    public void ForceUnblock()
    {
        // Zeroing first makes the next decrement go negative, which always reaches the re-enable
        // branch.
        _disableTouchCalls = 0;
        UnblockScreen();
    }
    
    //  Para indicar que ha sido mostrado un panel automatico del inicio
    public void SetShowingPanel()
    {
        _showedAnAutoOpenPanel = true;
    }

    // Para mostrar u ocultar el touch input
    public void EnableLeanTouch(bool activate)
    {
        // Kept, so unblocking the screen does not turn touch input back on.
        _leanTouchDisabled = !activate;
        if (activate)
        {
            _leanTouch.enabled = true;
        }
        else
        {
            _leanTouch.enabled = false;
        }
    }

    // Resetea algunos parametros
    private void Reset()
    {
        // The camera belongs to the new scene, so the canvas must point at the new main camera.
        _canvasUpgrades.worldCamera = Camera.main;

        _heroes.CloseFast();
        _companions.CloseFast();

        _showedAnAutoOpenPanel = false;

        _startmenu = FindObjectOfType<StartMenuManager_CS>();

        _openedPopups.Clear();

        _upgradesOpened = false;

        EnableLeanTouch(true);

        ForceUnblock();
    }

    // Evento que se lanza al cargar una escena
    private void OnLoadingScene(Scene s, LoadSceneMode m)
    {
        Reset();

        // The boss rush panel is only shown when the scene has a start menu and the server date is
        // connected; the flag is cleared first so it opens once.
        if (_startmenu != null && GameController_CS.Instance.NeedShowBossRushPanel &&
            GameController_CS.Instance.serverDate.Connected)
        {
            GameController_CS.Instance.NeedShowBossRushPanel = false;

            _startmenu.ShowBossRush(true);
        }
    }

    // Evento que se lanza al ocultar el banner
    private void BannerHide()
    {
        if (OnBannerHide != null)
        {
            OnBannerHide();
        }
    }

    private void OnDestroy()
    {
        // Eventos
        SceneManager.sceneLoaded -= OnLoadingScene;
    }
}
