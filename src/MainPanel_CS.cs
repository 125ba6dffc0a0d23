using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Side panel that slides between _startXPos and x = 0; _isMoving lets a show or close interrupt an
/// animation that is still running.
/// </summary>
public class MainPanel_CS : MonoBehaviour, IPanel_CS
{
    public Action OnShow;
    public Action OnClose;

    // Para saber si esta abierto
    public bool IsOpen
    {
        get { return _isOpen; }
    }

    // Para saber si esta en mitad de una animacion
    public bool IsMoving
    {
        get { return _isMoving; }
    }

    // Para saber si el panel se abre automaticamente
    public bool IsAutoOpen
    {
        get { return _isAutoOpen; }
    }

    [SerializeField]
    private FooterButton_CS _button;

    // Posicion de inicio del panel
    public float _startXPos;

    // Comprueba si esta abierto
    protected bool _isOpen;

    // Comprueba si el panel se abre automaticamente
    protected bool _isAutoOpen;

    // Saber si esta moviendose
    protected bool _isMoving = false;

    // Canvas group del panel
    protected CanvasGroup _canvasGroup;

    protected virtual void Awake()
    {
        // Inicializacion
        Init();
    }

    public virtual void Init()
    {
        _canvasGroup = GetComponent<CanvasGroup>();

        transform.localPosition = new Vector2(_startXPos, transform.localPosition.y);
    }

    public void SetAutoOpen(bool autoOpen)
    {
        _isAutoOpen = autoOpen;
    }

    // Metodo para mostrar el panel
    public virtual void ShowPanel()
    {
        // Evita errores de animacion
        if (_isOpen && !_isMoving)
            return;

        // Comprueba, si se abre automaticamente, si ya se ha mostrado otro panel automaticamente
        if (IsAutoOpen)
        {
            // Si ya se ha mostrado un panel no muestra mas paneles
            if (GUI_Manager_CS.Instance.ShowedAnAutoOpenPanel)
                return;
            // Si es el primer panel mostrado marca que en este inicio ya se mostro el primer panel
            else
            {
                GUI_Manager_CS.Instance.SetShowingPanel();
            }
        }

        // Indica que esta moviendose
        _isMoving = true;

        // Por si esta eliminado el canvas group lo busca otra vez
        if (_canvasGroup == null)
        {
            Init();
        }

        _canvasGroup.ActivateCanvas();

        _button.BigIcon();

        // Animacion
        transform.DOKill();
        transform.DOLocalMoveX(0, 0.5F).SetEase(Ease.OutCubic).OnComplete(() =>
        { _isOpen = true; _isMoving = false;
            if (OnShow != null)
            {
                OnShow();
            }
        } );

        SFXManagerFatine_CS.Instance.DrMenuFall();
    }

    // Metodo para ocultar el panel
    public virtual void ClosePanel()
    {
        // Impide errores de animacion
        if (!_isOpen && !_isMoving)
            return;

        // Indica que esta moviendose
        _isMoving = true;

        _button.NormalIcon();

        // Animacion
        transform.DOKill();
        transform.DOLocalMoveX(_startXPos, 0.5F).OnComplete(() =>
        {
            _canvasGroup.DeactivateCanvas();
            _isOpen = false;
            _isMoving = false;
            // Closing clears the auto-open mark, so a later manual open is not blocked by the
            // once-per-scene limit.
            _isAutoOpen = false;
			if (OnClose != null)
			{
				OnClose();
			}
        });

        SFXManagerFatine_CS.Instance.DrMenuFall();
    }

    // Metodo para modificar el canvas para mostrar el banner
    public virtual void SetNoBanner(float height)
    {
        // Expects the first child to be the content rect; raising its bottom offset makes room for
        // the banner.
        RectTransform content = (RectTransform)transform.GetChild(0);
        content.offsetMin = new Vector2(content.offsetMin.x, height);
    }
}
