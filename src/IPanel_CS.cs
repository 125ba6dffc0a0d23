/// <summary>
/// Panel contract: open, moving and auto-open flags, plus calls to show and close the panel.
/// </summary>
public interface IPanel_CS
{
    bool IsOpen { get; }
    bool IsMoving { get; }
    bool IsAutoOpen { get; }

    void ShowPanel();

    void ClosePanel();
}
