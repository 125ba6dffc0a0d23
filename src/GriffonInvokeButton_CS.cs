using UnityEngine;

/// <summary>
/// The in-game button that calls the griffin; GriffonManager_CS shows it when the meter is full.
/// </summary>
public class GriffonInvokeButton_CS : MonoBehaviour
{
    public bool IsVisible { get { return gameObject.activeSelf; } }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        GriffonManager_CS.Instance.InvokeGriffon();
    }
}
