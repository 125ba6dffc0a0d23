/// <summary>
/// Contract that exposes only a read-only IsOpen flag for panels with mana.
/// </summary>
public interface IPanelWithMana
{
    bool IsOpen { get; }
}
