/*
 * Slides a CanvasGroup panel with DOTween to local y 0 to open it and to -700 to close it, over
 * half a second, playing a sound each way and firing OnOpen or OnClose when the move finishes.
 * Three flags track open, opening and closing, so a call can reverse a move already in progress,
 * while CloseFast skips the animation. It also enlarges its scroll content when the GUI manager
 * reports that the banner is hidden.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UpgradesPanel_CS : MonoBehaviour
{
    [SerializeField]
    RectTransform _adaptableContent;
    [SerializeField]
    RectTransform _scrollView;

    public System.Action OnOpen;
    public System.Action OnClose;

    bool _isOpen;
    bool _isOpening;
    bool _isClosing;

    RectTransform _panel;
    CanvasGroup _canvasGroup;

    public bool IsOpen
    {
        get
        {
            return _isOpen;
        }
    }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _panel = (RectTransform)transform;

        // Starts hidden. The banner subscription made here is removed in OnDestroy.
        _canvasGroup.DeactivateCanvas();

        GUI_Manager_CS.Instance.OnBannerHide += BannerHide;
    }


    public void Open()
    {
        // Opening is allowed from closed or mid-close. DOKill stops the close tween, so that
        // tween's completion callback never fires.
        if ((!_isOpen && !_isOpening) || _isClosing)
        {
            _isOpening = true;
            _isClosing = false;

            _canvasGroup.ActivateCanvas();

            _panel.DOKill();
            _panel.DOLocalMoveY(0, 0.5f).OnComplete(() =>
            {
                _isOpen = true;
                _isOpening = false;
                if (OnOpen != null)
                {
                    OnOpen();
                }
            });

            SFXManagerFatine_CS.Instance.DrMenuFall();
        }

    }

    public void Close()
    {
        if ((_isOpen && !_isClosing) || _isOpening)
        {
            _isClosing = true;
            _isOpening = false;

            _panel.DOKill();
            _panel.DOLocalMoveY(-700, 0.5f).OnComplete(() =>
            {
                _canvasGroup.DeactivateCanvas();
                _isOpen = false;
                _isClosing = false;
                if (OnClose != null)
                {
                    OnClose();
                }
            }
           );

            SFXManagerFatine_CS.Instance.DrMenuFall();
        }
    }

    public void CloseFast()
    {
        _isOpen = false;
        _isClosing = false;
        _isOpening = false;

        _panel.DOKill();
        _canvasGroup.DeactivateCanvas();

        _panel.localPosition = new Vector3(0, -700, 0);
        if (OnClose != null)
        {
            OnClose();
        }
    }

    void BannerHide()
    {
        _scrollView.anchoredPosition = Vector2.zero;
        _adaptableContent.GetComponent<VerticalLayoutGroup>().spacing = 20;
        // The content height grows by BannerHeight minus NoBannerHeight, filling the space the
        // banner used.
        _adaptableContent.sizeDelta = new Vector2(_adaptableContent.sizeDelta.x, _adaptableContent.sizeDelta.y + (GUI_Manager_CS.Instance.BannerHeight - GUI_Manager_CS.Instance.NoBannerHeight));
    }
    void OnDestroy()
    {
        GUI_Manager_CS.Instance.OnBannerHide -= BannerHide;
    }
}
