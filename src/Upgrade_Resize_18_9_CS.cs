/*
 * On 18:9 screens, shrinks the upgrade screen's title to 75 % and its content and optional grid to
 * 80 %, and sets the scroll area's height to 145. Without the 18:9 flag, nothing changes.
 */
using UnityEngine;

public class Upgrade_Resize_18_9_CS : MonoBehaviour
{
    [SerializeField] private RectTransform _title;
    [SerializeField] private RectTransform _bluPanel;
    [SerializeField] private RectTransform _adaptableContent;
    [SerializeField] private RectTransform _scroll;
    [SerializeField] private RectTransform _grid;

    private void Awake()
    {
        if (GUI_Manager_CS.Instance.Is_18_9)
        {
            _title.localScale *= 0.75f;
            _adaptableContent.localScale *= 0.8f;
            // The grid is optional; without it, only the other elements change.
            if(_grid!= null)
            {
                _grid.offsetMax = new Vector2(0, -5);
                _grid.localScale *= 0.8f;
                     
            }
            _scroll.sizeDelta = new Vector2(_scroll.sizeDelta.x, 145);
            
        }
    }

    private void IphoneX()
    {
        // Lowers the blue panel's top edge by the header height from the GUI manager.
        _bluPanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
    }

}
