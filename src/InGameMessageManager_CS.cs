/*
 * Shows two text rows in a child InGameBox_CS and schedules the box to hide after two seconds;
 * HideMessage hides it with no delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameMessageManager_CS : MonoBehaviour
{
    [SerializeField]
    private Text _firstRow;
    [SerializeField]
    private Text _secondRow;

    private InGameBox_CS _inGameBox;

    private void Start()
    {
        // Looked up in Start, so _inGameBox is null if ShowMessage is called before Start runs.
        _inGameBox = GetComponentInChildren<InGameBox_CS>();
    }

    public void ShowMessage (string firstRow, string secondRow)
    {
        _inGameBox.ShowBox();
        _firstRow.text = firstRow;
        _secondRow.text = secondRow;
        _inGameBox.HideBoxDelayed(2F);
    }

    public void HideMessage ()
    {
        _inGameBox.HideBoxDelayed(0f);
    }
}
