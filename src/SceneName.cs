/// <summary>
/// Names four scenes, where Map is the default zero value of the enum.
/// </summary>
public enum SceneName
{
    Map,
    Levels,
    BossRush,
    Endless
}
